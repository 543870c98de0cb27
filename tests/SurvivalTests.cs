/*
 * Plays survival mode through the menus and checks the level gates, scoring, end-of-session
 * rewards, leaderboard submissions and ad requests. EnterSurvival and QuitSession frame each
 * session: they unlock Athena, set the XP level, place a laser, start the game, then pause and
 * quit, with waits that let the scene changes finish. The tests then compare SurvivalModeManager's
 * totals with the displayed texts, the inventory balances and GameStatistics. Because the XP given
 * decides the player level, 130 XP keeps Hard locked, and the level 6 total is needed to play
 * Hard.
 */
using System.IO;
using Soomla.Store;
using Soomla.Store.norlavia;
using UnityEngine;
using Xunit;

public class SurvivalTests : GameTest
{
    /// <summary>From the main menu into a survival level on Athena, with one weapon placed and the game begun.</summary>
    static void EnterSurvival(string difficulty, int xp)
    {
        GameDataManager.Instance.SetPlanetUnLockStatus(true, "Athena");
        // The XP given sets the level. 130 XP leaves Hard locked until level 6 and Normal open, as
        // the first test shows.
        StoreInventory.GiveItem(StoreAssets.XP_ID, xp);
        Click("SurvivalButton");
        Wait(0.5f);
        Click("Athena");
        Click(difficulty);
        Click("PlayButton");
        Wait(1.5f);
        Click("Laser");
        Click("StartButton");
    }

    static void QuitSession()
    {
        Click("PauseButton");
        Click("QuitButton");
        // The long wait lets the end-of-session screen and its rewards settle before the results
        // are read.
        Wait(4.5f);
    }

    static int Balance(string itemID)
    {
        return StoreInventory.GetItemBalance(itemID);
    }

    [Fact]
    public void SurvivalSelectRefusesLockedChoicesThenPlays()
    {
        StoreInventory.GiveItem(StoreAssets.XP_ID, 130);
        GameDataManager.Instance.SetPlanetUnLockStatus(true, "Athena");
        Click("SurvivalButton");
        Wait(0.5f);
        string[] texts = Commands.Texts();
        // Seven planet names are listed and Tutorial is not among them.
        Assert.Equal(7, System.Array.FindAll(texts, t => t.StartsWith("PlanetName: ")).Length);
        Assert.DoesNotContain("PlanetName: Tutorial", texts);
        Assert.Contains("HardLock: Locked until level 6", texts);
        Assert.DoesNotContain("NormalLock: Locked until level 2", texts);

        // Shiva is refused because it is not unlocked in normal mode, and Athena was unlocked just
        // above. Each refusal shows a message that OkButton dismisses before the next click.
        Click("Shiva");
        Assert.Contains("Message: Unlock this planet first in normal mode!", Commands.Texts());
        Click("OkButton");
        Click("PlayButton");
        Assert.Contains("Message: Choose a planet first!", Commands.Texts());
        Click("OkButton");
        Click("Athena");
        Click("Hard");
        Click("PlayButton");
        Assert.Contains("Message: Reach level 6 to play Hard!", Commands.Texts());
        Click("OkButton");
        Click("Normal");
        Click("PlayButton");
        Assert.Equal("Scene_Main_Level", EngineHost.ActiveScene);
        Assert.Equal(GameManager.GameType.Survival, CurrentGame.currentGameType);
        Assert.Equal(MyUniverse.Planets.Athena, CurrentGame.currentPlanet);
    }

    [Fact]
    public void SurvivalSessionScoresEndsAndRewards()
    {
        EnterSurvival("Normal", 130);
        Assert.Contains("Message: Survive as long as you can!", Commands.Texts());
        Wait(20f);
        SurvivalModeManager session = SurvivalModeManager.Instance;
        Assert.True(session.XPBuffer > 0);
        // The score is the seconds survived plus XPBuffer, so after 20 s it is 20 + XPBuffer. The
        // shown score may lag behind, so only a range from 20 to the total is checked.
        Assert.Equal(20 + session.XPBuffer, session.TotalScore);
        Assert.InRange(int.Parse(Text("Score")), 20, session.TotalScore);

        QuitSession();
        // Quitting stops the clock at 20 s, and the pause and the quit wait add nothing.
        Assert.Equal(20, session.TotalTimeSurvived);
        Assert.Equal(session.TotalScore.ToString(), Text("TotalScore"));
        Assert.Equal(session.TotalScore.ToString(), Text("BestScore"));
        Assert.Contains("Message: New Record!", Commands.Texts());
        Assert.Equal(session.TotalScore, GameStatistics.Instance.GetStatValue("STAT_SURVIVAL_HIGH_SCORE_NORMAL"));
        // One coin per second survived gives 20 coins, and the XP balance grows by XPBuffer over
        // the 130 already held.
        Assert.Equal(20, Balance(StoreAssets.COINS_ITEM_ID));
        Assert.Equal(130 + session.XPBuffer, Balance(StoreAssets.XP_ID));
        Assert.Equal(1, GameStatistics.Instance.GetStatValue("STAT_SURVIVAL_PLAY_COUNT"));
        Click("SurvivalContinueButton");
        Wait(0.5f);
        Assert.Equal("Scene_SurvivalMode_Select", EngineHost.ActiveScene);
    }

    [Fact]
    public void HighScoresAndXPReachTheLeaderboards()
    {
        EnterSurvival("Normal", 130);
        Wait(10f);
        QuitSession();
        GooglePlayManager boards = GooglePlayManager.Instance;
        Assert.Equal(SurvivalModeManager.Instance.TotalScore, boards.SubmittedScores[VELTEREL_Leaderboards.sm_lb_normal_id_android]);
        // The XP leaderboard receives the whole XP balance, not only the XP gained in this
        // session.
        Assert.Equal(Balance(StoreAssets.XP_ID), boards.SubmittedScores[VELTEREL_Leaderboards.xp_lb_id_android]);
        Click("LeaderboardButton");
        Assert.Equal(VELTEREL_Leaderboards.sm_lb_normal_id_android, boards.LastShownLeaderboard);
    }

    [Fact]
    public void AdsAreAskedForOnEverySecondPlayAndVideoCallbacksReachTheGame()
    {
        StringWriter log = new StringWriter();
        EngineHost.Log = log;
        string failedVideo = null;
        // The handler is added before CacheRewardedVideo because the failure is asserted right
        // after the call, so it must arrive before the call returns.
        VELTEREL_ChartBoost.rewardedVideoFailedLoading += e => failedVideo = e;
        VELTEREL_ChartBoost.Instance.CacheRewardedVideo();
        Assert.Equal("NO_AD_FOUND", failedVideo);

        EnterSurvival("Normal", 130);
        QuitSession();
        // The first play asks for no interstitial. The second play asks for one, and the load
        // failure shows in the captured log.
        Assert.DoesNotContain("Failed to load interstitial", log.ToString());
        Click("SurvivalContinueButton");
        Wait(0.5f);
        Click("Athena");
        Click("PlayButton");
        Wait(1.5f);
        Click("Laser");
        Click("StartButton");
        QuitSession();
        Assert.False(VELTEREL_ChartBoost.Instance.IsInterstitialAvailable());
        Assert.Contains("Failed to load interstitial", log.ToString());
    }

    [Fact]
    public void ScoreStopsWithTheSessionAndPenaltiesGoBelowZero()
    {
        EnterSurvival("Normal", 130);
        SurvivalModeManager session = SurvivalModeManager.Instance;
        // At the start, time and XPBuffer are 0, so a 10-point penalty gives −10, and the score
        // text shows it after 1.5 s.
        session.AddPenaltyToScore(10);
        Assert.Equal(-10, session.TotalScore);
        Wait(1.5f);
        Assert.Contains("UIText: -10", Commands.Texts());
        Wait(2f);
        GameManager.Instance.LevelFailed("Quit");
        // LevelFailed stops the clock, so TotalTimeSurvived stays the same over the next 3 s. The
        // penalty keeps the score below XPBuffer plus time.
        int survived = session.TotalTimeSurvived;
        Wait(3f);
        Assert.Equal(survived, session.TotalTimeSurvived);
        Assert.True(session.TotalScore < session.XPBuffer + survived);
    }

    [Fact]
    public void BestScoreMustBeBeatenAndBonusesCountOnce()
    {
        StoreInventory.GiveItem(StoreAssets.DOUBLE_COINS_ID, 1);
        // LogMaxStat sets a best of 100000 that a 10-second run cannot beat, so IsNewBest stays
        // false and the shown best stays unchanged.
        GameStatistics.Instance.LogMaxStat("STAT_SURVIVAL_HIGH_SCORE_HARD", 100000);
        // The cumulative XP for level 6 opens Hard.
        EnterSurvival("Hard", XPLevelHelper.GetCumulativeXPForLevel(6));
        Wait(10f);
        QuitSession();
        Assert.False(SurvivalModeManager.Instance.IsNewBest);
        Assert.DoesNotContain("Message: New Record!", Commands.Texts());
        Assert.Equal("100000", Text("BestScore"));
        Assert.Equal(100000, GameStatistics.Instance.GetStatValue("STAT_SURVIVAL_HIGH_SCORE_HARD"));
        // 10 coins for 10 seconds, +100 % for double coins and +15 % for Hard, each given once.
        Assert.Equal(10 + 10 + 1, Balance(StoreAssets.COINS_ITEM_ID));
    }
}
