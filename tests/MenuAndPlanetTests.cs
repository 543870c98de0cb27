/*
 * Tests the menus that come before a level: main menu, system select, a planetary system with its
 * planet panels, and the stage play menu. Progress is set up through CompleteStage, which puts a
 * stage and difficulty into CurrentGame and then marks that level complete. Scenes are reached by
 * clicks or by LevelLoader and checked through EngineHost.ActiveScene. Statuses reads the three
 * planets of the Helios system in a fixed order, and OpenHelios and ViewPlanet wait for
 * transitions before the next click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using Soomla.Store.norlavia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuAndPlanetTests : GameTest
{
    static NORLAVIA_PlanetStage Stage(string id)
    {
        // First throws on an unknown ID, so a mistyped stage fails at once.
        return PlanetSystemDetails.Instance.Planets.SelectMany(p => p.stages).First(s => s.ID == id);
    }

    static void CompleteStage(string id, DifficultyLevel.name difficulty = DifficultyLevel.name.Normal)
    {
        CurrentGame.currentStage = Stage(id);
        CurrentGame.currentDifficultyChosen = difficulty;
        // Completion is recorded for whatever stage and difficulty CurrentGame holds, which is why
        // both are set first.
        GameDataManager.Instance.SetCurrentLevelComplete();
    }

    /// <summary>
    /// With a completed stage, Play opens system select; Helios is the next system after Tutorial.
    /// </summary>
    static void OpenHelios()
    {
        Click("PlayButton");
        Click("NextSystemButton");
        Click("SelectSystemButton");
        // The short wait lets the planetary system scene finish loading.
        Wait(0.1f);
    }

    static void ViewPlanet(string name)
    {
        Click(name);
        // 1.5 seconds lets the planet view finish opening before its buttons are clicked.
        Wait(1.5f);
    }

    static string[] Statuses()
    {
        // The fixed order Athena, Shiva, Titan matches the expected arrays.
        return new[] { "Athena", "Shiva", "Titan" }.Select(p => Text(p + "Status")).ToArray();
    }

    static string[] Rewards()
    {
        // "Amount: " is 8 characters long, so Substring(8) leaves the value, for example "+100".
        // The values are sorted because the order of the cards is not checked.
        return Commands.Texts().Where(t => t.StartsWith("Amount: ")).Select(t => t.Substring(8)).OrderBy(t => t).ToArray();
    }

    [Fact]
    public void MainMenuFirstPlayShowsTheInfoPanelWhoseCloseLoadsTheTutorialSystem()
    {
        // A fresh profile has no Continue button.
        Assert.DoesNotContain("ContinueButton: Continue", Commands.Texts());
        Click("SettingsButton");
        Assert.Equal("Settings", Text("PanelText"));
        Click("CloseButton");
        Assert.DoesNotContain("PanelText: Settings", Commands.Texts());

        Click("PlayButton");
        // The first Play shows the welcome panel and stays in the main menu; the system scene
        // loads only when the panel is closed.
        Assert.StartsWith("Welcome", Text("PanelText"));
        Wait(1);
        Assert.Equal("Scene_Main_Menu", EngineHost.ActiveScene);
        Click("CloseButton");
        Assert.Equal("Scene_Planetary_System", EngineHost.ActiveScene);
        Wait(0.1f);
        Assert.Equal("1. Tutorial", Text("HeadingText"));

        Planet tutorial = Commands.Find("Tutorial").GetComponent<Planet>();
        LineRenderer ring = tutorial.PlanetOrbit.GetComponent<LineRenderer>();
        // At least one point of the orbit ring, in world space, must lie within 0.01 of the
        // planet, so the ring passes through it.
        Assert.Contains(Enumerable.Range(0, ring.positionCount), i => Vector3.Distance(ring.transform.TransformPoint(ring.GetPosition(i)), tutorial.transform.position) < 0.01f);

        Click("SystemBackButton");
        Click("SystemSelectBackButton");
        Wait(0.1f);
        Click("SurvivalButton");
        Assert.Equal("Scene_SurvivalMode_Select", EngineHost.ActiveScene);
        Click("BackButton");
        Wait(0.1f);
        Click("ExitButton");
        // Exit only records a quit request, which the test reads.
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void PlaySkipsASeenInfoPanelAndContinueOpensTheSystemOfTheLastCompletedStage()
    {
        // Once FirstGameInfo is marked as seen, Play goes straight to the Tutorial system.
        GameDataManager.Instance.SetTutorialShown(UITutorialSystem.TutorialType.FirstGameInfo.ToString());
        Click("PlayButton");
        Assert.Equal("Scene_Planetary_System", EngineHost.ActiveScene);
        Assert.Equal("Tutorial", CurrentGame.currentSystemID);

        // After A1 is completed, Continue opens system select on Helios, the system of the last
        // completed stage.
        CompleteStage("A1");
        LevelLoader.Instance.LoadLevel(Constants.GameLevels.Scene_Main_Menu, false);
        Wait(0.1f);
        Click("ContinueButton");
        Wait(0.1f);
        Assert.Equal("Scene_Planetary_System_Select", EngineHost.ActiveScene);
        Assert.Equal("Helios", Text("SystemName"));
    }

    [Fact]
    public void ASystemsPlanetPanelUnlocksCapturesScansAndOpensAStage()
    {
        CompleteStage("T2");
        Click("PlayButton");
        Assert.Equal("Tutorial", Text("SystemName"));
        Click("NextSystemButton");
        Assert.Equal("3 planets", Text("SystemInfo"));
        Click("SelectSystemButton");
        Wait(0.1f);
        // Athena can be captured, while Shiva and Titan still need unlocking.
        Assert.Equal(new[] { "Capture", "Unlock", "Unlock" }, Statuses());

        ViewPlanet("Shiva");
        Assert.Equal("Shiva", Text("PlanetNameText"));
        // Unlocking without coins shows the not-enough-coins message. With exactly 500 coins,
        // unlocking spends all of them and turns Shiva to Capture.
        Click("UnlockButton");
        Assert.Contains("Message: " + VELTEREL_Strings.Not_Enough_Coins, Commands.Texts());
        Click("OkButton");
        StoreInventory.GiveItem(StoreAssets.COINS_ITEM_ID, 500);
        Click("UnlockButton");
        Assert.Equal(0, StoreInventory.GetItemBalance(StoreAssets.COINS_ITEM_ID));
        Assert.Equal("Capture", Text("ShivaStatus"));
        Click("PlanetBackButton");
        Wait(1.5f);

        ViewPlanet("Athena");
        Click("OpenCaptureButton");
        Click("CaptureButton");
        // Capturing Athena changes its status to Continue.
        Assert.Equal("Continue", Text("AthenaStatus"));
        Planet athena = Commands.Find("Athena").GetComponent<Planet>();
        // The scan button toggles the planet's scanners on and off.
        Click("ScanButton");
        Assert.True(athena.ScannersParent.activeSelf);
        Click("ScanButton");
        Assert.False(athena.ScannersParent.activeSelf);
        Click("A1");
        Assert.Equal("First Contact", Text("PlayMenuStage"));
    }

    [Fact]
    public void PlayMenuShowsBandsAndRewardsByDifficultyAndPlaysWhenPlayable()
    {
        CompleteStage("T2");
        GameDataManager.Instance.SetPlanetCaptureStatus(true, "Athena");
        OpenHelios();
        ViewPlanet("Athena");
        Click("A1");
        // On Normal, A1 shows Medium bands with 45 crystals and 50 power, and three rewards.
        Assert.Equal("Medium(45)", Text("Crystals"));
        Assert.Equal("Medium(50)", Text("Power"));
        Assert.Equal(new[] { "+1", "+100", "+50" }, Rewards());
        Assert.True(Commands.Find("PlayStageButton").GetComponent<Button>().interactable);

        // Hard shows a Low band with 35 crystals and five rewards, and play is disabled until A1
        // is complete on Normal.
        Click("HardToggle");
        Assert.Equal("Low(35)", Text("Crystals"));
        Assert.Equal(new[] { "+1", "+1", "+1", "+100", "+200" }, Rewards());
        Assert.False(Commands.Find("PlayStageButton").GetComponent<Button>().interactable);

        // The upgrade button opens the store on the weapons tab.
        Click("UpgradeButton");
        Assert.True(Commands.Find("Tab_Weapons").GetComponent<Toggle>().isOn);
        Click("CloseStoreButton");
        Click("NormalToggle");
        // Playing from the menu loads the level with A1 and its Normal properties.
        Click("PlayStageButton");
        Assert.Equal("Scene_Main_Level", EngineHost.ActiveScene);
        Assert.Equal("A1", CurrentGame.currentStage.ID);
        Assert.Equal(DifficultyLevel.name.Normal, CurrentGame.currentStageProps.difficulty);
    }

    [Fact]
    public void StagesUnlockOnTheNormalCompletionOfTheirUnlockStage()
    {
        // T1 is open from the start and A2 is locked. A Hard completion of A1 leaves A2 locked;
        // only the Normal completion opens it.
        Assert.False(GameDataManager.Instance.GetLockStatusOfStage(Stage("T1")));
        Assert.True(GameDataManager.Instance.GetLockStatusOfStage(Stage("A2")));
        CompleteStage("A1", DifficultyLevel.name.Hard);
        Assert.True(GameDataManager.Instance.GetLockStatusOfStage(Stage("A2")));
        CompleteStage("A1");
        Assert.False(GameDataManager.Instance.GetLockStatusOfStage(Stage("A2")));
    }

    [Fact]
    public void HardNeedsNormalCompleteExtremeNeedsHardAndSingleStagesOfferNormalOnly()
    {
        // The play menu is taken from the pool and initialized directly, without going through a
        // planet view.
        PlanetPlayMenu menu = GeneralPool.Instance.getItemFromPool(Tags.GameTags.UI, "PlanetPlayMenu").GetComponent<PlanetPlayMenu>();
        menu.Initialize(Stage("A1"));
        CompleteStage("A1", DifficultyLevel.name.Hard);
        // Even with Hard complete, Hard stays blocked with "Complete Normal first!". Extreme is
        // open because Hard is complete. After the Normal completion, Hard opens as well.
        Click("HardToggle");
        Assert.False(menu.PlayButton.interactable);
        Assert.Equal("Complete Normal first!", menu.MessageText.text);
        Click("ExtremeToggle");
        Assert.True(menu.PlayButton.interactable);
        Assert.Equal(string.Empty, menu.MessageText.text);
        CompleteStage("A1");
        Click("HardToggle");
        Assert.True(menu.PlayButton.interactable);

        menu.Initialize(Stage("TI1"));
        // A single stage such as TI1 shows only the first difficulty toggle and resets the chosen
        // difficulty to Normal.
        Assert.Equal(new[] { true, false, false }, menu.ChooseDifficultyGO.GetComponent<DifficultyChooser>().difficultyToggles.Select(t => t.gameObject.activeSelf));
        Assert.Equal(DifficultyLevel.name.Normal, CurrentGame.currentDifficultyChosen);
    }

    [Fact]
    public void PlanetStatusIsUnlockThenCaptureThenContinueThenNewThenNone()
    {
        CompleteStage("T2");
        OpenHelios();
        Assert.Equal(new[] { "Capture", "Unlock", "Unlock" }, Statuses());
        // At this point Athena's lock status reads true while its label shows Capture.
        Assert.True(Commands.Find("Athena").GetComponent<Planet>().GetPlanetLockStatus());
        GameDataManager.Instance.SetPlanetCaptureStatus(true, "Athena");
        GameDataManager.Instance.SetPlanetCaptureStatus(true, "Shiva");
        string[][] expected =
        {
            new[] { "Continue", "Unlock", "Unlock" },
            new[] { "New", "Unlock", "Unlock" },
            new[] { string.Empty, "Unlock", "Unlock" }
        };
        // Each round adds its completions to the earlier ones. With none, Athena shows Continue;
        // after T1, New; after A1 to A3, no label.
        string[][] lastCompleted = { new string[0], new[] { "T1" }, new[] { "A1", "A2", "A3" } };
        for (int i = 0; i < expected.Length; i++)
        {
            foreach (string stage in lastCompleted[i])
                CompleteStage(stage);
            // The scene is reloaded each round so the statuses are read again from saved progress.
            LevelLoader.Instance.LoadLevel(Constants.GameLevels.Scene_Planetary_System, false);
            Wait(0.1f);
            Assert.Equal(expected[i], Statuses());
        }

        // The heading keeps its start scale, times how far the camera has moved off it.
        Planet shiva = Commands.Find("Shiva").GetComponent<Planet>();
        // Starting scales 1 and 2 go through the same Initialize call, so the second result must
        // come out as twice the first.
        float[] scales = new[] { 1f, 2f }.Select(start =>
        {
            shiva.UIHeadingCanvas.transform.localScale = Vector3.one * start;
            shiva.Initialize(new Dictionary<string, object> { { "planetClass", shiva.planetClass } });
            // One frame lets the planet apply its heading scale before it is read.
            EngineHost.Frame();
            return shiva.UIHeadingCanvas.transform.localScale.y;
        }).ToArray();
        Assert.Equal(2 * scales[0], scales[1], 3);
    }

    [Fact]
    public void SystemsLockBelowTheirXPLevelAndWhenPremiumWithoutThePack()
    {
        CompleteStage("T2");
        Click("PlayButton");
        Click("PreviousSystemButton");
        // Going back from Tutorial reaches Nyx, which is locked behind the premium pack. The
        // system before it needs level 3, and selecting it keeps the player in system select.
        Assert.Equal("Nyx", Text("SystemName"));
        Assert.Equal("Locked: premium pack", Text("SystemInfo"));
        Click("PreviousSystemButton");
        Assert.Equal("Locked: reach level 3", Text("SystemInfo"));
        Click("SelectSystemButton");
        Assert.Equal("Scene_Planetary_System_Select", EngineHost.ActiveScene);

        // Granting exactly the cumulative XP for level 3, plus the premium pack, unlocks both
        // systems.
        StoreInventory.GiveItem(StoreAssets.XP_ID, XPLevelHelper.GetCumulativeXPForLevel(3));
        StoreInventory.GiveItem(StoreAssets.GO_PREMIUM_ID, 1);
        // Moving forward and back again refreshes the shown info, so the level-3 system now
        // reports 2 planets.
        Click("NextSystemButton");
        Click("PreviousSystemButton");
        Assert.Equal("2 planets", Text("SystemInfo"));
        Click("NextSystemButton");
        Click("SelectSystemButton");
        Assert.Equal("Scene_Planetary_System", EngineHost.ActiveScene);
        Assert.Equal("Nyx", CurrentGame.currentSystemID);
    }
}
