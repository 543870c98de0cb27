/*
 * Wraps SOOMLA store start-up and purchases behind a singleton. Init subscribes to the
 * store-initialized event, starts SoomlaStore with the game's StoreAssets, leaves the splash
 * screen's wait list and runs the caller's callback. The buy methods go through StoreInventory and
 * log purchase exceptions rather than rethrowing them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Soomla.Store.norlavia
{
    public class Store : Singleton<Store>, IInitCallBack
    {
        /// <summary>
        /// Set only by StoreInitComplete when the initialized event fires, and Init runs its
        /// callback without waiting for that event.
        /// </summary>
        public bool storeInitialized = false;

        private List<VirtualCurrencyPack> virtualCurrencyPacks;

        private void StoreInitComplete()
        {
            storeInitialized = true;
        }

        public void Init(System.Action callBack)
        {
            StoreEvents.OnSoomlaStoreInitialized += StoreInitComplete;
            SoomlaStore.Initialize(new StoreAssets());
            InitComplete();
            callBack.Invoke();
        }

        private void InitComplete()
        {
            SplashScreen.UnRegisterSingleton(this.gameObject);
        }

        public void BuyMarketItemWithID(string id)
        {
            try
            {
                StoreInventory.BuyItem(id);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void BuyVirtualItem(string id)
        {
            // The id must be a key of StoreInfoLocal's VirtualGoodsDict, which its Init fills, and
            // that good must be priced in a virtual item. Otherwise this line throws outside the
            // try.
            PurchaseWithVirtualItem pwvi = (PurchaseWithVirtualItem)StoreInfoLocal.Instance.VirtualGoodsDict[id].PurchaseType;
            if (!pwvi.CanAfford())
            {
                UISystem.Instance.OpenPopUpInfo("Not enough coins!");
                
            }
            else
            {
                try
                {
                    StoreInventory.BuyItem(id);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public void ResetItemBalanceOf(string itemid)
        {
            // Int32.MaxValue is the largest count an int can hold, so the request covers any
            // balance.
            StoreInventory.TakeItem(itemid, Int32.MaxValue);
        }
    }
}
