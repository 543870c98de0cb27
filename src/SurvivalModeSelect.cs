/*
 * Takes a survival planet from SM_Planet's selection event and a difficulty from toggles whose
 * list index is cast to DifficultyLevel.name. It then writes the game type, difficulty and planet
 * into CurrentGame and loads the main level. Play checks both choices again before loading, so a
 * locked difficulty toggle can be turned on but not played.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The survival select screen: one planet (unlocked in the campaign) and a difficulty (unlocked by XP
/// level), then Play.
/// </summary>
public class SurvivalModeSelect : MonoBehaviour
{
    public static event Action SMReset;

    public SM_PlanetsLoader planetsLoader;
    public List<Toggle> difficultyToggles = new List<Toggle>();
    public List<GameObject> difficultyLocks = new List<GameObject>();

    private MyUniverse.Planets selectedPlanet = MyUniverse.Planets.None;
    private DifficultyLevel.name selectedDifficulty = DifficultyLevel.name.Normal;

    void OnEnable()
    {
        SM_Planet.planetSelected += HandleplanetSelected;
    }

    void OnDisable()
    {
        SM_Planet.planetSelected -= HandleplanetSelected;
    }

    void Start()
    {
        planetsLoader.LoadPlanets();
        for (int i = 0; i < difficultyToggles.Count; i++)
        {
            // Each loop pass declares its own difficulty, so every listener captures the value for
            // its own toggle rather than the loop counter. Toggles, locks and enum values must
            // line up by index, and difficultyLocks needs at least as many entries as
            // difficultyToggles.
            DifficultyLevel.name difficulty = (DifficultyLevel.name)i;
            difficultyLocks[i].SetActive(IsLocked(difficulty));
            difficultyToggles[i].onValueChanged.AddListener((bool on) =>
            {
                // Turning a toggle off leaves the selection unchanged; only a toggle being turned
                // on sets it.
                if (on)
                    selectedDifficulty = difficulty;
            });
        }
    }

    private bool IsLocked(DifficultyLevel.name difficulty)
    {
        int required = Singleton<SurvivalModeManager>.Instance.GetParamsForDifficulty(difficulty).xpLevelReq;
        return Singleton<ProgressionManager>.Instance.CurrLevel < required;
    }

    private void HandleplanetSelected(MyUniverse.Planets planet)
    {
        selectedPlanet = planet;
    }

    public void ClearSelection()
    {
        // Only the planet is cleared and the difficulty stays. SMReset is raised for any listener
        // to reset itself.
        selectedPlanet = MyUniverse.Planets.None;
        if (SMReset != null)
            SMReset();
    }

    public void Play()
    {
        if (selectedPlanet == MyUniverse.Planets.None)
        {
            Singleton<UISystem>.Instance.OpenPopUpInfo("Choose a planet first!");
            return;
        }
        if (IsLocked(selectedDifficulty))
        {
            int required = Singleton<SurvivalModeManager>.Instance.GetParamsForDifficulty(selectedDifficulty).xpLevelReq;
            Singleton<UISystem>.Instance.OpenPopUpInfo("Reach level " + required + " to play " + DifficultyLevel.TagValues[(int)selectedDifficulty] + "!");
            return;
        }
        CurrentGame.currentGameType = GameManager.GameType.Survival;
        CurrentGame.currentDifficultyChosen = selectedDifficulty;
        CurrentGame.currentPlanet = selectedPlanet;
        Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Main_Level, true);
    }

    public void BackToMainMenu()
    {
        Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Main_Menu, true);
    }
}
