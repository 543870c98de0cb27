/*
 * Shared names for the game: the tag for objects kept across loads, the scene names and the player
 * stat IDs, each used through its ToString text.
 */
using System;
using UnityEngine;

[Serializable]
public class Constants
{
    /// <summary>
    /// Tag of the objects PersistentObject keeps across loads; the first one found is held below.
    /// </summary>
    public string PersistentObjects = "PersistentObjects";
    public GameObject persistentObjects;

    /// <summary>
    /// Each name's text is used as a scene name: GameManager compares loaded level names to it, and
    /// LevelLayout registers the main level under it.
    /// </summary>
    public enum GameLevels
    {
        Scene_Main_Menu,
        Scene_Planetary_System_Select,
        Scene_Planetary_System,
        Scene_SurvivalMode_Select,
        Scene_Main_Level
    }

    /// <summary>
    /// The text of each name is a stat's ID in the save, so a renamed member gets a fresh zero
    /// entry from GameDataManager.AddMissingStats while the old entry stays.
    /// </summary>
    public enum PlayerStats
    {
        STAT_KILLED_ENEMIES,
        STAT_WIN_NUMBER,
        STAT_HARD_WIN_COUNT,
        STAT_INSANE_WIN_COUNT,
        STAT_LOST_NUMBER,
        STAT_HARD_LOST_COUNT,
        STAT_INSANE_LOST_COUNT,
        STAT_TOTAL_PLAY_TIME,
        STAT_TOTAL_XP,
        STAT_COINS_COLLECTED,
        STAT_COINS_SPENT,
        STAT_CRYSTALS_COLLECTED,
        STAT_POWER_COLLECTED,
        STAT_WEAPON_BUILD_COUNT,
        STAT_LOST_WEAPONS,
        STAT_WEAPON_UPGRADE_COUNT,
        STAT_DD_USED,
        STAT_DR_USED,
        STAT_SHIELD_USED,
        STAT_METEOR_STRIKES_CALLED,
        STAT_PLANET_SCAN_COUNT,
        STAT_BOUGHT_PREMIUM_PACK,
        STAT_SURVIVAL_PLAY_COUNT,
        STAT_SURVIVAL_HIGH_SCORE_NORMAL,
        STAT_SURVIVAL_HIGH_SCORE_HARD,
        STAT_SURVIVAL_HIGH_SCORE_EXTREME
    }
}
