// Stand-in for the Soomla store SDK (not the real library): the catalog (StoreInfo), the balances
// (StoreInventory, kept per item id in PlayerPrefs so they persist across runs) and
// SoomlaStore.Initialize that loads both.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public static class SoomlaStore
    {
        // Rebuilds the catalog and reloads balances on every call, then reports initialized.
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.Load(storeAssets);
            StoreInventory.LoadBalances();
            MarketStandIn.paid = false;
            StoreEvents.RaiseSoomlaStoreInitialized();
        }
    }

    public static class StoreInfo
    {
        private static readonly Dictionary<string, VirtualItem> itemsById = new Dictionary<string, VirtualItem>();
        private static readonly Dictionary<string, PurchasableVirtualItem> itemsByProductId = new Dictionary<string, PurchasableVirtualItem>();

        internal static IEnumerable<VirtualItem> Items
        {
            get { return itemsById.Values; }
        }

        internal static void Load(IStoreAssets storeAssets)
        {
            itemsById.Clear();
            itemsByProductId.Clear();
            foreach (VirtualCurrency vc in storeAssets.GetCurrencies())
            {
                itemsById.Add(vc.ItemId, vc);
            }
            foreach (VirtualGood vg in storeAssets.GetGoods())
            {
                AddPurchasable(vg);
            }
            foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks())
            {
                AddPurchasable(pack);
            }
        }

        private static void AddPurchasable(PurchasableVirtualItem pvi)
        {
            itemsById.Add(pvi.ItemId, pvi);
            PurchaseWithMarket market = pvi.PurchaseType as PurchaseWithMarket;
            if (market != null)
            {
                itemsByProductId.Add(market.MarketItem.ProductId, pvi);
            }
        }

        internal static VirtualItem GetItem(string itemId)
        {
            VirtualItem item;
            // A null or unknown item id throws KeyNotFoundException in this stub, where the real
            // Soomla store throws its own VirtualItemNotFoundException.
            if (itemId == null || !itemsById.TryGetValue(itemId, out item))
            {
                throw new KeyNotFoundException("No virtual item with id " + itemId + " in the store catalog");
            }
            return item;
        }

        public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
        {
            PurchasableVirtualItem pvi;
            // An unknown or null product id likewise throws KeyNotFoundException here, not the
            // VirtualItemNotFoundException the real Soomla store throws.
            if (productId == null || !itemsByProductId.TryGetValue(productId, out pvi))
            {
                throw new KeyNotFoundException("No market product with id " + productId + " in the store catalog");
            }
            return pvi;
        }
    }

    public static class StoreInventory
    {
        private const string KeyPrefix = "soomla.balance.";
        private static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        internal static void LoadBalances()
        {
            balances.Clear();
            foreach (VirtualItem item in StoreInfo.Items)
            {
                balances[item.ItemId] = PlayerPrefs.GetInt(KeyPrefix + item.ItemId);
            }
        }

        public static int GetItemBalance(string itemId)
        {
            VirtualItem item = StoreInfo.GetItem(itemId);
            int balance;
            balances.TryGetValue(item.ItemId, out balance);
            return balance;
        }

        public static void GiveItem(string itemId, int amount)
        {
            StoreInfo.GetItem(itemId).Give(amount);
        }

        public static void TakeItem(string itemId, int amount)
        {
            StoreInfo.GetItem(itemId).Take(amount);
        }

        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem pvi = StoreInfo.GetItem(itemId) as PurchasableVirtualItem;
            if (pvi == null)
            {
                throw new InvalidOperationException(itemId + " cannot be bought");
            }
            pvi.PurchaseType.Buy("");
        }

        // The one place a balance changes: clamped at 0 (and at 1 for a lifetime good), written to
        // PlayerPrefs, and reported with the real change.
        internal static void ChangeBalance(VirtualItem item, long delta)
        {
            int old = GetItemBalance(item.ItemId);
            long cap = item is LifetimeVG ? 1 : int.MaxValue;
            int balance = (int)Math.Clamp(old + delta, 0, cap);
            balances[item.ItemId] = balance;
            PlayerPrefs.SetInt(KeyPrefix + item.ItemId, balance);

            if (item is VirtualCurrency)
            {
                StoreEvents.RaiseCurrencyBalanceChanged((VirtualCurrency)item, balance, balance - old);
            }
            else if (item is VirtualGood)
            {
                StoreEvents.RaiseGoodBalanceChanged((VirtualGood)item, balance, balance - old);
            }
        }
    }
}
