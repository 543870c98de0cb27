/*
 * Runs a survival-mode session: it scores the session, rewards it and records its high score per
 * difficulty. GameManager's events drive it: loading params zeroes the counters, beginning the
 * mode starts a one-second timer coroutine, and a failed level in survival mode ends the session,
 * after which the timer records the score stats. Kills and penalties change the score through
 * AddXpToBuffer and AddPenaltyToScore. The reward methods turn time survived and collected XP into
 * coins and XP, plus difficulty bonuses, and Init fills the per-difficulty parameter table and
 * XP-level unlock messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using Soomla.Store;
using Soomla;
using Soomla.Store.norlavia;

public class SurvivalModeManager : Singleton<SurvivalModeManager>, IInitCallBack
{
    public static event Action<int> scoreBonus;
    public static event Action<int> scorePenalty;

    int xpBuffer;
    int enemiesDestroyed;
    int totalScore;
    int totalTimeSurvived;
    int powerAndCrystalCountPerCycle = 50;
    bool endSession;
    bool newBest;

    Coroutine scoreCalculator;

    private readonly Dictionary<DifficultyLevel.name, SurvivalModeParams> SurvivalModeDetails = new Dictionary<DifficultyLevel.name, SurvivalModeParams>();
    /// <summary>
    /// Maps an XP level to the message shown when that level unlocks a survival difficulty. It is
    /// filled from each difficulty's xpLevelReq.
    /// </summary>
    public readonly Dictionary<int, string> xplevelUnlocksDict = new Dictionary<int, string>();

    public int PowerCrystalCountPerCycle
    {
        get { return powerAndCrystalCountPerCycle; }
    }

    public int XPBuffer { get { return xpBuffer; } }

    public int EnemiesDestroyed { get { return enemiesDestroyed; } }

    public int TotalScore { get { return totalScore; } }

    public int TotalTimeSurvived { get { return totalTimeSurvived; } }

    public bool IsNewBest { get { return newBest; } }

    public void Init(System.Action callBack)
    {
        // AddParams must run first, since AddXPLevelUnlocks reads the table it fills.
        AddParams();
        AddXPLevelUnlocks();
        InitComplete();
        callBack();
    }

    private void OnEnable()
    {
        GameManager.loadSurvivalModeParams += GameManager_loadSurvivalModeParams;
        GameManager.beginSurvivalMode += GameManager_beginSurvivalMode;
        GameManager.levelFailed += SurvialModeEnded;
    }

    private void OnDisable()
    {
        GameManager.loadSurvivalModeParams -= GameManager_loadSurvivalModeParams;
        GameManager.beginSurvivalMode -= GameManager_beginSurvivalMode;
        GameManager.levelFailed -= SurvialModeEnded;
    }

    private void SurvialModeEnded(string obj)
    {
        // Failures in other game types leave endSession unchanged.
        if (CurrentGame.currentGameType == GameManager.GameType.Survival)
        {
            endSession = true;
        }
    }

    private void GameManager_beginSurvivalMode()
    {
        UISystem.Instance.ShowGenericUINotification("Survive as long as you can!", 4.0f, UISystem.NotificationLocation.Middle);
        endSession = false;
        newBest = false;
        // endSession is cleared before the coroutine starts, since the timer's loop exits as soon
        // as it sees the flag set to true.
        scoreCalculator = StartCoroutine(StartSurvivalModeTimer());
    }

    private void GameManager_loadSurvivalModeParams()
    {
        totalTimeSurvived = 0;
        totalScore = 0;
        xpBuffer = 0;
        enemiesDestroyed = 0;
    }

    private void InitComplete()
    {
        SplashScreen.UnRegisterSingleton(this.gameObject);
    }

    private void AddXPLevelUnlocks()
    {
        xplevelUnlocksDict.Add(GetParamsForDifficulty(DifficultyLevel.name.Normal).xpLevelReq, "<color=lime>Survival Mode Normal unlocked!</color>");
        xplevelUnlocksDict.Add(GetParamsForDifficulty(DifficultyLevel.name.Hard).xpLevelReq, "<color=lime>Survival Mode Hard unlocked!</color>");
        // Dictionary.Add throws if two difficulties share an xpLevelReq. The current values are 2,
        // 6 and 10.
        xplevelUnlocksDict.Add(GetParamsForDifficulty(DifficultyLevel.name.Extreme).xpLevelReq, "<color=lime>Survival Mode Extreme unlocked!</color>");
    }

    private void AddParams()
    {
        // Arguments in order: xpBonus, coinBonus, xpLevelReq, colour hex, prefab name,
        // levelFactor, countFactor, slotCount. Normal has no bonuses, while Hard adds 15 and
        // Extreme adds 30 to both XP and coins.
        SurvivalModeDetails.Add(DifficultyLevel.name.Normal, new SurvivalModeParams(0, 0, 2, "#0080FFFF", "SurvivalNormal", 3.5f, 8.0f, 4));
        SurvivalModeDetails.Add(DifficultyLevel.name.Hard, new SurvivalModeParams(15, 15, 6, "#FF0000FF", "SurvivalHard", 3.2f, 7.5f, 4));
        SurvivalModeDetails.Add(DifficultyLevel.name.Extreme, new SurvivalModeParams(30, 30, 10, "#9F1FFFFF", "SurvivalExtreme", 3.0f, 7.0f, 4));
    }

    void OnLevelWasLoaded()
    {
        if (scoreCalculator != null)
        {
            // Stopping the timer here also skips its RecordScoreStats call, so a session cut short
            // by a scene load logs no high score.
            StopCoroutine(scoreCalculator);
            scoreCalculator = null;
        }
    }

    public SurvivalModeParams GetParamsForDifficulty(DifficultyLevel.name diffLevel)
    {
        return SurvivalModeDetails[diffLevel];
    }

    public string GetPrefabNameForDifficulty(DifficultyLevel.name diffLevel)
    {
        return GetParamsForDifficulty(diffLevel).PrefabName;
    }

    IEnumerator StartSurvivalModeTimer()
    {
        // Each tick adds one point to both score and time. For example, 95 seconds survived plus
        // 40 XP from kills minus a 10 penalty gives a score of 125 and a time of 95 seconds.
        while (!endSession)
        {
            yield return new WaitForSeconds(1.0f);
            // Checked again after the wait, so the second in which the session ended adds nothing.
            if (!endSession)
            {
                totalScore += 1;
                totalTimeSurvived += 1;
            }
        }
        RecordScoreStats();
    }

    public List<VirtualItemReward> GetRewardsForCurrentSession()
    {
        var xpReward = new VirtualItemReward("SM_XP", "XP", StoreAssets.XP_ID, xpBuffer);
        // Coins equal whole seconds survived, one per second, clamped to zero.
        int coinAmount = totalTimeSurvived;
        if (coinAmount < 0)
            coinAmount = 0;
        var coinReward = new VirtualItemReward("SM_COINS", "Coins", StoreAssets.COINS_ITEM_ID, coinAmount);

        var rewardList = new List<VirtualItemReward>();
        rewardList.Add(xpReward);
        rewardList.Add(coinReward);

        // Called on every request for the list, so each call registers the bonuses with
        // RewardSystem again. The list itself carries only the unbonused amounts.
        ProcessRewardBonus();
        return rewardList;
    }

    private void ProcessRewardBonus()
    {
        var sModeParams = GetParamsForDifficulty(CurrentGame.currentDifficultyChosen);

        // The doubling items only need a balance above zero, and nothing here takes them away.
        if (StoreInventory.GetItemBalance(StoreAssets.DOUBLE_COINS_ID) > 0)
        {
            RewardSystem.Instance.AddRewardBonus("DoubleCoins", StoreAssets.COINS_ITEM_ID, "Double Coins", 100);
        }
        if (StoreInventory.GetItemBalance(StoreAssets.DOUBLE_XP_ID) > 0)
        {
            RewardSystem.Instance.AddRewardBonus("DoubleXP", StoreAssets.XP_ID, "Double XP", 100);
        }
        if (sModeParams.xpBonus > 0)
        {
            RewardSystem.Instance.AddRewardBonus("SM_XP_BONUS", StoreAssets.XP_ID, CurrentGame.currentDifficultyChosen.ToString() + " Bonus", sModeParams.xpBonus);
        }
        if (sModeParams.coinBonus > 0)
        {
            RewardSystem.Instance.AddRewardBonus("SM_COIN_BONUS", StoreAssets.COINS_ITEM_ID, CurrentGame.currentDifficultyChosen.ToString() + " Bonus", sModeParams.coinBonus);
        }
    }

    private void RecordScoreStats()
    {
        // Read before logging, so newBest compares against the previous stored best, not this
        // session's score.
        int currentBest = GetBestScore();

        if (totalScore > currentBest)
        {
            newBest = true;
        }

        switch (CurrentGame.currentDifficultyChosen)
        {
            case DifficultyLevel.name.Normal:
                GameStatistics.Instance.LogMaxStat("STAT_SURVIVAL_HIGH_SCORE_NORMAL", totalScore);
                break;
            case DifficultyLevel.name.Hard:
                GameStatistics.Instance.LogMaxStat("STAT_SURVIVAL_HIGH_SCORE_HARD", totalScore);
                break;
            case DifficultyLevel.name.Extreme:
                GameStatistics.Instance.LogMaxStat("STAT_SURVIVAL_HIGH_SCORE_EXTREME", totalScore);
                break;
        }
    }

    public void GiveRewardsForCurrentSession()
    {
        var rewardsList = GetRewardsForCurrentSession();
        for (int a = 0; a < rewardsList.Count; a++)
        {
            // Gives the base amounts from the list straight to StoreInventory. Bonus amounts
            // registered with RewardSystem are not added here.
            StoreInventory.GiveItem(rewardsList[a].AssociatedItemId, rewardsList[a].Amount);
        }
    }

    public int GetCurrentSessionScore()
    {
        return totalScore;
    }

    public int GetBestScore()
    {
        GameStat bestScoreStat = null;
        switch (CurrentGame.currentDifficultyChosen)
        {
            case DifficultyLevel.name.Normal:
                bestScoreStat = GameStatistics.Instance.GetGameStat("STAT_SURVIVAL_HIGH_SCORE_NORMAL");
                break;
            case DifficultyLevel.name.Hard:
                bestScoreStat = GameStatistics.Instance.GetGameStat("STAT_SURVIVAL_HIGH_SCORE_HARD");
                break;
            case DifficultyLevel.name.Extreme:
                bestScoreStat = GameStatistics.Instance.GetGameStat("STAT_SURVIVAL_HIGH_SCORE_EXTREME");
                break;
        }
        // For a difficulty other than the three cases, bestScoreStat stays null and this line
        // throws.
        return bestScoreStat.Count;
    }

    public void AddXpToBuffer(int xp)
    {
        // Each call counts as one kill and adds the same XP to both the reward buffer and the
        // score.
        xpBuffer += xp;
        enemiesDestroyed += 1;
        totalScore += xp;
        if (scoreBonus != null)
        {
            scoreBonus(xp);
        }
    }

    public void AddPenaltyToScore(int amt)
    {
        // Only the score drops, and it can go below zero. The XP buffer and time survived, which
        // set the rewards, are untouched.
        totalScore -= amt;
        if (scorePenalty != null)
        {
            scorePenalty(amt);
        }
    }
}

public class SurvivalModeParams
{
    public int xpBonus;
    public int coinBonus;
    public int xpLevelReq;
    public Color col;
    public string PrefabName;
    public float levelFactor;
    public float countFactor;
    public int slotCount;

    public SurvivalModeParams(int xpb, int cb, int xpreq, string hexCol, string prefabName, float lf, float cf, int sc)
    {
        xpBonus = xpb;
        coinBonus = cb;
        xpLevelReq = xpreq;
        // Expects an HTML-style hex string such as #FF0000FF, and the bool result of the parse is
        // not checked.
        ColorUtility.TryParseHtmlString(hexCol, out col);
        PrefabName = prefabName;
        levelFactor = lf;
        countFactor = cf;
        slotCount = sc;
    }
}
