/*
 * Keeps all persisted progress in one SaveData object: unlocked and captured planets, completed
 * stages, currencies, virtual goods, stats, upgrade levels, tutorials, the XP level buffer and
 * reward IDs. Init must run before any other call, since every getter reads the loaded save.
 * Setters change the object in memory and rewrite the whole file through a binary serializer. The
 * stat list is handed out live, so GameStatistics changes counts in place and calls Save itself.
 * gameSaveUpdated is raised when a save is replaced, and also once the store is ready after a
 * fresh save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Soomla.Store;
using Soomla.Store.norlavia;

/// <summary>
/// Holds the one save: loaded at boot from a file in the data folder and written back on every change.
/// </summary>
public class GameDataManager : Singleton<GameDataManager>, IInitCallBack
{
    public static event Action gameSaveUpdated;

    private const string saveFileName = "GameSave.dat";
    private SaveData save;

    /// <summary>
    /// Stats listed here show on the stats list under this text. The others, such as
    /// STAT_HARD_LOST_COUNT or STAT_DD_USED, are still counted but hidden.
    /// </summary>
    private static readonly Dictionary<Constants.PlayerStats, string> statDescriptions = new Dictionary<Constants.PlayerStats, string>
    {
        { Constants.PlayerStats.STAT_KILLED_ENEMIES, "Enemies Destroyed" },
        { Constants.PlayerStats.STAT_WIN_NUMBER, "Levels Won" },
        { Constants.PlayerStats.STAT_HARD_WIN_COUNT, "Hard Levels Won" },
        { Constants.PlayerStats.STAT_INSANE_WIN_COUNT, "Extreme Levels Won" },
        { Constants.PlayerStats.STAT_LOST_NUMBER, "Levels Lost" },
        { Constants.PlayerStats.STAT_TOTAL_PLAY_TIME, "Total Play Time" },
        { Constants.PlayerStats.STAT_TOTAL_XP, "Total XP" },
        { Constants.PlayerStats.STAT_COINS_COLLECTED, "Coins Collected" },
        { Constants.PlayerStats.STAT_COINS_SPENT, "Coins Spent" },
        { Constants.PlayerStats.STAT_CRYSTALS_COLLECTED, "Crystals Collected" },
        { Constants.PlayerStats.STAT_POWER_COLLECTED, "Power Collected" },
        { Constants.PlayerStats.STAT_WEAPON_BUILD_COUNT, "Weapons Built" },
        { Constants.PlayerStats.STAT_LOST_WEAPONS, "Weapons Lost" },
        { Constants.PlayerStats.STAT_METEOR_STRIKES_CALLED, "Meteor Strikes Called" },
        { Constants.PlayerStats.STAT_PLANET_SCAN_COUNT, "Planets Scanned" },
        { Constants.PlayerStats.STAT_SURVIVAL_PLAY_COUNT, "Survival Games Played" },
        { Constants.PlayerStats.STAT_SURVIVAL_HIGH_SCORE_NORMAL, "Survival Best (Normal)" },
        { Constants.PlayerStats.STAT_SURVIVAL_HIGH_SCORE_HARD, "Survival Best (Hard)" },
        { Constants.PlayerStats.STAT_SURVIVAL_HIGH_SCORE_EXTREME, "Survival Best (Extreme)" }
    };

    private string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, saveFileName); }
    }

    public void Init(Action callBack)
    {
        // This check must come before Save below writes the file, because afterwards the file
        // would exist on every run.
        if (!File.Exists(SavePath))
        {
            // A new save's starting goods reach the store once it is up.
            StoreInfoLocal.storeInfoLocalInitComplete += HandlestoreInfoLocalInitComplete;
        }
        // A missing file gives a new SaveData, and an existing file is read back whole.
        save = File.Exists(SavePath) ? (SaveData)Deserialize(File.ReadAllBytes(SavePath)) : new SaveData();
        AddMissingStats();
        // Writes at once, so a new save exists on disk and any stats just added are stored.
        Save();
        SplashScreen.UnRegisterSingleton(gameObject);
        callBack();
    }

    private void HandlestoreInfoLocalInitComplete()
    {
        // Unsubscribes first so the announcement happens only once.
        StoreInfoLocal.storeInfoLocalInitComplete -= HandlestoreInfoLocalInitComplete;
        if (gameSaveUpdated != null)
            gameSaveUpdated();
    }

    /// <summary>
    /// Every stat the game logs has an entry; those without a description stay off the stats list.
    /// </summary>
    private void AddMissingStats()
    {
        foreach (Constants.PlayerStats stat in Enum.GetValues(typeof(Constants.PlayerStats)))
        {
            // Matching is by the stat's name text, so an old save keeps its counts and only gets
            // entries for names it lacks.
            if (!save.stats.Any(s => s.ID == stat.ToString()))
            {
                string description;
                bool visible = statDescriptions.TryGetValue(stat, out description);
                // Example: STAT_DD_USED has no description, so it is added with ID and description
                // both STAT_DD_USED, not visible, and Count 0.
                save.stats.Add(new GameStat(stat.ToString(), visible ? description : stat.ToString(), visible));
            }
        }
    }

    public void Save()
    {
        File.WriteAllBytes(SavePath, Serialize(save));
    }

    private static byte[] Serialize(SaveData data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream ms = new MemoryStream())
        {
            bf.Serialize(ms, data);
            return ms.ToArray();
        }
    }

    private static object Deserialize(byte[] bytes)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            return bf.Deserialize(ms);
        }
    }

    public string GetLastCompletedStageID()
    {
        return save.lastCompletedStageID;
    }

    public bool GetPlanetUnLockStatus(string planetID)
    {
        return save.unlockedPlanets.Contains(planetID);
    }

    public void SetPlanetUnLockStatus(bool isUnlocked, string planetID)
    {
        SetListEntry(save.unlockedPlanets, planetID, isUnlocked);
    }

    public bool GetPlanetCaptureStatus(string planetID)
    {
        return save.capturedPlanets.Contains(planetID);
    }

    public void SetPlanetCaptureStatus(bool isCaptured, string planetID)
    {
        SetListEntry(save.capturedPlanets, planetID, isCaptured);
    }

    private void SetListEntry(List<string> list, string entry, bool present)
    {
        // When the entry is already in the wanted state nothing changes and no file is written;
        // capturing a planet that is already captured does not save. This path never adds a
        // duplicate.
        if (present == list.Contains(entry))
        {
            return;
        }
        if (present)
            list.Add(entry);
        else
            list.Remove(entry);
        Save();
    }

    public bool GetStageCompletionStatus(string stageID, DifficultyLevel.name difficulty)
    {
        // Keys are the stage ID, a colon and the enum name, for example "stage7:Hard".
        // SetCurrentLevelComplete writes the same format.
        return save.completedStages.Contains(stageID + ":" + difficulty);
    }

    /// <summary>
    /// A stage is locked until the stage it unlocks from is complete.
    /// </summary>
    public bool GetLockStatusOfStage(NORLAVIA_PlanetStage stage)
    {
        // A stage with no unlock ID is always open.
        if (string.IsNullOrEmpty(stage.unlockLevelID))
        {
            return false;
        }
        // Only the Normal completion of the unlocking stage counts.
        return !GetStageCompletionStatus(stage.unlockLevelID, DifficultyLevel.name.Normal);
    }

    public void SetCurrentLevelComplete()
    {
        string entry = CurrentGame.currentStage.ID + ":" + CurrentGame.currentDifficultyChosen;
        // Replaying a completed stage adds no second entry. lastCompletedStageID still moves to
        // it, and the file is still written.
        if (!save.completedStages.Contains(entry))
        {
            save.completedStages.Add(entry);
        }
        save.lastCompletedStageID = CurrentGame.currentStage.ID;
        Save();
    }

    /// <summary>
    /// Copies: the store's balance events write back into the save while a caller walks these.
    /// </summary>
    public List<SaveData.CurrencyData> GetAllCurrencyData()
    {
        return save.currencies.ConvertAll(c => new SaveData.CurrencyData { soomlaCurrencyID = c.soomlaCurrencyID, balance = c.balance });
    }

    public List<SaveData.VirtualItemData> GetAllVirtualItemsData()
    {
        return save.virtualItems.ConvertAll(v => new SaveData.VirtualItemData { soomlaVirtualItemID = v.soomlaVirtualItemID, balance = v.balance });
    }

    public void UpdateCurrencyDetails(VirtualCurrency virtualCurrency, int balance)
    {
        // The lookup is by store item ID. The first update for an ID creates its entry, and later
        // updates overwrite the balance rather than add to it.
        SaveData.CurrencyData data = save.currencies.Find(c => c.soomlaCurrencyID == virtualCurrency.ItemId);
        if (data == null)
        {
            data = new SaveData.CurrencyData { soomlaCurrencyID = virtualCurrency.ItemId };
            save.currencies.Add(data);
        }
        data.balance = balance;
        Save();
    }

    public void UpdateVirtualItemDetails(VirtualGood virtualGood, int balance)
    {
        // Uses the same find-or-add as for currencies, keyed by the good's item ID.
        SaveData.VirtualItemData data = save.virtualItems.Find(v => v.soomlaVirtualItemID == virtualGood.ItemId);
        if (data == null)
        {
            data = new SaveData.VirtualItemData { soomlaVirtualItemID = virtualGood.ItemId };
            save.virtualItems.Add(data);
        }
        data.balance = balance;
        Save();
    }

    public List<GameStat> GetGameStatsList()
    {
        // This is the live list, not a copy: changes to its stats stay in the save and reach the
        // file at the next Save.
        return save.stats;
    }

    public UpgradeChain.UnitUpgradeLevel GetUnitUpgradeLevel(string unitName)
    {
        UpgradeChain.UnitUpgradeLevel level;
        // A unit with no recorded level counts as Level1.
        return save.unitUpgradeLevels.TryGetValue(unitName, out level) ? level : UpgradeChain.UnitUpgradeLevel.Level1;
    }

    public bool IsTutorialShown(string tutorialID)
    {
        return save.tutorialsShown.Contains(tutorialID);
    }

    public void SetTutorialShown(string tutorialID)
    {
        SetListEntry(save.tutorialsShown, tutorialID, true);
    }

    public int GetXPLevelBuffer()
    {
        return save.xpLevelBuffer;
    }

    public void SetXPLevelBuffer(int level)
    {
        save.xpLevelBuffer = level;
        Save();
    }

    /// <summary>
    /// A copy of the current save, for a cloud snapshot.
    /// </summary>
    public SaveData CreateNewSaveFromCurrent()
    {
        // A serialize and deserialize round trip, so the result shares no objects with the live
        // save.
        return (SaveData)Deserialize(Serialize(save));
    }

    public void OverWriteSaveData(SaveData saveData)
    {
        save = saveData;
        // A snapshot taken from an older save may lack newer stats, so they are added before
        // writing.
        AddMissingStats();
        Save();
        if (gameSaveUpdated != null)
            gameSaveUpdated();
    }

    public List<string> GetRewardNotificationIDS()
    {
        // This is the live list. Entries are added through SetRewardID, which skips IDs already
        // present.
        return save.rewardNotificationIDs;
    }

    public void SetRewardID(string id)
    {
        SetListEntry(save.rewardNotificationIDs, id, true);
    }
}
