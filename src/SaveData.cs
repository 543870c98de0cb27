using System;
using System.Collections.Generic;
using Soomla.Store.norlavia;

/// <summary>
/// Everything the game keeps for a player: progress through the campaign, store balances, stats and
/// what was already shown. Written with BinaryFormatter, as the cloud saves are.
/// </summary>
[Serializable]
public class SaveData
{
    [Serializable]
    public class CurrencyData
    {
        public string soomlaCurrencyID;
        public int balance;
    }

    [Serializable]
    public class VirtualItemData
    {
        public string soomlaVirtualItemID;
        public int balance;
    }

    public string lastCompletedStageID = "none";
    public List<string> unlockedPlanets = new List<string>();
    public List<string> capturedPlanets = new List<string>();
    /// <summary>Entries are "stageID:difficulty".</summary>
    public List<string> completedStages = new List<string>();
    public List<CurrencyData> currencies = new List<CurrencyData>();
    /// <summary>A new player starts with three meteor strikes.</summary>
    public List<VirtualItemData> virtualItems = new List<VirtualItemData> { new VirtualItemData { soomlaVirtualItemID = StoreAssets.METEOR_STRIKE_ID, balance = 3 } };
    public List<GameStat> stats = new List<GameStat>();
    public Dictionary<string, UpgradeChain.UnitUpgradeLevel> unitUpgradeLevels = new Dictionary<string, UpgradeChain.UnitUpgradeLevel>();
    public List<string> rewardNotificationIDs = new List<string>();
    public List<string> tutorialsShown = new List<string>();
    public int xpLevelBuffer;
}
