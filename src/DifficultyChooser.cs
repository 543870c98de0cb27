/*
 * Drives a row of difficulty toggles for one stage and reports each choice through
 * difficultyChanged, with the stage properties, whether the choice can be played and a message.
 * Initialize must run first, because until then the toggle listeners do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a stage's difficulties (Normal only for a single-difficulty stage). Picking one tells whether
/// it can be played: Hard once Normal is complete, Extreme once Hard is.
/// </summary>
public class DifficultyChooser : MonoBehaviour
{
    public static event Action<NORLAVIA_PlanetStageProperties, DifficultyLevel.name, bool, string> difficultyChanged;

    public List<Toggle> difficultyToggles = new List<Toggle>();

    private NORLAVIA_PlanetStage stage;

    void Awake()
    {
        // Toggle i stands for difficulty i, so the toggle list must follow the order of
        // DifficultyLevel.name. The difficulty variable is declared inside the loop so that each
        // listener keeps its own value.
        for (int i = 0; i < difficultyToggles.Count; i++)
        {
            DifficultyLevel.name difficulty = (DifficultyLevel.name)i;
            difficultyToggles[i].onValueChanged.AddListener((bool on) =>
            {
                if (on && stage != null)
                    ChooseDifficulty(difficulty);
            });
        }
    }

    public void Initialize(NORLAVIA_PlanetStage planetStage)
    {
        // With stage null, switching the toggles off below reaches no ChooseDifficulty call.
        stage = null;
        for (int i = 0; i < difficultyToggles.Count; i++)
        {
            difficultyToggles[i].gameObject.SetActive(i == 0 || !planetStage.isSingleDifficulty);
            difficultyToggles[i].isOn = false;
        }
        stage = planetStage;
        difficultyToggles[0].isOn = true;
        // Normal is also announced directly, so listeners always get the starting choice.
        ChooseDifficulty(DifficultyLevel.name.Normal);
    }

    public void ChooseDifficulty(DifficultyLevel.name difficulty)
    {
        // props is null when the stage has no properties for this difficulty, and the event is
        // still raised with that null.
        NORLAVIA_PlanetStageProperties props = stage.stageProperties.Find(p => p.difficulty == difficulty);
        bool playable = true;
        string message = string.Empty;
        if (difficulty != DifficultyLevel.name.Normal)
        {
            // Enum arithmetic gives the level below: Extreme - 1 is Hard. Picking Extreme while
            // Hard is incomplete gives playable false and the message "Complete Hard first!".
            DifficultyLevel.name previous = difficulty - 1;
            playable = Singleton<GameDataManager>.Instance.GetStageCompletionStatus(stage.ID, previous);
            if (!playable)
            {
                message = "Complete " + DifficultyLevel.TagValues[(int)previous] + " first!";
            }
        }
        if (difficultyChanged != null)
            difficultyChanged(props, difficulty, playable, message);
    }
}
