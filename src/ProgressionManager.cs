/*
 * Keeps the player's level and the XP progress within it. These are recomputed from the store's XP
 * balance once local store info is ready, and again whenever the XP currency changes, after which
 * updateXPPoints is raised. Level-up display is tracked apart from the computed level, through a
 * buffer saved by GameDataManager. LevelUpEvent shows everything between the buffered level and
 * the new one and moves the buffer forward. RecordXPLevelBuffer moves the buffer with no display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Soomla.Store;
using Soomla.Store.norlavia;

/// <summary>
/// The player's level from the XP balance (XPLevelHelper): level L holds from the cumulative XP of L to
/// that of L + 1. A new level shows its unlocks once.
/// </summary>
public class ProgressionManager : Singleton<ProgressionManager>
{
    public static event Action updateXPPoints;

    /// <summary>
    /// Becomes true after the Calculate that follows store init. An XP change can also recompute
    /// the level before that without setting this flag.
    /// </summary>
    public bool initialized;

    private int currLevel;
    private int currLevelXP;
    private int nextLevelXP;

    public int CurrLevel { get { return currLevel; } }
    public int CurrLevelXP { get { return currLevelXP; } }
    public int NextLevelXP { get { return nextLevelXP; } }

    void OnEnable()
    {
        StoreInfoLocal.storeInfoLocalInitComplete += HandlestoreInfoLocalInitComplete;
        StoreEvents.OnCurrencyBalanceChanged += HandleCurrencyBalanceChanged;
    }

    void OnDisable()
    {
        StoreInfoLocal.storeInfoLocalInitComplete -= HandlestoreInfoLocalInitComplete;
        StoreEvents.OnCurrencyBalanceChanged -= HandleCurrencyBalanceChanged;
    }

    private void HandlestoreInfoLocalInitComplete()
    {
        Calculate();
        initialized = true;
    }

    private void HandleCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
    {
        // Other currencies are ignored. A change with amountAdded of zero leaves the balance as it
        // was, so it triggers no recompute and no event.
        if (currency.ItemId == StoreAssets.XP_ID && amountAdded != 0)
        {
            Calculate();
            if (updateXPPoints != null)
                updateXPPoints();
        }
    }

    private void Calculate()
    {
        int xp = StoreInventory.GetItemBalance(StoreAssets.XP_ID);
        currLevel = XPLevelHelper.GetLevelForXP(xp);
        int levelStart = XPLevelHelper.GetCumulativeXPForLevel(currLevel);
        // Worked example: suppose levels 3 and 4 start at 300 and 500 cumulative XP and the
        // balance is 380. The level is 3, CurrLevelXP is 80, and NextLevelXP is 200, which is the
        // span of the level rather than a total.
        currLevelXP = xp - levelStart;
        nextLevelXP = XPLevelHelper.GetCumulativeXPForLevel(currLevel + 1) - levelStart;
    }

    /// <summary>
    /// Takes the current level as already shown, so no level-up is shown for it.
    /// </summary>
    public void RecordXPLevelBuffer()
    {
        Singleton<GameDataManager>.Instance.SetXPLevelBuffer(currLevel);
    }

    /// <summary>
    /// Shows the unlocks of every level reached since the last one shown: a notification in a level, the
    /// level-up menu elsewhere.
    /// </summary>
    public void LevelUpEvent(int level)
    {
        int lastShown = Singleton<GameDataManager>.Instance.GetXPLevelBuffer();
        // A repeated call for a level already shown, or for a lower one, returns without touching
        // the buffer or the UI.
        if (level <= lastShown)
        {
            return;
        }
        Singleton<GameDataManager>.Instance.SetXPLevelBuffer(level);

        Dictionary<string, string> unlocks = new Dictionary<string, string>();
        Dictionary<int, string> survivalUnlocks = Singleton<SurvivalModeManager>.Instance.xplevelUnlocksDict;
        // Every skipped level is walked, so a jump from 2 to 5 collects the unlocks of 3, 4 and 5.
        for (int l = lastShown + 1; l <= level; l++)
        {
            if (survivalUnlocks.ContainsKey(l))
            {
                unlocks["SurvivalMode" + l] = survivalUnlocks[l];
            }
            foreach (NORLAVIA_PlanetarySystem system in Singleton<PlanetSystemDetails>.Instance.GetAllPlanetarySystems())
            {
                // Systems that require level zero or less are never announced.
                if (system.XPLevelRequired == l && system.XPLevelRequired > 0)
                {
                    unlocks[system.ID] = "<color=lime>" + system.ID + " System unlocked!</color>";
                }
            }
        }

        if (SceneManager.GetActiveScene().name.Equals(Constants.GameLevels.Scene_Main_Level.ToString()))
        {
            GameObject notification = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "LevelUpNotification");
            notification.GetComponent<LevelUpNotification>().Initialize(level, unlocks);
        }
        else
        {
            GameObject menu = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "LevelUpMenu");
            menu.GetComponent<LevelUpMenu>().Initialize(level, unlocks);
        }
    }
}
