/*
 * Listens to SOOMLA store events while its object is enabled and turns the few it acts on into
 * local updates. When the store reports it is initialized, StoreInfoLocal builds its cache and
 * this object leaves the splash screen's wait list. Later balance changes are pushed into that
 * cache, and a refund takes one unit back. The other subscribed handlers are empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Soomla.Store.norlavia
{
    public class StoreEventsHandler : Singleton<StoreEventsHandler>
    {
        /// <summary>
        /// Every subscription here has a matching removal in OnDisable. A handler added to one list
        /// but not the other leaves a delegate on the static events after the object is disabled.
        /// </summary>
        private void OnEnable()
        {
            StoreEvents.OnMarketPurchase += onMarketPurchase;
            StoreEvents.OnMarketRefund += onMarketRefund;
            StoreEvents.OnItemPurchased += onItemPurchased;
            StoreEvents.OnGoodEquipped += onGoodEquipped;
            StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
            StoreEvents.OnGoodUpgrade += onGoodUpgrade;
            StoreEvents.OnBillingSupported += onBillingSupported;
            StoreEvents.OnBillingNotSupported += onBillingNotSupported;
            StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
            StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
            StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
            StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
            StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
            StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
            StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        }

        private void OnDisable()
        {
            StoreEvents.OnMarketPurchase -= onMarketPurchase;
            StoreEvents.OnMarketRefund -= onMarketRefund;
            StoreEvents.OnItemPurchased -= onItemPurchased;
            StoreEvents.OnGoodEquipped -= onGoodEquipped;
            StoreEvents.OnGoodUnEquipped -= onGoodUnequipped;
            StoreEvents.OnGoodUpgrade -= onGoodUpgrade;
            StoreEvents.OnBillingSupported -= onBillingSupported;
            StoreEvents.OnBillingNotSupported -= onBillingNotSupported;
            StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
            StoreEvents.OnItemPurchaseStarted -= onItemPurchaseStarted;
            StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
            StoreEvents.OnGoodBalanceChanged -= onGoodBalanceChanged;
            StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
            StoreEvents.OnRestoreTransactionsStarted -= onRestoreTransactionsStarted;
            StoreEvents.OnRestoreTransactionsFinished -= onRestoreTransactionsFinished;
            StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
        }

        void Start()
        {
        }

        private void InitComplete()
        {
            SplashScreen.UnRegisterSingleton(this.gameObject);
        }

        public void onSoomlaStoreInitialized()
        {
            // Builds StoreInfoLocal first, so its lists, lookup tables and balances exist before
            // this object unregisters from SplashScreen.
            StoreInfoLocal.Instance.Init();
            InitComplete();
        }

        public void onMarketPurchase(PurchasableVirtualItem pvi, string payLoad, Dictionary<string, string> extra)
        {
        }

        public void onMarketRefund(PurchasableVirtualItem pvi)
        {
            // A refund removes exactly one unit of the refunded item's ItemId.
            StoreInventory.TakeItem(pvi.ItemId, 1);
        }

        public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
        {

        }

        public void onGoodEquipped(EquippableVG good)
        {

        }

        public void onGoodUnequipped(EquippableVG good)
        {

        }

        public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade)
        {

        }

        public void onBillingSupported()
        {
        }

        public void onBillingNotSupported()
        {
        }

        public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {
        }

        public void onItemPurchaseStarted(PurchasableVirtualItem pvi)
        {
        }

        public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
        }

        public void onUnexpectedErrorInStore(string message)
        {
        }

        public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
        {
            // Changes of zero are ignored. Any other change re-reads that currency's balance in
            // StoreInfoLocal and notifies its listeners with the event's balance and amount.
            if (amountAdded != 0)
            {
                StoreInfoLocal.Instance.UpdateCurrencyBalance(virtualCurrency, balance, amountAdded);
            }
        }

        public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
        {
            // A nonzero change to any one good refreshes the cached balance of every good, not
            // just this one, and fires StoreInfoLocal's goods-updated event once.
            if (amountAdded != 0)
            {
                StoreInfoLocal.Instance.UpdateAllGoodsBalances();
            }
        }

        public void onRestoreTransactionsStarted()
        {
        }

        public void onRestoreTransactionsFinished(bool success)
        {
        }
    }
}
