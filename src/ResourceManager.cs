/*
 * ResourceManager tracks per-level crystals and power in plain fields, while coins and virtual
 * goods live in the Soomla store inventory and are mirrored here through store events. Loading the
 * main level seeds crystals and power. Pickups tween an object to a destination, then credit the
 * resource and return the object to the pool. Store balance-change events update the coin mirror,
 * log statistics and write balances to GameDataManager. When a save is updated, its balances are
 * pushed back into the store, and handlers subscribed in OnEnable are removed again in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Soomla.Store;
using Soomla.Store.norlavia;
using UnityEngine.SceneManagement;

public class ResourceManager : Singleton<ResourceManager>
{

    // private var
    private int crystals;
    private int power;
    private int coins;

    /// <summary>
    /// Grows only from positive coin changes outside a save restore; spending never lowers it.
    /// </summary>
    private int totalCoins;
    /// <summary>
    /// Raised by IncreaseCrystals and never lowered by DecreaseCrystals, so it counts everything
    /// collected rather than the current amount.
    /// </summary>
    private int totalCrystals;
    private int totalPower;
    // Set while a save's balances are put back; those moves are neither collected nor spent.
    private bool restoringSave;

    // Events
    public static event UpdateResources updateResources;
    /// <summary>
    /// Listeners receive which resource changed; the crystal and power increase and decrease
    /// methods raise it with Crystal or Power.
    /// </summary>
    public delegate void UpdateResources(ResourceType resType);


    GameObject crystalsUI;
    GameObject powerUI;
    GameObject coinsUI;

    /// <summary>
    /// Overwritten by every pickup call; each tween already holds its own delegate from
    /// setOnComplete, so a newer pickup does not replace an earlier tween's callback.
    /// </summary>
    private Action genericAction;

    /// <summary>
    /// Raised when a good listed in scannerIDS has a nonzero balance change.
    /// </summary>
    public static event Action scannerRecieved;

    List<string> scannerIDS = new List<string>(){"scanner_small","scanner_medium","scanner_large"};

    public static event Action marketItemPurchased;

    /// <summary>
    /// CP and PP return the level-local crystals and power; Coins returns the mirror of the store's
    /// coin balance.
    /// </summary>
    public int CP { get { return crystals; } }
    public int PP { get { return power; } }
    public int Coins { get { return coins; } }

    /// <summary>
    /// Sets only the local mirror and does not change the store balance.
    /// </summary>
    public void UpdateCoins(int amt){
        coins = amt;
    }

    public int TotalResourceCollected{get{return totalCrystals;}}
    public int TotalPowerProduced{get{return totalPower;}}

    public int TotalCoinsCollected{get{return totalCoins;}}

    /// <summary>
    /// Seeds only the main level scene: campaign uses the stage's starting values and survival uses
    /// 100 of each. Any other game type keeps the previous values, and coins are never reset here.
    /// </summary>
    void OnLevelWasLoaded(int level){


        if(SceneManager.GetActiveScene().name.Equals(Constants.GameLevels.Scene_Main_Level.ToString())){
            if(CurrentGame.currentGameType == GameManager.GameType.Campaign){
                crystals = CurrentGame.currentStageProps.startingCrystals;
                power = CurrentGame.currentStageProps.startingPower;
            }else if(CurrentGame.currentGameType == GameManager.GameType.Survival){
                crystals = 100;
                power = 100;
            }
        }
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable.
    /// </summary>
    void OnEnable(){
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged += OnGoodsBalanceChanged;
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseFailed;
        StoreEvents.OnMarketPurchaseDeferred += OnPurchaseDeferred;
        StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
        StoreInfoLocal.storeInfoLocalInitComplete += HandlestoreInfoLocalInitComplete;

        GameDataManager.gameSaveUpdated += HandlegameSaveUpdated;

    }

    void OnDisable(){
        StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
        StoreEvents.OnGoodBalanceChanged -= OnGoodsBalanceChanged;
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseFailed;
        StoreEvents.OnMarketPurchaseDeferred -= OnPurchaseDeferred;
        StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
        StoreInfoLocal.storeInfoLocalInitComplete -= HandlestoreInfoLocalInitComplete;


        GameDataManager.gameSaveUpdated -= HandlegameSaveUpdated;
    }

    /// <summary>
    /// Errors are shown only once level loading is complete; the error code is not displayed.
    /// </summary>
    private void OnUnexpectedStoreError(int error)
    {
        if(LevelLoader.Instance.isLoadComplete)
            UISystem.Instance.ShowGenericUINotification("Error!", UISystem.NotificationLocation.Top);
    }
    /// <summary>
    /// A deferred purchase is reported with the same failure notification as a cancelled one.
    /// </summary>
    private void OnPurchaseDeferred(PurchasableVirtualItem pvi, string arg2)
    {
        if(LevelLoader.Instance.isLoadComplete)
            ShowStorePurchaseNotification(pvi, false);
    }

    private void OnMarketPurchaseFailed(PurchasableVirtualItem pvi)
    {
        if(LevelLoader.Instance.isLoadComplete)
            ShowStorePurchaseNotification(pvi, false);
    }

    /// <summary>
    /// The premium, double coins and double XP items get their own notifications, and any other
    /// item gets the generic one. marketItemPurchased fires after any of them, but only when
    /// loading is complete.
    /// </summary>
    private void onMarketPurchase(PurchasableVirtualItem pvi, string payLoad, Dictionary<string, string> extra)
    { 
        if (LevelLoader.Instance.isLoadComplete)
        {
            if (pvi.ItemId.Equals(StoreAssets.GO_PREMIUM_ID))
            {
                GameStatistics.Instance.LogIncreasingStat("STAT_BOUGHT_PREMIUM_PACK",1);
                UISystem.Instance.ShowGenericUINotification("<color=yellow>Purchased Premium Pack!</color>", StoreAssets.GO_PREMIUM_ID, UISystem.NotificationLocation.Top);
                UISystem.Instance.ShowGenericUINotification("<color=lime>Unlocked new Weapons!</color>", UISystem.NotificationLocation.Top);
                UISystem.Instance.ShowGenericUINotification("<color=lime>Unlocked a new Planetary System!</color>", UISystem.NotificationLocation.Top); 
            }
            else if (pvi.ItemId.Equals(StoreAssets.DOUBLE_COINS_ID))
            {
                UISystem.Instance.ShowGenericUINotification("<color=yellow>Purchased Double Coins!</color>", StoreAssets.DOUBLE_COINS_ID, UISystem.NotificationLocation.Top);

            }
            else if (pvi.ItemId.Equals(StoreAssets.DOUBLE_XP_ID))
            {
                UISystem.Instance.ShowGenericUINotification("<color=yellow>Purchased Double XP!</color>", StoreAssets.DOUBLE_XP_ID, UISystem.NotificationLocation.Top);
            }
            else
            {
                ShowStorePurchaseNotification(pvi, true);
            }

            if (marketItemPurchased != null)
                marketItemPurchased();
        }
    }

    private void ShowStorePurchaseNotification(PurchasableVirtualItem pvi, bool isSucess)
    {
        string notificationStr = string.Empty;

        if (isSucess)
            notificationStr = "Purchased ";
        else
            notificationStr = "Purchase Failed: ";


        // The cast requires pvi to be sold through the market; its MarketDescription completes the
        // notification text.
        MarketItem mi = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
        UISystem.Instance.ShowGenericUINotification(notificationStr + mi.MarketDescription, pvi.ItemId, UISystem.NotificationLocation.Top);
    }

    /**********************************
     * SAVE GAME INTERACTION
     * ********************************/

    private void HandlegameSaveUpdated()
    {
        //Make sure to record any savebuffer information
        ProgressionManager.Instance.RecordXPLevelBuffer();

        // Each saved currency entry is matched to the store currency with the same soomla id, so
        // every saved id must exist in virtualCurrencies.
        var currencies = StoreInfoLocal.Instance.virtualCurrencies;

        var currencyDataList = GameDataManager.Instance.GetAllCurrencyData();

        // Stays set only across the currency loop; the goods loop below runs with it cleared.
        restoringSave = true;

        for (int i = 0; i < currencyDataList.Count; i++)
        {

            // Get which currency item
            var id = i;
            // Copies the index before the lambda uses it; Find stops at the first currency whose
            // id matches.
            VirtualCurrency cur = currencies.Find(c => c.ItemId.Equals(currencyDataList[id].soomlaCurrencyID));
         


            // Clean out the current balance
            cur.Take(int.MaxValue);

            //Set the saved clear amount
            cur.Give(currencyDataList[id].balance);
          

        }
        restoringSave = false;

        var goods = StoreInfoLocal.Instance.virtualGoods;

        var virtualItemsDataList = GameDataManager.Instance.GetAllVirtualItemsData();


        for (int i = 0; i < virtualItemsDataList.Count; i++)
        {
            // Each saved goods id must match a good in virtualGoods.
            VirtualGood vg = goods.Find(p => p.ItemId.Equals(virtualItemsDataList[i].soomlaVirtualItemID));

            // Clean out the current balance
            vg.Take(int.MaxValue);

            // The premium, double coins and double XP goods are cleared but skipped here, so the
            // restore never gives them back from the save data.
            if (vg.ItemId.Equals(StoreAssets.GO_PREMIUM_ID) || vg.ItemId.Equals(StoreAssets.DOUBLE_COINS_ID) || vg.ItemId.Equals(StoreAssets.DOUBLE_XP_ID))
                continue;


            vg.Give(virtualItemsDataList[i].balance);


        }
    }

    /// <summary>
    /// Seeds the coin mirror from the store once its local info is ready; CurrencyBalances must
    /// contain the coins id. It then unregisters this object from the splash screen.
    /// </summary>
    private void HandlestoreInfoLocalInitComplete()
    {
        coins = StoreInfoLocal.Instance.CurrencyBalances[StoreAssets.COINS_ITEM_ID];
        InitComplete();
    }
    private void InitComplete()
    {
        SplashScreen.UnRegisterSingleton(gameObject);
    }

    /// <summary>
    /// Changes of zero are ignored completely, including persistence.
    /// </summary>
    private void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        if (amountAdded != 0)
        {
            if (virtualCurrency.ItemId == StoreAssets.COINS_ITEM_ID)
            {
                // The mirror takes the new store balance rather than adding amountAdded.
                UpdateCoins(balance);

                // Only gains count toward totalCoins. Spending is logged as a positive amount, so
                // a change of -30 logs 30 under STAT_COINS_SPENT. A restored balance logs neither.
                if (!restoringSave && amountAdded > 0){
                    totalCoins += amountAdded;
                    LogGameStat("STAT_COINS_COLLECTED", amountAdded);
                }else if (!restoringSave){
                    LogGameStat("STAT_COINS_SPENT", Mathf.Abs(amountAdded));
                }

                // The sound plays for every nonzero coin change, including changes made during a
                // save restore.
                AudioManager.Instance.PlayAudioClip("coins_sfx", .75f, false);
            }
            else if (virtualCurrency.ItemId == StoreAssets.XP_ID)
            {
                // Records the XP balance through LogMaxStat.
                GameStatistics.Instance.LogMaxStat("STAT_TOTAL_XP", balance);
            }

            // Every currency with a nonzero change is persisted, including changes made during a
            // restore.
            GameDataManager.Instance.UpdateCurrencyDetails(virtualCurrency, balance);
        }
    }

    /// <summary>
    /// Goods changes of zero are ignored; any other change is persisted, and scanner ids also raise
    /// scannerRecieved.
    /// </summary>
    private void OnGoodsBalanceChanged(VirtualGood virtualGood, int balance, int amountAdded){

        if (amountAdded != 0)
        {
            GameDataManager.Instance.UpdateVirtualItemDetails(virtualGood, balance);

            if(scannerRecieved != null && scannerIDS.Contains(virtualGood.ItemId)){
                scannerRecieved();
            }
        }
    }

    /***********************************
     * APIS
     * **********************************/

    public enum ResourceType
    {
        Power,
        Crystal,
        Coin,
        VirtualGood
    }


    /// <summary>
    /// There is no case for VirtualGood, so that value does nothing.
    /// </summary>
    public void AddResource(ResourceType rtype, int amount){
        switch(rtype){

            case ResourceType.Power:
                IncreasePower(amount);
                break;
            case ResourceType.Crystal:
                IncreaseCrystals(amount);
                break;
            case ResourceType.Coin:
                IncreaseCoins(amount);
                break;
        }
    }


    /// <summary>
    /// There is no upper bound, and each call also adds to the running total and the collected
    /// stat.
    /// </summary>
    public void IncreaseCrystals(int value)
    {

        crystals += value;
        totalCrystals += value;

        if (updateResources != null)
            updateResources(ResourceType.Crystal);


        // Log
        LogGameStat("STAT_CRYSTALS_COLLECTED", value);

    }

    /// <summary>
    /// Clamps at zero: with 20 crystals, DecreaseCrystals(30) leaves 0. Totals and stats are
    /// unchanged.
    /// </summary>
    public void DecreaseCrystals(int value)
    {
        crystals -= value;

        if (crystals < 0)
            crystals = 0;

        if (updateResources != null)
            updateResources(ResourceType.Crystal);
    }


    public void IncreasePower(int value)
    {
        power += value;
        totalPower += value;
        if (updateResources != null)
            updateResources(ResourceType.Power);

        // Log
        LogGameStat("STAT_POWER_COLLECTED", value);
    }

    /// <summary>
    /// Clamps at zero like DecreaseCrystals, and does not touch totalPower.
    /// </summary>
    public void DecreasePower(int value)
    {
        power -= value;

        if (power < 0)
            power = 0;

        if (updateResources != null)
            updateResources(ResourceType.Power);
    }

    /// <summary>
    /// Coins change only through the store, so the coins field follows once the store raises its
    /// balance-changed event.
    /// </summary>
    void IncreaseCoins(int value){
        StoreInventory.GiveItem(StoreAssets.COINS_ITEM_ID, value);
    }

    /// <summary>
    /// Goes through the store like IncreaseCoins, and the mirror updates through the same event.
    /// </summary>
    public void TakeCoins(int value){
        StoreInventory.TakeItem(StoreAssets.COINS_ITEM_ID, value);
    }

    // VirtualGoods
    void AddVirtualGood(string VGName, int amount)
    {
        // VGName is a key into UpgradesID, not the store id itself.
        var vgID = StoreInfoLocal.Instance.UpgradesID[VGName];

        StoreInventory.GiveItem(vgID, amount);

    }

    public void TakeVirtualGood(string vgname, int amount)
    {
        var vgID = StoreInfoLocal.Instance.UpgradesID[vgname];

        StoreInventory.TakeItem(vgID, amount);

    }

    // Pickups
    public void PickUpResourceItem(GameObject pickupItem, int value, GameObject destination)
    {
        // The credit happens when the half-second tween completes, not when this method is called,
        // and the item is then returned to the pool.
        genericAction = () =>
        {
            IncreaseCrystals(value);

            GeneralPool
                .Instance
                .returnItemToPool(pickupItem);
        };


        LeanTween.move(pickupItem, destination.transform.position, .5f)
            .setOnComplete(genericAction);
    }

    /// <summary>
    /// Same tween-then-credit flow as PickUpResourceItem, crediting power.
    /// </summary>
    public void PickUpPowerItem(GameObject pickupItem, int value, GameObject destination)
    {

        genericAction = () =>
        {
            IncreasePower(value);

            GeneralPool
                .Instance
                .returnItemToPool(pickupItem);
        };

        LeanTween.move(pickupItem, destination.transform.position, .5f)
            .setOnComplete(genericAction);

    }

    /// <summary>
    /// Coins are given through the store when the tween completes.
    /// </summary>
    public void PickUpCoinItem(GameObject pickupItem, int value, GameObject destination)
    {

        genericAction = () =>
        {
            IncreaseCoins(value);

            GeneralPool
                .Instance
                .returnItemToPool(pickupItem);
        };

        LeanTween.move(pickupItem, destination.transform.position, .5f)
            .setOnComplete(genericAction);
    }

    /// <summary>
    /// Same flow, adding the good mapped from VGName when the tween ends.
    /// </summary>
    public void PickUpVirtualGood(GameObject pickupItem, string VGName, int amount, GameObject destination)
    {
        genericAction = () =>
        {
            AddVirtualGood(VGName, amount);

            GeneralPool
                .Instance
                .returnItemToPool(pickupItem);
        };

        LeanTween.move(pickupItem, destination.transform.position, .5f)
            .setOnComplete(genericAction);
    }


    /***********Purchase And Get************/
    public int GetVirtualGoodBalance(string vgid){
        // Reads the store inventory directly, the same call as GetSoomlaStoreItemBalance.
        return StoreInventory.GetItemBalance(vgid);
    }

    public int GetSoomlaStoreItemBalance(string itemid){
        return StoreInventory.GetItemBalance(itemid);
    }

    /// <summary>
    /// Gives one unit; the overload below takes the amount.
    /// </summary>
    public void GiveVirtualItem(string itemid){
        StoreInventory.GiveItem(itemid, 1);
    }

    public void GiveVirtualItem(string itemid, int amt){
        StoreInventory.GiveItem(itemid, amt);
    }


    /*************************
     * STATS
     * ***********************/
    private void LogGameStat(string ID, int amount)
    {
        // Every stat logged through here increases by the given amount.
        GameStatistics.Instance.LogIncreasingStat(ID, amount);
    }

}
