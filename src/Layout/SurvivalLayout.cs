/*
 * Registers the survival select scene and two survival prefabs, and builds each one in code. The
 * select scene puts SurvivalModeSelect and its planets loader on the canvas. It then makes one
 * difficulty toggle and one lock label for each difficulty. The end menu starts its score fields
 * with placeholder text and reuses the profile's XP bar.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The survival select scene and the survival prefabs: a planet entry and the session's end menu.
/// </summary>
public static class SurvivalLayout
{
    public static void Register()
    {
        EngineHost.RegisterScene(Constants.GameLevels.Scene_SurvivalMode_Select.ToString(), BuildSelect);
        Layout.Prefab("UI/SM_Planet", SMPlanet);
        Layout.Prefab("UI/SM_LevelEndMenu", LevelEndMenu);
    }

    static void BuildSelect()
    {
        GameObject canvas = Layout.Child<Canvas>(null, "SurvivalSelectCanvas").gameObject;
        SurvivalModeSelect select = canvas.AddComponent<SurvivalModeSelect>();
        select.planetsLoader = canvas.AddComponent<SM_PlanetsLoader>();
        select.planetsLoader.PlanetsContainer = Layout.Child(canvas, "Planets");
        ToggleGroup difficulties = Layout.Child<ToggleGroup>(canvas, "Difficulties");
        // Toggle order follows the enum, and difficultyToggles and difficultyLocks grow together,
        // so index i in both lists belongs to the same difficulty.
        foreach (DifficultyLevel.name difficulty in System.Enum.GetValues(typeof(DifficultyLevel.name)))
        {
            Toggle toggle = Layout.Toggle(difficulties.gameObject, difficulty.ToString(), difficulty.ToString(), difficulties);
            // The level is read while the scene is built, so SurvivalModeManager.Instance must
            // already exist; for an xpLevelReq of 5 the lock reads "Locked until level 5".
            int level = SurvivalModeManager.Instance.GetParamsForDifficulty(difficulty).xpLevelReq;
            select.difficultyToggles.Add(toggle);
            // Each lock label is a child of its own toggle.
            select.difficultyLocks.Add(Layout.Label(toggle.gameObject, difficulty + "Lock", "Locked until level " + level).gameObject);
        }
        // The first difficulty starts selected, so the enum needs at least one value or this index
        // throws.
        select.difficultyToggles[0].isOn = true;
        Layout.Button(canvas, "PlayButton", "Play", select.Play);
        Layout.Button(canvas, "ClearButton", "Clear", select.ClearSelection);
        Layout.Button(canvas, "BackButton", "Back", select.BackToMainMenu);
    }

    static GameObject SMPlanet()
    {
        SM_Planet planet = Layout.Child<SM_Planet>(null, "SM_Planet");
        // The Button sits on the entry's root, so a click anywhere on the entry calls
        // SelectPlanet.
        planet.gameObject.AddComponent<Button>().onClick.AddListener(planet.SelectPlanet);
        planet.PlanetName = Layout.Label(planet.gameObject, "PlanetName", string.Empty);
        planet.Icon = Layout.Child<Image>(planet.gameObject, "Icon");
        planet.SelectIndicator = Layout.Child<Image>(planet.gameObject, "SelectIndicator");
        planet.LockObj = Layout.Label(planet.gameObject, "Lock", "Locked").gameObject;
        return planet.gameObject;
    }

    static GameObject LevelEndMenu()
    {
        SM_LevelEndMenu menu = Layout.Child<SM_LevelEndMenu>(null, "SM_LevelEndMenu");
        GameObject panel = menu.gameObject;
        menu.cg = panel.AddComponent<CanvasGroup>();
        panel.AddComponent<UIAnimator>();
        menu.BG = panel.AddComponent<RawImage>();
        Layout.Label(panel, "SessionOverTitle", "Session Over");
        menu.DifficultyText = Layout.Label(panel, "Difficulty", string.Empty);
        // The score, XP, enemy and time labels start as "-".
        menu.TotalScoreText = Layout.Label(panel, "TotalScore", "-");
        menu.BestScoreText = Layout.Label(panel, "BestScore", "-");
        menu.XPEarnedText = Layout.Label(panel, "XPEarned", "-");
        menu.EnemiesDestroyedText = Layout.Label(panel, "EnemiesDestroyed", "-");
        menu.TimeSurvivedText = Layout.Label(panel, "TimeSurvived", "-");
        menu.NewBestObject = Layout.Label(panel, "NewBest", "New Best!").gameObject;
        menu.NewBestObject.SetActive(false);
        menu.RewardsContainerObject = Layout.Child(panel, "Rewards");
        ProfileLayout.XPBar(panel);
        Layout.Button(panel, "LeaderboardButton", "Leaderboard", menu.LoadAppropriateLeaderboard);
        // Continue loads the survival select scene through the LevelLoader instance found when the
        // button is clicked.
        Layout.Button(panel, "SurvivalContinueButton", "Continue",
            () => Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_SurvivalMode_Select, true));
        return panel;
    }
}
