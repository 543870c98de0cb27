/*
 * Turns push notification payloads into in-game actions once the main menu is loaded. Init starts
 * the cloud messaging service and subscribes to received notifications. A payload that arrives
 * while the app was closed is parsed into pending rewards, a store tab index and a quests request.
 * Each of these registers a one-shot handler on the level-loaded event; the handler waits for the
 * main menu scene, acts, and then unsubscribes itself. A unique reward ID already recorded by the
 * game data manager blocks that payload's rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using System.Linq;

public class VELTEREL_Notifications : Singleton<VELTEREL_Notifications>, IInitCallBack {

    /// <summary>
    /// Separator for the "item:amount" format of a VirtualReward value.
    /// </summary>
    string[] rewardSep = new string[] {":"};
    /// <summary>
    /// -1 means no tab was requested and is checked before the store is opened.
    /// </summary>
    int storeTabIndex =-1;
    /// <summary>
    /// Pending reward totals keyed by item ID, kept until the main menu loads and they are granted.
    /// </summary>
    Dictionary<string, int> rewardsFromNotif = new Dictionary<string, int>();
    bool isRewardsAvailable;
    /// <summary>
    /// Last UniqueRewardID seen. It stays empty when no payload has carried one, and then nothing
    /// is recorded when rewards are granted.
    /// </summary>
    string uniqueRewardID = string.Empty;

    public void Init(Action callBack) {
        InitCloudMessagingService();
        Initcomplete();
        callBack.Invoke();
    }

    private void InitCloudMessagingService() {
        // Resets pending state so that a repeated Init starts from nothing.
        rewardsFromNotif.Clear();
        storeTabIndex =-1;
        SA_Singleton<GoogleCloudMessageService>.Instance.Init();
        GoogleCloudMessageService.ActionGameThriveNotificationReceived += HandleActionOneSignalNotificationReceived;
    }

    void HandleActionOneSignalNotificationReceived (string notifMsg, Dictionary<string, object> additionalData, bool wasAppOpenWhenNotif)
    {      

        // Only notifications that opened the app are processed. Any exception, such as a
        // non-numeric amount, is logged and stops processing of that payload at the key where it
        // happened.
        if (!wasAppOpenWhenNotif) {
            try {
                ProcessNotificationData(additionalData);
            } catch (Exception e) {
                Debug.Log ("*****Notification Process Data Exception: "+e.Message);
            } 
        } 
        
    }

    void ProcessNotificationData(Dictionary<string, object> notData)
    {
        foreach (var item in notData) {
            Debug.Log("Key: "+item.Key+" Value: "+ item.Value);
            if(item.Key.Equals("UniqueRewardID"))
            {              
                // Dictionary enumeration order decides whether this ID is seen before or after the
                // rewards. On a duplicate the method returns, so no handlers for later keys are
                // registered and the reward handler is not attached.
                List<string > uniqueRewardIds = Singleton<GameDataManager>.Instance.GetRewardNotificationIDS();
                uniqueRewardID = (string) item.Value;
                if(uniqueRewardIds.Contains(uniqueRewardID))
                {
                    Debug.Log("Duplicate reward");
                    // a reward read before the ID is not kept either
                    rewardsFromNotif.Clear();
                    return;
                }
            }
            if(item.Key.Equals("VirtualReward"))
            {
                string rewardInfo = (string) item.Value;
                if(rewardInfo != null)
                {
                    string[] rewardInfoSplit = rewardInfo.Split(rewardSep,StringSplitOptions.None);
                    // For example, "itemA:50" splits into ["itemA","50"] and adds 50 to the itemA
                    // entry. Values without exactly one colon are ignored.
                    if(rewardInfoSplit.Length == 2)
                    {
                        // rewards of the same item from two notifications add up
                        int pending;
                        rewardsFromNotif.TryGetValue(rewardInfoSplit[0], out pending);
                        rewardsFromNotif[rewardInfoSplit[0]] = pending + int.Parse(rewardInfoSplit[1]);
                    }
                }
            }           
            else if(item.Key.Equals("OpenStoreTab"))
            {
                // The index is only checked against StoreUI.StoreTabs when the handler runs after
                // the scene loads.
                storeTabIndex = int.Parse((string)item.Value);                
                LevelLoader.afterLevelLoad += HandleopenStoreTabAfterLoadMainMenu;
            }
            else if(item.Key.Equals("OpenQuests"))
            {
                LevelLoader.afterLevelLoad += HandleopenQuestsAfterLoadMainMenu;
            }
        }

        // The reward handler is attached only when at least one reward was parsed.
        if(rewardsFromNotif.Count > 0)
        {
            LevelLoader.afterLevelLoad += HandlerewardFromNotifAfterMainLevelLoad;
        }
       
    }

    void HandleopenQuestsAfterLoadMainMenu (string loadedLevel)
    {
        Debug.Log("Handling open quests from notif");
        // Other scenes are ignored, and the handler stays subscribed until the main menu loads.
        if(loadedLevel.Equals(Constants.GameLevels.Scene_Main_Menu.ToString()))
        {
            LevelLoader.afterLevelLoad -= HandleopenQuestsAfterLoadMainMenu;
            Singleton<GameManager>.Instance.OpenQuestsMenu();
        }
    }

    void HandleopenStoreTabAfterLoadMainMenu (string loadedLevel)
    {
        Debug.Log("Handling openstore from notif");
        if(loadedLevel.Equals(Constants.GameLevels.Scene_Main_Menu.ToString()))
        {
            LevelLoader.afterLevelLoad -= HandleopenStoreTabAfterLoadMainMenu;
            // Enum.IsDefined rejects indices with no StoreTabs member, so an out-of-range payload
            // value opens nothing.
            if(storeTabIndex != -1 && Enum.IsDefined(typeof(StoreUI.StoreTabs),storeTabIndex) )
            {
                Singleton<GameManager>.Instance.OpenStoreWithTab((StoreUI.StoreTabs)storeTabIndex);
            }         
        }
    }

    void HandlerewardFromNotifAfterMainLevelLoad (string loadedLevel)
    {
        Debug.Log("Handling rewardFrom notif");
        if(loadedLevel.Equals(Constants.GameLevels.Scene_Main_Menu.ToString()))
        {
            LevelLoader.afterLevelLoad -= HandlerewardFromNotifAfterMainLevelLoad;
            foreach (var item in rewardsFromNotif) {
                StoreInventory.GiveItem(item.Key,item.Value);
                // The unique ID is recorded once for each granted entry. Recording it makes a
                // later payload with the same ID hit the duplicate check in
                // ProcessNotificationData.
                if(!uniqueRewardID.Equals(string.Empty))
                {
                    Singleton<GameDataManager>.Instance.SetRewardID(uniqueRewardID);
                }
                Singleton<UISystem>.Instance.ShowGenericUINotification("Free +"+item.Value,item.Key,UISystem.NotificationLocation.Top);
            }
            // Empties the pending totals after they are granted, so another load of the main menu
            // grants nothing twice.
            rewardsFromNotif.Clear();
        }
    }

    private void Initcomplete() {       
        SplashScreen.UnRegisterSingleton(gameObject);
    }
}
