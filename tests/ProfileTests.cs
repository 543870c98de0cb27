using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : GameTest
{
    /// <summary>
    /// The coins item ID, used as-is with the store.
    /// </summary>
    const string Coins = "coins_gold";

    /// <summary>Starts the game again on the same data folder, opened by a push when one is given.</summary>
    static void Restart(string push = null)
    {
        // Checking errors before the reset keeps errors from the previous boot from being lost.
        Assert.Empty(EngineHost.Errors);
        EngineHost.Reset();
        if (push != null)
        {
            // The push text is "key=value" pairs separated by ';', so "OpenQuests=1" becomes key
            // OpenQuests with value "1". A pair without '=' or a repeated key throws, and a ':'
            // inside a value stays part of it. The push is delivered before Boot so the new boot
            // receives it.
            GoogleCloudMessageService.DeliverPush("push", push.Split(';').Select(p => p.Split('='))
                .ToDictionary(p => p[0], p => (object)p[1]), false);
        }
        Commands.Boot();
    }

    static bool Shows(string text)
    {
        return Commands.Texts().Contains(text);
    }

    [Fact]
    public void XPFromARewardFillsTheBarAndShowsTheLevelUpOnce()
    {
        Click("XPButton");
        // Level 2 starts at 125 XP (see the boundary test), so 130 XP leaves 5 into the level. The
        // next level starts at 350, so 225 more is needed.
        StoreInventory.GiveItem("XP", 130);
        Wait(5);
        Assert.Equal("2", Text("LevelText"));
        Assert.Equal("2", Text("XPLevel"));
        Assert.Equal("5", Text("CurrentXP"));
        Assert.Equal("225", Text("RequiredXP"));
        Assert.Equal("2", Text("NewLevel"));
        Assert.Contains("Survival Mode Normal unlocked!", Text("Amount"));
        Click("LevelUpCloseButton");

        // Raising the level-up event again for level 2 does not show the popup a second time.
        ProgressionManager.Instance.LevelUpEvent(2);
        Assert.False(Shows("LevelUpCloseButton: Close"));
    }

    [Fact]
    public void LevelFromXPAtTheBoundaries()
    {
        // The boundaries are 25, 125, 350 and 750 XP for levels 1 to 4; one XP below each boundary
        // stays at the lower level.
        int[] xp = { 0, 24, 25, 124, 125, 349, 350, 749, 750 };
        int[] level = { 0, 0, 1, 1, 2, 2, 3, 3, 4 };
        Assert.Equal(level, xp.Select(XPLevelHelper.GetLevelForXP).ToArray());

        StoreInventory.GiveItem("XP", 350);
        // Exactly 350 XP is level 3 with 0 into the level, and 750 minus 350 gives the 400 needed
        // for the next level.
        Assert.Equal(3, ProgressionManager.Instance.CurrLevel);
        Assert.Equal(0, ProgressionManager.Instance.CurrLevelXP);
        Assert.Equal(400, ProgressionManager.Instance.NextLevelXP);
    }

    [Fact]
    public void XPButtonOpensTheProfileWithItsTabsLoginLabelAndStats()
    {
        // 9000 seconds of play time shows as 2.5 hrs (9000 / 3600). The 3-second wait lets the
        // boot sign-in finish, so the button reads Log Out.
        GameStatistics.Instance.LogIncreasingStat("STAT_TOTAL_PLAY_TIME", 9000);
        Wait(3);
        Click("XPButton");
        Wait(1);
        Assert.Equal("Log Out", Text("LogInOutButton"));
        Assert.True(Shows("StatName: Total Play Time"));
        Assert.True(Shows("StatValue: 2.5 hrs"));

        // The Quests and Stats tabs replace each other's rows instead of stacking them.
        Click("QuestsTab");
        Assert.False(Shows("StatName: Total Play Time"));
        Assert.True(Shows("QuestTitle: Enemy Hunter"));
        Click("StatsTab");
        Wait(1);
        Assert.True(Shows("StatName: Total Play Time"));
        Assert.False(Shows("QuestTitle: Enemy Hunter"));

        Click("ProfileCloseButton");
        Assert.False(Shows("StatsTab: Stats"));
    }

    [Fact]
    public void SignInAtBootToastsAndLogsOutAndInFromTheProfile()
    {
        // Sign-in at boot finishes within 3 seconds and shows a toast; logging out and back in
        // from the profile changes the button label and the toast each time.
        Wait(3);
        Assert.True(GooglePlayConnection.CheckState());
        Assert.Equal("Signed in", AndroidNotificationManager.Shown.Last());
        Click("XPButton");
        Click("LogInOutButton");
        Assert.Equal("Log In", Text("LogInOutButton"));
        Assert.Equal("Signed out", AndroidNotificationManager.Shown.Last());
        Click("LogInOutButton");
        Wait(3);
        Assert.Equal("Log Out", Text("LogInOutButton"));
        Assert.Equal("Signed in", AndroidNotificationManager.Shown.Last());
    }

    [Fact]
    public void SignInRefusedTwiceIsNoLongerAttemptedAtBoot()
    {
        GooglePlayConnection.UserCancelsNextSignInForTest();
        Wait(3);
        // The refusal count is kept across Restart. The second refusal shows the final notice, and
        // the third boot makes no sign-in attempt.
        Assert.Equal(1, PlayerPrefs.GetInt("ConnectionDenyCount"));
        Restart();
        GooglePlayConnection.UserCancelsNextSignInForTest();
        Wait(3);
        Assert.Equal(2, PlayerPrefs.GetInt("ConnectionDenyCount"));
        Assert.Equal("You will not be prompted to connect anymore!", AndroidNotificationManager.Shown.Last());

        Restart();
        Wait(3);
        Assert.False(GooglePlayConnection.CheckState());
        Click("XPButton");
        // A manual login still works after that and resets the refusal count to 0.
        Click("LogInOutButton");
        Wait(3);
        Assert.True(GooglePlayConnection.CheckState());
        Assert.Equal(0, PlayerPrefs.GetInt("ConnectionDenyCount"));
    }

    [Fact]
    public void CloudSavesListSaveLoadOverwriteAndDelete()
    {
        Click("XPButton");
        Click("CloudSavesButton");
        // Before sign-in, cloud saves show the log-in message. The 3-second wait then lets the
        // sign-in complete.
        Assert.Equal("Log into Google Play and try again", Text("Message"));
        Click("OkButton");
        Wait(3);
        StoreInventory.GiveItem(Coins, 500);
        Click("CloudSavesButton");
        Wait(0.1f);
        Assert.Equal("No saves found", Text("NoSavesText"));

        Click("NewSaveButton");
        Wait(0.1f);
        Assert.Equal("Saved Successfully!", Text("Message"));
        Click("OkButton");
        Assert.Single(Commands.Texts(), t => t == "LoadSaveButton: Load");
        Assert.True(Shows("Amount: 500") && Shows("Description: Coins"));

        StoreInventory.GiveItem(Coins, 100);
        // Loading the save returns the balance to the saved 500, undoing the 100 given after
        // saving. The coin statistics come back as well: 500 collected and 0 spent.
        Click("LoadSaveButton");
        Click("ConfirmButton");
        Assert.Equal("Load Complete!", Text("Message"));
        Assert.Equal(500, StoreInventory.GetItemBalance(Coins));
        Assert.Equal(500, GameStatistics.Instance.GetStatValue("STAT_COINS_COLLECTED"));
        Assert.Equal(0, GameStatistics.Instance.GetStatValue("STAT_COINS_SPENT"));
        Click("OkButton");

        StoreInventory.GiveItem(Coins, 50);
        // Overwriting keeps a single save and stores the current 550 coins.
        Click("OverwriteSaveButton");
        Click("ConfirmButton");
        Wait(0.1f);
        Assert.Single(Commands.Texts(), t => t == "LoadSaveButton: Load");
        Assert.True(Shows("Amount: 550"));

        Click("DeleteSaveButton");
        Click("ConfirmButton");
        Assert.Equal("Deleted Save!", Text("Message"));
        Assert.True(Shows("NoSavesText: No saves found"));
    }

    [Fact]
    public void ASaveConflictKeepsTheNewerSnapshot()
    {
        long tomorrow = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds();
        // Two snapshots written from another device: "Newer" with tomorrow's timestamp and "Older"
        // with timestamp 1.
        GooglePlaySavedGamesManager.WriteFromOtherDeviceForTest("Newer", new byte[1], tomorrow);
        GooglePlaySavedGamesManager.WriteFromOtherDeviceForTest("Older", new byte[1], 1);
        VELTEREL_CloudSaveManager.Instance.OverwriteSave(new GP_SnapshotMeta("Newer", "", 0, 0));
        VELTEREL_CloudSaveManager.Instance.OverwriteSave(new GP_SnapshotMeta("Older", "", 0, 0));

        GooglePlaySavedGamesManager cloud = GooglePlaySavedGamesManager.Instance;
        cloud.LoadAvailableSavedGames();
        Wait(0.1f);
        // Overwriting "Newer" keeps the other device's later timestamp. "Older" takes the local
        // data, whose description starts with the coins ID.
        Assert.Equal(tomorrow, cloud.AvailableGameSaves.Single(m => m.Title == "Newer").LastModifiedTimestamp);
        Assert.StartsWith(Coins, cloud.AvailableGameSaves.Single(m => m.Title == "Older").Description);
    }

    [Fact]
    public void QuestsTabAcceptsAQuestAndItsCompletionGivesTheReward()
    {
        Click("XPButton");
        Click("QuestsTab");
        UIQuestItem row = Commands.Find("quest_destroy_enemies").GetComponent<UIQuestItem>();
        Assert.Equal("Enemy Hunter", row.Title.text);
        Assert.Equal("Accept", row.ButtonText.text);
        // The quest row shows 47 hrs left and a reward of 100.
        Assert.Equal("47 hrs Left", row.TimeStampText.text);
        Assert.Equal("100", row.RewardsContainer.GetComponentInChildren<RewardCard>().AmountText.text);

        // Accepting by clicking the row's button changes it to In Progress with 0 of 10 kills and
        // shows a started message.
        row.QuestButton.OnPointerClick(new PointerEventData());
        Assert.Equal("In Progress", row.ButtonText.text);
        Assert.Equal("0 / 10", row.ProgressText.text);
        Assert.Contains("Quest Started", Text("Message"));

        // Logging 10 kills submits the event, completes the quest and pays 100 coins. The
        // completion popup is gone within 5 seconds.
        GameStatistics.Instance.LogIncreasingStat("STAT_KILLED_ENEMIES", 10);
        Assert.Equal(10, GooglePlayEvents.Instance.SubmittedEvents["YOUR_EVENT_ID_ENEMIES_DESTROYED"]);
        Assert.Equal(100, StoreInventory.GetItemBalance(Coins));
        Assert.Equal("Enemy Hunter", Text("QuestCompleteTitle"));
        Assert.Equal("+100", Text("Message"));
        Wait(5);
        Assert.False(Shows("QuestCompleteTitle: Enemy Hunter"));
    }

    [Fact]
    public void QuestRowsShowTheirStateButtonTimeAndProgress()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // Each case sets the quest's end time in minutes from now. 91 minutes shows "90 mins Left"
        // and 180 shows "2 hrs Left", because a little time passes before the row reads the clock.
        // 4321 minutes (just over 3 × 1440) shows "3 days Left". Expired and failed quests show
        // Ended, and an upcoming quest shows no time.
        var cases = new (GP_QuestState state, long minutesLeft, string button, string time)[]
        {
            (GP_QuestState.STATE_UPCOMING, 5000, "Upcoming", ""),
            (GP_QuestState.STATE_OPEN, 91, "Accept", "90 mins Left"),
            (GP_QuestState.STATE_ACCEPTED, 180, "In Progress", "2 hrs Left"),
            (GP_QuestState.STATE_COMPLETED, 4321, "Completed", "3 days Left"),
            (GP_QuestState.STATE_EXPIRED, -1, "Ended", "Ended"),
            (GP_QuestState.STATE_FAILED, 0, "Failed", "Ended"),
        };
        GameObject item = GeneralPool.Instance.getItemFromPool(Tags.GameTags.UI, "UIQuestItem");
        UIQuestItem row = item.GetComponent<UIQuestItem>();
        foreach (var c in cases)
        {
            row.Initialize(new GP_Quest("q", "Quest", "", "e", "{\"id\":\"coins_gold\",\"value\":5}", c.state, now + c.minutesLeft * 60000, 3));
            Assert.Equal(c.button, row.ButtonText.text);
            Assert.Equal(c.time, row.TimeStampText.text);
            // Progress text appears only for an accepted quest, as 0 out of the final argument 3.
            Assert.Equal(c.state == GP_QuestState.STATE_ACCEPTED ? "0 / 3" : "", row.ProgressText.text);
            GeneralPool.Instance.returnItemToPool(item);
            GeneralPool.Instance.getItemFromPool(Tags.GameTags.UI, "UIQuestItem");
        }
    }

    [Fact]
    public void APushRewardIsGivenWhenTheMainMenuLoadsAndItsQuestsOpen()
    {
        // The reward is given once the main menu has loaded. Its message shows the amount, and
        // OpenQuests opens the quests tab.
        Restart("VirtualReward=coins_gold:500;UniqueRewardID=gift1;OpenQuests=1");
        Assert.Equal(500, StoreInventory.GetItemBalance(Coins));
        Assert.Equal("Free +500", Text("Message"));
        Assert.True(Commands.Find("QuestsTab").GetComponent<Toggle>().isOn);
        Assert.True(Shows("QuestTitle: Enemy Hunter"));
        // OpenStoreTab takes the store tab as its enum's integer value.
        Restart("OpenStoreTab=" + (int)StoreUI.StoreTabs.Scanners);
        Assert.True(Commands.Find("Tab_Scanners").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void ALevelSavesToTheCloudEvery300SecondsWhileSignedIn()
    {
        PlayFirstStage();
        GooglePlaySavedGamesManager cloud = GooglePlaySavedGamesManager.Instance;
        // At 290 seconds no autosave exists yet; by 300 seconds there is exactly one, titled with
        // the autosave prefix.
        Wait(290);
        cloud.LoadAvailableSavedGames();
        Wait(0.1f);
        Assert.Empty(cloud.AvailableGameSaves);
        Wait(10);
        cloud.LoadAvailableSavedGames();
        Wait(0.1f);
        Assert.StartsWith("NORLAVIA_AUTOSAVE_", cloud.AvailableGameSaves.Single().Title);
    }

    [Fact]
    public void APushRewardIsGivenOncePerRewardID()
    {
        // The key order doesn't matter. Three pushes with the same reward ID pay 500 once, and a
        // new ID pays again, reaching 1000.
        Restart("UniqueRewardID=gift1;VirtualReward=coins_gold:500");
        Restart("VirtualReward=coins_gold:500;UniqueRewardID=gift1");
        Restart("UniqueRewardID=gift1;VirtualReward=coins_gold:500");
        Assert.Equal(500, StoreInventory.GetItemBalance(Coins));
        Restart("UniqueRewardID=gift2;VirtualReward=coins_gold:500");
        Assert.Equal(1000, StoreInventory.GetItemBalance(Coins));
    }

    [Fact]
    public void TwitterConnectsOnceAndPostsWithTheAppLink()
    {
        // A fresh process: nobody authenticated yet.
        typeof(VELTEREL_TwitterManager).GetField("IsAuthenticated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // Connecting twice authenticates only once.
        int auths = 0;
        AndroidTwitterManager.Instance.OnAuthCompleteAction += r => auths++;
        VELTEREL_TwitterManager.Instance.Connect();
        VELTEREL_TwitterManager.Instance.Connect();
        Assert.Equal(1, auths);

        // The posted text is the message followed by a newline and the app's store link.
        VELTEREL_TwitterManager.Instance.PostTweet("New record!");
        Assert.Equal("New record!\nhttp://play.google.com/store/apps/details?id=com.example.norlavia", AndroidTwitterManager.Instance.LastPost);
    }
}
