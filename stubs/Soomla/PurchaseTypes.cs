// Stand-in for the Soomla store SDK (not the real library): how an item is paid for.
// Virtual currency purchases are real and local; the market (real money) answers unpaid unless a
// test says otherwise through MarketStandIn.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Soomla.Store
{
    public abstract class PurchaseType
    {
        internal PurchasableVirtualItem AssociatedItem;

        internal abstract void Buy(string payload);
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        private readonly string targetItemId;
        private readonly int amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            this.targetItemId = targetItemId;
            this.amount = amount;
        }

        public bool CanAfford()
        {
            return StoreInventory.GetItemBalance(targetItemId) >= amount;
        }

        internal override void Buy(string payload)
        {
            if (!CanAfford())
            {
                throw new InsufficientFundsException(targetItemId);
            }
            StoreEvents.RaiseItemPurchaseStarted(AssociatedItem);
            StoreInventory.TakeItem(targetItemId, amount);
            AssociatedItem.Give(1);
            StoreEvents.RaiseItemPurchased(AssociatedItem, payload);
        }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem { get; }

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(this, productId, price);
        }

        internal override void Buy(string payload)
        {
            StoreEvents.RaiseMarketPurchaseStarted(AssociatedItem);
            if (!MarketStandIn.paid)
            {
                Debug.Log("Soomla stand-in: market purchase of " + MarketItem.ProductId + " answered unpaid");
                StoreEvents.RaiseMarketPurchaseCancelled(AssociatedItem);
                return;
            }
            Debug.Log("Soomla stand-in: market purchase of " + MarketItem.ProductId + " answered paid");
            AssociatedItem.Give(1);
            StoreEvents.RaiseMarketPurchase(AssociatedItem, payload, new Dictionary<string, string>());
            StoreEvents.RaiseItemPurchased(AssociatedItem, payload);
        }
    }

    // The store listing of a product paid with real money.
    public class MarketItem
    {
        private readonly PurchaseWithMarket owner;
        private readonly double price;

        public string ProductId { get; }

        internal MarketItem(PurchaseWithMarket owner, string productId, double price)
        {
            this.owner = owner;
            this.price = price;
            ProductId = productId;
        }

        public string MarketPriceAndCurrency
        {
            get { return "$" + price.ToString("0.00", CultureInfo.InvariantCulture); }
        }

        // The listing describes the item it sells.
        public string MarketDescription
        {
            get { return owner.AssociatedItem.Description; }
        }
    }

    public class InsufficientFundsException : Exception
    {
        internal InsufficientFundsException(string itemId)
            : base("Not enough balance of " + itemId + " to pay for the purchase")
        {
        }
    }

    // Test-only switch for the market's answer. Only tests call this: nothing in src, host or
    // layout may. SoomlaStore.Initialize sets it back to unpaid.
    public static class MarketStandIn
    {
        internal static bool paid;

        public static void AnswerPaidForTest(bool paid)
        {
            MarketStandIn.paid = paid;
        }
    }
}
