/*
 * Keeps a local cache of the store catalogue and balances, which other code reads instead of
 * querying SOOMLA each time. Init loads currencies, goods and currency packs from a fresh
 * StoreAssets, reads every balance from StoreInventory, builds name and id lookup tables, then
 * raises the init-complete event. Balance updates arrive from the store event handler and are
 * re-broadcast through static events, so listeners can subscribe without holding the instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store.norlavia
{
    public class StoreInfoLocal : Singleton<StoreInfoLocal>
    {
        public delegate void StoreInfoLocalInitComplete();

        public static event StoreInfoLocalInitComplete storeInfoLocalInitComplete;

        public bool initialized = false;

        public delegate void VirtualGoodsBalanceUpdated();

        public static event VirtualGoodsBalanceUpdated virtualGoodBalanceUpdated;

        public delegate void VirtualCurrencyBalanceUpdated(VirtualCurrency vc, int balance, int amountAdded);

        public static event VirtualCurrencyBalanceUpdated virtualCurrencyBalanceUpdated;

        public Dictionary<string, int> CurrencyBalances = new Dictionary<string, int>();
        public Dictionary<string, int> GoodsBalances = new Dictionary<string, int>();
        public Dictionary<string, string> CurrencyPacksID = new Dictionary<string, string>();
        public Dictionary<string, string> UpgradesID = new Dictionary<string, string>();
        public Dictionary<string, VirtualGood> VirtualGoodsDict = new Dictionary<string, VirtualGood>();

        public List<VirtualCurrency> virtualCurrencies = new List<VirtualCurrency>();
        public List<VirtualGood> virtualGoods = new List<VirtualGood>();
        public List<VirtualCurrencyPack> virtualCurrencyPacks = new List<VirtualCurrencyPack>();

        public void UpdateCurrencyBalance(VirtualCurrency vc, int balance, int amountAdded)
        {
            // The cached value is re-read from StoreInventory rather than taken from the balance
            // argument, while listeners receive the arguments as passed.
            CurrencyBalances[vc.ItemId] = StoreInventory.GetItemBalance(vc.ItemId);

            if (virtualCurrencyBalanceUpdated != null)
            {
                virtualCurrencyBalanceUpdated(vc, balance, amountAdded);
            }
        }

        public void UpdateAllCurrencyBalances()
        {
            for (int a = 0; a < virtualCurrencies.Count; a++)
            {
                CurrencyBalances[virtualCurrencies[a].ItemId] = StoreInventory.GetItemBalance(virtualCurrencies[a].ItemId);
            }
        }

        public void UpdateAllGoodsBalances()
        {
            for (int a = 0; a < virtualGoods.Count; a++)
            {
                GoodsBalances[virtualGoods[a].ItemId] = StoreInventory.GetItemBalance(virtualGoods[a].ItemId);
            }

            // Raised once after the whole loop, so listeners see every good's balance already
            // refreshed.
            if (virtualGoodBalanceUpdated != null)
            {
                virtualGoodBalanceUpdated();
            }
        }

        private void InitItems()
        {
            for (int a = 0; a < virtualCurrencyPacks.Count; a++)
            {
                // Keyed by display name, so two packs with the same Name leave only the last one's
                // ItemId.
                CurrencyPacksID[virtualCurrencyPacks[a].Name] = virtualCurrencyPacks[a].ItemId;
            }

            for (int a = 0; a < virtualGoods.Count; a++)
            {
                // Every good is entered here, not only upgrades, keyed by Name with the same
                // last-one-wins rule.
                UpgradesID[virtualGoods[a].Name] = virtualGoods[a].ItemId;
            }

            foreach (VirtualGood vg in virtualGoods)
            {
                // Add throws on a repeated ItemId, and nothing clears these tables, so Init can
                // run only once per instance.
                VirtualGoodsDict.Add(vg.ItemId, vg);
            }
        }

        public void Init()
        {
            StoreAssets storeAssets = new StoreAssets();
            virtualCurrencies = storeAssets.GetCurrencies().ToList();
            virtualGoods = storeAssets.GetGoods().ToList();
            virtualCurrencyPacks = storeAssets.GetCurrencyPacks().ToList();

            // Balances are read before InitItems and before the event fires, so listeners of
            // storeInfoLocalInitComplete can already read CurrencyBalances and GoodsBalances.
            UpdateAllCurrencyBalances();
            UpdateAllGoodsBalances();
            InitItems();

            // initialized is set to true only after listeners run.
            if (storeInfoLocalInitComplete != null)
                storeInfoLocalInitComplete();
            initialized = true;
            InitComplete();
        }

        private void InitComplete()
        {
            SplashScreen.UnRegisterSingleton(this.gameObject);
        }

        public List<string> GetCurrencyPackIDS()
        {
            List<string> idList = new List<string>();

            foreach (KeyValuePair<string, string> item in CurrencyPacksID)
            {
                idList.Add(item.Value);
            }
            return idList;
        }

        public List<string> GetMarketPurchasableVirtualGoodIDS()
        {
            List<string> list = new List<string>();

            for (int a = 0; a < virtualGoods.Count; a++)
            {
                PurchaseWithMarket market = virtualGoods[a].PurchaseType as PurchaseWithMarket;
                LifetimeVG lifeTime = virtualGoods[a] as LifetimeVG;

                // Keeps goods priced in real money and skips LifetimeVG goods. The result is empty
                // until Init has filled virtualGoods.
                if (market != null && lifeTime == null)
                {
                    list.Add(virtualGoods[a].ID);
                }
            }

            return list;
        }

        public bool DoesVirtualCurrncyExist(string vcid)
        {
            // Answers from the balance table, so it returns false for every id until
            // UpdateAllCurrencyBalances has run in Init.
            if (CurrencyBalances.ContainsKey(vcid))
            {
                return true;
            }
            return false;
        }
    }
}
