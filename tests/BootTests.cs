/*
 * Checks what GameTest's setup alone leaves, since the test takes no step first: main menu active,
 * store, progression and level loader ready, four planetary systems, no wins, no completed stage,
 * level 0 shown and a Play button.
 */
using Soomla.Store.norlavia;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootInitialisesEveryManagerAndLoadsTheMainMenu()
    {
        Assert.Equal("Scene_Main_Menu", EngineHost.ActiveScene);
        Assert.True(Store.Instance.storeInitialized);
        Assert.True(StoreInfoLocal.Instance.initialized);
        Assert.True(ProgressionManager.Instance.initialized);
        Assert.True(LevelLoader.Instance.isLoadComplete);
        Assert.Equal(4, PlanetSystemDetails.Instance.GetAllPlanetarySystems().Count);
        Assert.Equal(0, GameStatistics.Instance.GetStatValue("STAT_WIN_NUMBER"));
        Assert.Equal("none", GameDataManager.Instance.GetLastCompletedStageID());
        Assert.Equal("0", Text("LevelText"));
        Assert.Contains("PlayButton: Play", Commands.Texts());
    }
}
