// Stand-in for the Soomla store SDK (not the real library): the store's static events, with the
// signatures of the game's handlers. The stand-in raises them through the internal Raise methods.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        /// <summary>
        /// No method in this stub raises the billing, store error, equip, unequip, upgrade,
        /// deferred, refund or restore events, so handlers on them never run here, while the real
        /// Soomla store raises them from its billing and inventory code.
        /// </summary>
        public static event Action OnBillingSupported;
        public static event Action OnBillingNotSupported;
        public static event Action<int> OnUnexpectedStoreError;

        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static event Action<EquippableVG> OnGoodEquipped;
        public static event Action<EquippableVG> OnGoodUnEquipped;
        public static event Action<VirtualGood, UpgradeVG> OnGoodUpgrade;

        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;

        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action<PurchasableVirtualItem, string> OnMarketPurchaseDeferred;
        public static event Action<PurchasableVirtualItem> OnMarketRefund;

        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void RaiseSoomlaStoreInitialized()
        {
            OnSoomlaStoreInitialized?.Invoke();
        }

        internal static void RaiseCurrencyBalanceChanged(VirtualCurrency vc, int balance, int amountAdded)
        {
            OnCurrencyBalanceChanged?.Invoke(vc, balance, amountAdded);
        }

        internal static void RaiseGoodBalanceChanged(VirtualGood vg, int balance, int amountAdded)
        {
            OnGoodBalanceChanged?.Invoke(vg, balance, amountAdded);
        }

        internal static void RaiseItemPurchaseStarted(PurchasableVirtualItem pvi)
        {
            OnItemPurchaseStarted?.Invoke(pvi);
        }

        internal static void RaiseItemPurchased(PurchasableVirtualItem pvi, string payload)
        {
            OnItemPurchased?.Invoke(pvi, payload);
        }

        internal static void RaiseMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {
            OnMarketPurchaseStarted?.Invoke(pvi);
        }

        internal static void RaiseMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            OnMarketPurchase?.Invoke(pvi, payload, extra);
        }

        internal static void RaiseMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            OnMarketPurchaseCancelled?.Invoke(pvi);
        }
    }
}
