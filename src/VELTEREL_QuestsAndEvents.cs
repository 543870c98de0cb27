/*
 * Connects game statistics to Google Play events and quests. Init subscribes to the quest accepted
 * and completed callbacks and to the statistics update event, then unregisters from the splash
 * screen and runs the callback. Every statistic update whose ID appears in ProcessEvent's switch
 * is submitted as an increment to the matching event ID. A completed quest's reward data is read
 * as JSON and granted through the Soomla store inventory, with on-screen notifications.
 */
using System;
using UnityEngine;
using Soomla.Store;
using SimpleJSON;
using System.Text;

public class VELTEREL_QuestsAndEvents : Singleton<VELTEREL_QuestsAndEvents> ,IInitCallBack {

    /// <summary>
    /// Event IDs, one per forwarded statistic; the switch in ProcessEvent maps each statistic name
    /// to one of these fields.
    /// </summary>
    string enemies_destroyed = "YOUR_EVENT_ID_ENEMIES_DESTROYED";
    string dd_used = "YOUR_EVENT_ID_DD_USED";
    string dr_used = "YOUR_EVENT_ID_DR_USED";
    string shield_used = "YOUR_EVENT_ID_SHIELD_USED";
    string planet_scan_count = "YOUR_EVENT_ID_PLANET_SCAN_COUNT";
    string win_count = "YOUR_EVENT_ID_WIN_COUNT";
    string coins_collected = "YOUR_EVENT_ID_COINS_COLLECTED";
    string coins_used = "YOUR_EVENT_ID_COINS_USED";
    string hard_win_count = "YOUR_EVENT_ID_HARD_WIN_COUNT";
    string insane_win_count = "YOUR_EVENT_ID_INSANE_WIN_COUNT";
    string lost_count = "YOUR_EVENT_ID_LOST_COUNT";
    string hard_lost_count = "YOUR_EVENT_ID_HARD_LOST_COUNT";
    string insane_lost_count = "YOUR_EVENT_ID_INSANE_LOST_COUNT";
    string weapon_upgrade_count = "YOUR_EVENT_ID_WEAPON_UPGRADE_COUNT";
    string meteor_strike_call_count = "YOUR_EVENT_ID_METEOR_STRIKE_CALL_COUNT";


    public void Init(Action callBack) {
        SA_Singleton<GooglePlayQuests>.Instance.OnQuestsCompleted += OnQuestCompleted;
        SA_Singleton<GooglePlayQuests>.Instance.OnQuestsAccepted += OnQuestAccepted;
        GameStatistics.gameStatUpdated += HandlegameStatUpdated;
        InitComplete();
        callBack.Invoke();     
    }

    private void InitComplete() {        
        SplashScreen.UnRegisterSingleton(gameObject);
    }

    void OnQuestAccepted (GP_QuestResult result)
    {
       // The quest name is shown under a colored rich-text header.
       Singleton<UISystem>.Instance.ShowGenericUINotification("<color=lime>Quest Started</color>\n"+result.quest.Name,UISystem.NotificationLocation.Top);
    }

    void OnQuestCompleted (GP_QuestResult result)
    {
       // RewardData holds raw bytes, which are decoded as UTF-8 text before JSON parsing.
       ProcessReward(Encoding.UTF8.GetString(result.quest.RewardData), result.quest);
    }

    void ProcessReward(string jsonData, GP_Quest quest)
    {
        // The expected shape is an object with a string "id" and an integer "value". For example,
        // {"id":"itemA","value":100} grants 100 of itemA.
        var N = JSON.Parse(jsonData);
        string itemId = N["id"].Value;
        int amount = N["value"].AsInt;               
        // The item is granted before either notification is shown. The generic notification uses
        // the item ID as its text and "+amount" as its heading.
        StoreInventory.GiveItem(itemId,amount);
        Singleton<UISystem>.Instance.ShowQuestCompleteNotification(quest.Name,itemId,amount);
        Singleton<UISystem>.Instance.ShowGenericUINotification("+"+amount,itemId,UISystem.NotificationLocation.Top);            
    }

    void HandlegameStatUpdated (string statID, GameStat stat, int amountAdded)
    {        
        // amountAdded is forwarded rather than the stat's total, so each event receives only the
        // increment.
        ProcessEvent(statID,amountAdded);
    }

    private void ProcessEvent(string gameStatID, int amount)
    {        
        // Statistics not listed are ignored. Some of the listed IDs, such as STAT_DD_USED, are
        // also watched by the objectives manager through the same update event.
        switch (gameStatID) {

            case "STAT_KILLED_ENEMIES":
                SubmitEvent(enemies_destroyed,amount);
                break;            
            case "STAT_DD_USED":
                SubmitEvent(dd_used,amount);
                break;           
            case "STAT_DR_USED":
                SubmitEvent(dr_used,amount);
                break;           
            case "STAT_SHIELD_USED":
                SubmitEvent(shield_used,amount);
                break;            
            case "STAT_PLANET_SCAN_COUNT":
                SubmitEvent(planet_scan_count,amount);
                break;          
            case "STAT_WIN_NUMBER":
                SubmitEvent(win_count,amount);
                break;            
            case "STAT_COINS_COLLECTED":
                SubmitEvent(coins_collected,amount);
                break;           
            case "STAT_COINS_SPENT":
                SubmitEvent(coins_used,amount);
                break;          
            case "STAT_HARD_WIN_COUNT":
                SubmitEvent(hard_win_count,amount);
                break;            
            case "STAT_INSANE_WIN_COUNT":
                SubmitEvent(insane_win_count,amount);
                break;            
            case "STAT_LOST_NUMBER":
                SubmitEvent(lost_count,amount);
                break;           
            case "STAT_HARD_LOST_COUNT":
                SubmitEvent(hard_lost_count,amount);
                break;            
            case "STAT_INSANE_LOST_COUNT":
                SubmitEvent(insane_lost_count,amount);
                break;
            case "STAT_WEAPON_UPGRADE_COUNT":
                SubmitEvent(weapon_upgrade_count,amount);
                break;            
            case "STAT_METEOR_STRIKES_CALLED":
                SubmitEvent(meteor_strike_call_count,amount);
                break;
        }
    }

    void SubmitEvent(string eventID, int count)
    {
        // Submits count as an increment to the named event.
        SA_Singleton<GooglePlayEvents>.Instance.SumbitEvent(eventID,count);
    }

    public void LoadQuests()
    {
        // Requests quests ordered with those ending soonest first. Acceptance and completion are
        // reported later through the callbacks registered in Init.
        SA_Singleton<GooglePlayQuests>.Instance.LoadQuests (GP_QuestSortOrder.SORT_ORDER_ENDING_SOON_FIRST);
    }
}
