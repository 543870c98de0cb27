/*
 * Drives campaign stages end to end and checks slot placement, spawning, objectives, pickups,
 * meteor strikes, rewards and stage records. Play fills CurrentGame with the game type, system,
 * stage, stage properties and difficulty, then loads the main level scene. Each test then clicks
 * named UI objects and reads texts, active enemies, the progress slider, inventory balances and
 * statistics. The helpers Click, Text, Wait and PlayFirstStage come from GameTest, and every
 * RunUntil is asserted true, so its condition must hold within the given seconds. Weapons must be
 * placed before StartButton, because after the start a slot click no longer takes a weapon back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Soomla.Store;
using Soomla.Store.norlavia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Enters a campaign stage as the play menu does, and waits for the unit select menu.
    /// </summary>
    static void Play(string stageID, DifficultyLevel.name difficulty = DifficultyLevel.name.Normal)
    {
        // Searches the stages of every planet by ID. First throws when no stage matches, so a
        // mistyped ID fails here rather than inside the scene.
        NORLAVIA_PlanetStage stage = PlanetSystemDetails.Instance.Planets.SelectMany(p => p.stages).First(s => s.ID == stageID);
        CurrentGame.currentGameType = GameManager.GameType.Campaign;
        CurrentGame.currentSystemID = PlanetSystemDetails.Instance.GetPlanetarySystemForStageID(stageID).ID;
        CurrentGame.currentStage = stage;
        // The stage must define properties for the requested difficulty, or First throws.
        CurrentGame.currentStageProps = stage.stageProperties.First(p => p.difficulty == difficulty);
        CurrentGame.currentDifficultyChosen = difficulty;
        // Every CurrentGame field is set before this load. The second argument is true here, while
        // the menu reloads in the other tests pass false.
        LevelLoader.Instance.LoadLevel(Constants.GameLevels.Scene_Main_Level, true);
        // 1.2 seconds gives the unit select menu time to appear before a test clicks weapons or
        // slots.
        Wait(1.2f);
    }

    /// <summary>
    /// Entries read as "Name: text", for example "UIText: Enemy Spaceships Approaching!", so the
    /// asserts match whole prefixed strings.
    /// </summary>
    static string[] Texts() { return Commands.Texts(); }

    /// <summary>
    /// Unity's tag search returns only active objects, so enemies that are deactivated after dying
    /// are not counted.
    /// </summary>
    static GameObject[] Enemies() { return GameObject.FindGameObjectsWithTag("Enemy"); }

    /// <summary>
    /// The tests treat maxValue as the stage's spawn total and value as the spawns so far; A1 has a
    /// maxValue of 6.
    /// </summary>
    static Slider Progress() { return Commands.Find("ProgressBar").GetComponent<Slider>(); }

    /// <summary>
    /// Scans every live object, so an inactive object with the same name doesn't count. Returns
    /// false when no object with that name is active.
    /// </summary>
    static bool Active(string name) { return EngineHost.LiveObjects().Any(g => g.activeInHierarchy && g.name == name); }

    [Fact]
    public void CampaignLevelAssignsWeaponsSpawnsAndStrikes()
    {
        // A3 offers 4 slots. Laser and Cannon fill slots 0 and 1, which leaves 2 free. Clicking
        // slot 0 frees it again (3 free), and Tesla then goes into that lowest empty slot.
        Play("A3");
        Assert.Equal("Free Slots: 4", Text("FreeSlots"));
        Click("Laser");
        Click("Cannon");
        Assert.Equal(new[] { "Laser", "Cannon", "Free Slots: 2" }, new[] { Text("0"), Text("1"), Text("FreeSlots") });
        Click("0");
        Assert.Equal("Free Slots: 3", Text("FreeSlots"));
        Click("Tesla");
        Assert.Equal("Tesla", Text("0"));
        Click("StartButton");
        // The unit select menu closes as soon as StartButton is clicked, without waiting.
        Assert.False(Active("UnitSelectMenu"));
        Wait(1);
        Assert.Equal("60", Text("Crystals"));

        // The first spawn sets progress to 1 and shows the approach text. By the time the
        // mothership warning shows, progress stands at 7.
        Assert.True(EngineHost.RunUntil(() => Progress().value == 1, 6));
        Assert.Contains("UIText: Enemy Spaceships Approaching!", Texts());
        Assert.True(EngineHost.RunUntil(() => Texts().Contains("Message: Warning! MotherShip Approaching!"), 20));
        Assert.Equal(7, Progress().value);

        // The target is captured before the strike so its deactivation can still be watched after
        // the enemy list changes.
        GameObject target = Enemies().First();
        Click("MeteorStrikeButton");
        // Opening the strike confirmation pauses the game (time scale 0) until the player confirms
        // or cancels.
        Assert.Equal(0, Time.timeScale);
        Click("ConfirmButton");
        // Confirming uses one strike, so the counter shows 2, and the strike is counted once in
        // the statistics.
        Assert.Equal("2", Text("MeteorStrikes"));
        Assert.Equal(1, GameStatistics.Instance.GetStatValue("STAT_METEOR_STRIKES_CALLED"));
        Assert.True(EngineHost.RunUntil(() => !target.activeSelf, 3));

        // Pause and resume move the time scale between 0 and 1, and the pause menu must be gone
        // after resuming.
        Click("PauseButton");
        Assert.Equal(0, Time.timeScale);
        Click("ResumeButton");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("PauseMenu"));
    }

    [Fact]
    public void LevelWonGivesRewardsAndRecordsTheStage()
    {
        // The log is captured so the test can check that this first win never asks for an
        // interstitial.
        var log = new StringWriter();
        EngineHost.Log = log;
        PlayFirstStage();
        Wait(1.2f);
        Assert.Equal(new[] { "60", "80" }, new[] { Text("Crystals"), Text("Power") });
        // The tutorial places Cannon and Laser itself. The texts are sorted because only which
        // weapons sit in slots 0 and 1 is checked, not their order.
        Assert.Equal(new[] { "Cannon", "Laser" }, new[] { Text("0"), Text("1") }.OrderBy(t => t));
        Assert.False(Active("UnitSelectMenu"));
        Assert.True(EngineHost.RunUntil(() => Active("LevelWonMenu"), 30));
        Wait(2);
        Assert.Contains("StageDetails: Tutorial Basic Training", Texts());
        // The value text carries its own "Difficulty: " prefix, so the label prefix appears twice.
        Assert.Contains("Difficulty: Difficulty: Normal", Texts());
        // The reward cards are read in child order. The first card's +100 matches the coin balance
        // of 100 checked next.
        Assert.Equal(new[] { "+100", "+50", "+1" }, Commands.Find("Rewards").GetComponentsInChildren<RewardCard>().Select(c => c.AmountText.text));
        Assert.Equal(100, StoreInventory.GetItemBalance(StoreAssets.COINS_ITEM_ID));
        // A Normal win earns the silver medal; the Hard win in a later test earns gold.
        Assert.Equal("UIMedalSilver", Commands.Find("Medal").GetComponent<Image>().sprite.name);
        Assert.Equal("T1", GameDataManager.Instance.GetLastCompletedStageID());
        // Completing T1 unlocks the Tutorial planet's second stage (index 1).
        Assert.False(GameDataManager.Instance.GetLockStatusOfStage(PlanetSystemDetails.Instance.GetStagesForPlanet("Tutorial")[1]));
        Assert.Equal(1, GameStatistics.Instance.GetStatValue("STAT_WIN_NUMBER"));
        Assert.Equal(Progress().maxValue, Progress().value);
        Assert.DoesNotContain("Failed to load interstitial", log.ToString());
        Click("ContinueButton");
        Wait(1);
        // After the won menu, Continue leads back into the Tutorial system. Going back twice
        // reaches the main menu, which now offers Continue.
        Assert.Contains("TutorialStatus: Continue", Texts());
        Click("SystemBackButton");
        Wait(1);
        Click("SystemSelectBackButton");
        Wait(1);
        Assert.Contains("ContinueButton: Continue", Texts());
    }

    [Fact]
    public void ObjectivesCompleteAndFailDuringTheLevel()
    {
        Play("A2");
        Click("Laser");
        Click("Cannon");
        Click("StartButton");
        // With two weapons built, the "Build atleast 2 weapons" objective completes at the moment
        // the level starts.
        Assert.Contains(Texts(), t => t.StartsWith("Message: Objective Completed!") && t.Contains("Build atleast 2 weapons"));
        // One strike is given so the level has a strike to use; using it fails the "Do not use
        // Meteor Strike" objective and turns the overall status false.
        StoreInventory.GiveItem(StoreAssets.METEOR_STRIKE_ID, 1);
        Assert.True(EngineHost.RunUntil(() => Enemies().Length > 0, 6));
        Click("MeteorStrikeButton");
        Click("ConfirmButton");
        Assert.Contains(Texts(), t => t.Contains("Objective Failed!") && t.Contains("Do not use Meteor Strike"));
        Assert.False(VELTEREL_ObjectivesManager.Instance.GetObjectivesStatus);
    }

    [Fact]
    public void PickupsFlyToTheirCountersAndCredit()
    {
        Play("A1");
        Click("StartButton");
        // After 5.1 seconds the pickups can be entered. Each one is worth 10, but it flies to its
        // counter before the credit lands.
        Wait(5.1f);
        Commands.Enter("PickUpCrystal");
        Commands.Enter("PickUpPower");
        // Right after entering, CP is still 100. Half a second later both CP and PP are 110, and
        // after another half second the counter texts show it.
        Assert.Equal(100, ResourceManager.Instance.CP);
        Wait(0.5f);
        Assert.Equal(110, ResourceManager.Instance.CP);
        Assert.Equal(110, ResourceManager.Instance.PP);
        Wait(0.5f);
        Assert.Equal(new[] { "110", "110" }, new[] { Text("Crystals"), Text("Power") });
        Assert.Equal(10, GameStatistics.Instance.GetStatValue("STAT_CRYSTALS_COLLECTED"));
        Assert.Equal(10, GameStatistics.Instance.GetStatValue("STAT_POWER_COLLECTED"));
    }

    [Fact]
    public void SlotsFillInOrderAndTakeWeaponsBackOnlyBeforeTheStart()
    {
        Play("A3");
        // Slots 0 and 1 sit on the left and slots 2 and 3 on the right.
        Assert.Equal(new[] { "0", "1" }, Commands.Find("SlotsLeft").transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(new[] { "2", "3" }, Commands.Find("SlotsRight").transform.Cast<Transform>().Select(t => t.name));
        foreach (string weapon in new[] { "Laser", "Cannon", "Missile", "Tesla" })
            Click(weapon);
        Assert.Equal(new[] { "Laser", "Cannon", "Missile", "Tesla" }, new[] { Text("0"), Text("1"), Text("2"), Text("3") });
        // Emptying slots 1 and 2 sends Missile back into slot 1 and Cannon into slot 2, because
        // each new weapon takes the lowest empty slot.
        Click("1");
        Click("2");
        Click("Missile");
        Assert.Equal("Missile", Text("1"));
        Click("Cannon");
        Assert.Equal("Cannon", Text("2"));
        // After slot 3 is freed, clicking Laser again leaves slot 3 empty, so a weapon that is
        // already placed is not placed a second time.
        Click("3");
        Click("Laser");
        Assert.Equal(string.Empty, Text("3"));
        Assert.Equal("Free Slots: 1", Text("FreeSlots"));

        Click("StartButton");
        // Once the level has started, clicking a slot leaves its weapon in place.
        Click("0");
        Assert.Equal("Laser", Text("0"));
        // Three weapons (Laser, Missile, Cannon) are built at the start. After their cost, CP is
        // 40 and PP is 70, and there are three active units.
        Assert.Equal(3, GameStatistics.Instance.GetStatValue("STAT_WEAPON_BUILD_COUNT"));
        Assert.Equal(new[] { 40, 70 }, new[] { ResourceManager.Instance.CP, ResourceManager.Instance.PP });
        Assert.Equal(3, EngineHost.LiveObjects().Count(g => g.activeSelf && g.GetComponent<UpgradableUnit>() != null));
    }

    [Fact]
    public void SpawnTotalsMatchTheStageAndOnlyTheLastDeathWins()
    {
        // The events are static, so subscribing before Play records calls from both stages played
        // in this test, in the order they happen.
        var order = new List<string>();
        SpawnManager.checkObjectivesStatus += () => order.Add("objectives");
        SpawnManager.levelWon += () => order.Add("won");
        Play("A1");
        Click("StartButton");
        Assert.Equal(6, Progress().maxValue);
        // A1 spawns its first enemy alone. Killing it moves progress to 5 of 6 and shows the
        // remaining-enemies text, and after that 4 enemies are alive.
        Assert.True(EngineHost.RunUntil(() => Enemies().Length == 1, 6));
        Enemies()[0].GetComponent<DeathSystem>().Die();
        Assert.True(EngineHost.RunUntil(() => Progress().value == 5, 12));
        Assert.Contains("UIText: Destroy the remaining Enemies!", Texts());
        Wait(1.5f);
        Assert.Equal(4, Enemies().Length);
        foreach (GameObject enemy in Enemies().Skip(1))
            enemy.GetComponent<DeathSystem>().Die();
        Wait(1);
        // Four of the five enemies are dead, and neither event has fired yet, because the level
        // only ends on the last death.
        Assert.Empty(order);
        Enemies()[0].GetComponent<DeathSystem>().Die();
        // The last death checks objectives first and then wins. A1 counts 5 kills in total.
        Assert.Equal(new[] { "objectives", "won" }, order);
        Assert.Equal(5, GameStatistics.Instance.GetStatValue("STAT_KILLED_ENEMIES"));

        Play("A3");
        Click("StartButton");
        Wait(25);
        // After 25 seconds A3 has 8 enemies alive, exactly one of them a mothership, whose lights
        // fade below alpha 0.05 within 2.1 seconds.
        Assert.Equal(8, Enemies().Length);
        tk2dSprite lights = Enemies().Single(e => e.GetComponent<MotherShip>() != null).GetComponent<MotherShip>().Lights;
        Assert.True(EngineHost.RunUntil(() => lights.color.a < 0.05f, 2.1f));
        Assert.Equal(7, Progress().value);
        // The event list is unchanged, so A3 neither won nor checked objectives while its enemies
        // were alive.
        Assert.Equal(new[] { "objectives", "won" }, order);
    }

    [Fact]
    public void ObjectivesLeftOpenAreSettledAtTheEnd()
    {
        Play("A2");
        Click("Laser");
        Click("StartButton");
        Assert.True(EngineHost.RunUntil(() => Active("LevelWonMenu"), 40));
        List<VELTEREL_ObjectiveTarget> targets = VELTEREL_ObjectivesManager.Instance.GetAllObjectiveTargets();
        // At the win no objective target is left open. "Build atleast 2 weapons" fails with only
        // one weapon built, and "Do not use Meteor Strike" completes, so the overall status is
        // false.
        Assert.Empty(targets);
        Assert.Contains(Texts(), t => t.Contains("Objective Failed!") && t.Contains("Build atleast 2 weapons"));
        Assert.Contains(Texts(), t => t.Contains("Objective Completed!") && t.Contains("Do not use Meteor Strike"));
        Assert.False(VELTEREL_ObjectivesManager.Instance.GetObjectivesStatus);

        // On Hard, A2 tolerates one lost weapon. Selling the first module fails nothing; selling
        // the second fails "more than 1 weapons", and both losses are counted.
        Play("A2", DifficultyLevel.name.Hard);
        Click("StartButton");
        Click("CrystalModule");
        Click("SellModule");
        Assert.DoesNotContain(Texts(), t => t.Contains("Objective Failed!"));
        Click("PowerModule");
        Click("SellModule");
        Assert.Contains(Texts(), t => t.Contains("Objective Failed!") && t.Contains("more than 1 weapons"));
        Assert.Equal(2, GameStatistics.Instance.GetStatValue("STAT_LOST_WEAPONS"));
    }

    [Fact]
    public void MeteorStrikeRefusesWithoutStrikesOrEnemiesAndCoolsDown()
    {
        Play("A1");
        // Taking 3 strikes leaves the balance at zero, so confirming shows the store message
        // instead of striking.
        StoreInventory.TakeItem(StoreAssets.METEOR_STRIKE_ID, 3);
        Click("MeteorStrikeButton");
        Click("ConfirmButton");
        Assert.Contains("Message: No Meteor Strikes left! Get more in the store.", Texts());
        Click("OkButton");
        StoreInventory.GiveItem(StoreAssets.METEOR_STRIKE_ID, 2);
        Click("MeteorStrikeButton");
        Click("ConfirmButton");
        // With strikes in stock but before the start, no enemy exists, so the strike is refused.
        Assert.Contains("Message: No enemy to strike!", Texts());
        Click("StartButton");
        Assert.True(EngineHost.RunUntil(() => Enemies().Length > 0, 6));
        Click("MeteorStrikeButton");
        // Cancelling keeps the balance at 2. Confirming uses one strike and disables the button,
        // so a further click opens no confirmation.
        Click("CancelButton");
        Assert.Equal(2, StoreInventory.GetItemBalance(StoreAssets.METEOR_STRIKE_ID));
        Click("MeteorStrikeButton");
        Click("ConfirmButton");
        Assert.Equal(1, StoreInventory.GetItemBalance(StoreAssets.METEOR_STRIKE_ID));
        Assert.False(Commands.Find("MeteorStrikeButton").GetComponent<Button>().interactable);
        Click("MeteorStrikeButton");
        Assert.False(Active("PopUpConfirm"));
        // The cooldown has ended within 10 seconds, and the button works again.
        Wait(10);
        Assert.True(Commands.Find("MeteorStrikeButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void TutorialStagesPlaceWeaponsOrHintTheMeteorStrikeAfterTheLastSpawn()
    {
        Play("T1");
        // T1 hides the strike button and places Laser for the player.
        Assert.False(Active("MeteorStrikeButton"));
        Assert.True(Active("Laser"));

        Play("T2");
        Click("StartButton");
        Assert.False(Active("MeteorStrikeButton"));
        // In T2 the strike button appears only after the last spawn (progress 8). The tutorial
        // hand is moved under the button, and the stage starts with 3 strikes.
        Assert.True(EngineHost.RunUntil(() => Active("MeteorStrikeButton"), 15));
        Assert.Equal(8, Progress().value);
        Assert.True(Commands.Find("TutorialHandClick").transform.parent == Commands.Find("MeteorStrikeButton").transform);
        Assert.Equal("3", Text("MeteorStrikes"));
        Click("MeteorStrikeButton");
        Click("ConfirmButton");
        GameObject meteor = Commands.Find("Meteor");
        Assert.True(EngineHost.RunUntil(() => !meteor.activeSelf, 3));
        // The meteor deactivates within 3 seconds, yet the level is not won by that moment.
        Assert.False(Active("LevelWonMenu"));
    }

    [Fact]
    public void ResourcesClampAtZeroAndEnemiesDropCoinsAndGoods()
    {
        Play("A1");
        ResourceManager.Instance.DecreaseCrystals(500);
        ResourceManager.Instance.DecreasePower(101);
        // Decreasing by more than the stock clamps both resources at 0 rather than going negative.
        Assert.Equal(new[] { 0, 0 }, new[] { ResourceManager.Instance.CP, ResourceManager.Instance.PP });
        Click("StartButton");
        Assert.True(EngineHost.RunUntil(() => Enemies().Length > 0, 6));
        Enemies().First().GetComponent<DeathSystem>().Die();
        GameObject coin = Commands.Find("PickUpCoin");
        Commands.Enter("PickUpCoin");
        Wait(0.6f);
        // One coin pickup credits 5 coins and 5 collected coins once its flight ends, and the
        // pickup object is deactivated.
        Assert.Equal(5, StoreInventory.GetItemBalance(StoreAssets.COINS_ITEM_ID));
        Assert.Equal(5, GameStatistics.Instance.GetStatValue("STAT_COINS_COLLECTED"));
        Assert.False(coin.activeSelf);
        // A mothership taken straight from the pool and killed drops a virtual good, which credits
        // one double damage item.
        GeneralPool.Instance.getItemFromPool(Tags.GameTags.Enemy, "MotherShip").GetComponent<DeathSystem>().Die();
        Commands.Enter("PickUpVirtualGood");
        Wait(0.6f);
        Assert.Equal(1, StoreInventory.GetItemBalance(StoreAssets.DOUBLE_DAMAGE_ID));
    }

    [Fact]
    public void SecondWinAsksForAnInterstitialAndHardWinsCount()
    {
        var log = new StringWriter();
        EngineHost.Log = log;
        // Setting the win count to 1 beforehand makes this run's win the second one.
        GameStatistics.Instance.LogIncreasingStat("STAT_WIN_NUMBER", 1);
        Play("A1", DifficultyLevel.name.Hard);
        Click("Laser");
        Click("Cannon");
        Click("Missile");
        Click("StartButton");
        // Only log text written after this point is searched, so only this win's interstitial
        // request is checked.
        string before = log.ToString();
        Assert.True(EngineHost.RunUntil(() => Active("LevelWonMenu"), 60));
        Wait(2);
        Assert.Contains("Failed to load interstitial", log.ToString().Substring(before.Length));
        // A Hard win gives the gold medal, raises the hard win count and records A1 as complete on
        // Hard.
        Assert.Equal("UIMedalGold", Commands.Find("Medal").GetComponent<Image>().sprite.name);
        Assert.Equal(1, GameStatistics.Instance.GetStatValue("STAT_HARD_WIN_COUNT"));
        Assert.True(GameDataManager.Instance.GetStageCompletionStatus("A1", DifficultyLevel.name.Hard));
    }

    [Fact]
    public void WeaponPowerUpsUnlockWhenBoughtAndOpenTheStoreOnlyOffTutorialStages()
    {
        Play("A1");
        Click("Laser");
        Click("StartButton");
        UpgradeMenuItem doubleDamage = Commands.Find(StoreAssets.DOUBLE_DAMAGE_ID).GetComponent<UpgradeMenuItem>();
        // The power-up row follows the balance live: with 0 it shows the disabled indicator, and
        // giving 2 removes the indicator and shows the count.
        Assert.Equal("0", doubleDamage.ItemCount.text);
        Assert.True(doubleDamage.disabledIndicator.enabled);
        StoreInventory.GiveItem(StoreAssets.DOUBLE_DAMAGE_ID, 2);
        Assert.Equal("2", doubleDamage.ItemCount.text);
        Assert.False(doubleDamage.disabledIndicator.enabled);
        // Each use consumes one item and is counted in STAT_DD_USED.
        Click("Use_" + StoreAssets.DOUBLE_DAMAGE_ID);
        Assert.Equal("1", doubleDamage.ItemCount.text);
        Assert.Equal(1, GameStatistics.Instance.GetStatValue("STAT_DD_USED"));

        // Outside the tutorial, the store button opens the power-ups tab and pauses the game;
        // closing the store resumes it.
        Click("PowerUpsStoreButton");
        Assert.True(Commands.Find("Tab_PowerUps").GetComponent<Toggle>().isOn);
        Assert.Equal(0, Time.timeScale);
        Click("CloseStoreButton");
        Assert.Equal(1, Time.timeScale);

        Play("T2");
        Click("Laser");
        Click("StartButton");
        Click("PowerUpsStoreButton");
        // On the tutorial stage T2, the same button does not bring up the power-ups tab.
        Assert.False(Active("Tab_PowerUps"));
    }
}
