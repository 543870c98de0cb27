/*
 * Coordinates the level flow through static events and pooled UI. After each scene load it
 * unpauses. For the main level it then either starts survival setup, pre-assigns the stage's
 * weapons with StartGame as the callback, or opens the unit select menu. A won level brings up the
 * won menu. A failed level raises levelFailed and then either shows the survival end menu or logs
 * the loss and returns to the planetary system. Pausing works through Time.timeScale, which the
 * store shares through storePausedGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Soomla.Store;
using Soomla.Store.norlavia;

/// <summary>
/// Runs the game flow in and around a level: what a loaded main level offers first, starting the game,
/// opening the store, settings and quests, pausing, the meteor strike, and winning or failing a level.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Story, Tutorial and Campaign are one value, the planet campaign, under the names the code uses.
    /// </summary>
    public enum GameType
    {
        Campaign,
        Story = Campaign,
        Tutorial = Campaign,
        Survival
    }

    public static event Action letTheGameBegin;
    public static event Action loadUnitSelectMenu;
    public static event Action loadSurvivalModeParams;
    public static event Action beginSurvivalMode;
    public static event Action<string> levelFailed;
    public static event Action<List<string>, Action> assignWeaponsToSlots;

    public Constants constants = new Constants();
    public GameObject worldUICanvas;
    public GameObject gameUICanvas;
    public Sprite emptyIcon;

    private const int meteorStrikeDamage = 1000;
    private GameObject storeObj;
    /// <summary>
    /// Set only by OpenStoreInMainLevel, so closing a store opened elsewhere leaves the time scale
    /// alone.
    /// </summary>
    private bool storePausedGame;

    void OnEnable()
    {
        LevelLoader.afterLevelLoad += HandleafterLevelLoad;
        SpawnManager.levelWon += HandlelevelWon;
    }

    void OnDisable()
    {
        LevelLoader.afterLevelLoad -= HandleafterLevelLoad;
        SpawnManager.levelWon -= HandlelevelWon;
    }

    private void HandleafterLevelLoad(string levelName)
    {
        // Resets a time scale of 0 left by a pause or by the store, for every scene loaded.
        UnPauseGame();
        if (!levelName.Equals(Constants.GameLevels.Scene_Main_Level.ToString()))
        {
            return;
        }
        if (CurrentGame.currentGameType == GameType.Survival)
        {
            // Survival loads its parameters before the unit select menu opens.
            if (loadSurvivalModeParams != null)
                loadSurvivalModeParams();
            if (loadUnitSelectMenu != null)
                loadUnitSelectMenu();
        }
        else if (CurrentGame.currentStageProps.isPreAssignWeapons && assignWeaponsToSlots != null)
        {
            // StartGame is the callback, so the level begins once the weapons are placed, with no
            // unit select menu. If nothing listens for assignWeaponsToSlots, the menu below opens
            // instead.
            assignWeaponsToSlots(CurrentGame.currentStageProps.preAssignedWeaponsList, StartGame);
        }
        else if (loadUnitSelectMenu != null)
        {
            loadUnitSelectMenu();
        }
    }

    private void HandlelevelWon()
    {
        Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "LevelWonMenu");
    }

    public Sprite GetEmtptyIcon()
    {
        return emptyIcon;
    }

    /// <summary>
    /// The weapons are in their slots: the level starts.
    /// </summary>
    public void StartGame()
    {
        if (letTheGameBegin != null)
            letTheGameBegin();
        // Survival also gets its own start event, after the general one.
        if (CurrentGame.currentGameType == GameType.Survival && beginSurvivalMode != null)
            beginSurvivalMode();
    }

    public void LevelFailed(string reason)
    {
        // Unpaused first because the survival end menu waits with WaitForSeconds, which counts
        // scaled time and would never finish at a time scale of 0.
        UnPauseGame();
        if (levelFailed != null)
            levelFailed(reason);
        if (CurrentGame.currentGameType == GameType.Survival)
        {
            StartCoroutine(OpenSurvivalEndMenu());
        }
        else
        {
            // Every campaign loss counts once in STAT_LOST_NUMBER and once more in the Hard or
            // Extreme count; Normal has no count of its own. Survival losses are not logged here.
            GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_LOST_NUMBER.ToString(), 1);
            if (CurrentGame.currentDifficultyChosen == DifficultyLevel.name.Hard)
                GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_HARD_LOST_COUNT.ToString(), 1);
            else if (CurrentGame.currentDifficultyChosen == DifficultyLevel.name.Extreme)
                GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_INSANE_LOST_COUNT.ToString(), 1);
            Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Planetary_System, true);
        }
    }

    /// <summary>
    /// The survival timer records the best score at its next tick, up to a second after the level failed;
    /// the end menu opens once it has.
    /// </summary>
    IEnumerator OpenSurvivalEndMenu()
    {
        yield return new WaitForSeconds(1f);
        Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "SM_LevelEndMenu");
    }

    public void OpenSettingMenu()
    {
        Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "SettingsMenu");
    }

    public void OpenStoreWithTab(StoreUI.StoreTabs tab)
    {
        // A store that is still open is reused and only switched to the new tab.
        if (storeObj == null || !storeObj.activeSelf)
        {
            storeObj = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "Store");
        }
        storeObj.GetComponent<StoreUI>().Initialize(tab);
    }

    public void OpenStoreInMainLevel(StoreUI.StoreTabs tab)
    {
        PauseGameWithoutMenu();
        // Marked so that CloseStore knows this store paused the game.
        storePausedGame = true;
        OpenStoreWithTab(tab);
    }

    public void CloseStore()
    {
        if (storeObj != null)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(storeObj);
            // Cleared so the next open takes a fresh object from the pool.
            storeObj = null;
        }
        if (storePausedGame)
        {
            storePausedGame = false;
            UnPauseGame();
        }
    }

    public void OpenQuestsMenu()
    {
        Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIProfile");
        GeneralHelperMethods.OpenQuestsMenu();
    }

    public void PauseGameWithoutMenu()
    {
        // Stops scaled time only. Update still runs and unscaled time keeps counting, which
        // GameStatistics' play timer relies on.
        Time.timeScale = 0;
    }

    public void UnPauseGame()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// Answers false, saying why, when no strike is in stock or no enemy is there to hit.
    /// </summary>
    public void CallMeteorStrike(Action<bool> callback)
    {
        // The target is the first object tagged Enemy that Unity returns.
        GameObject enemy = GameObject.FindGameObjectsWithTag(Tags.TagValues[(int)Tags.GameTags.Enemy]).FirstOrDefault();
        // Stock is checked before the target, so with no strikes and no enemy the player is told
        // about the stock.
        if (StoreInventory.GetItemBalance(StoreAssets.METEOR_STRIKE_ID) <= 0)
        {
            Singleton<UISystem>.Instance.OpenPopUpInfo("No Meteor Strikes left! Get more in the store.");
            callback(false);
            return;
        }
        if (enemy == null)
        {
            Singleton<UISystem>.Instance.ShowGenericUINotification("No enemy to strike!", UISystem.NotificationLocation.Top);
            callback(false);
            return;
        }
        // A strike is taken, the stat logged and the meteor launched only after both checks pass.
        // callback runs exactly once on every path.
        StoreInventory.TakeItem(StoreAssets.METEOR_STRIKE_ID, 1);
        GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_METEOR_STRIKES_CALLED.ToString(), 1);
        GameObject meteor = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.FX, "Meteor");
        meteor.GetComponent<Meteor>().Strike(enemy, meteorStrikeDamage);
        callback(true);
    }
}
