/*
 * Counts player stats on the GameStat objects that GameDataManager keeps, saving the file and
 * raising gameStatUpdated on every change. Callers pass the text of a Constants.PlayerStats name,
 * for which the save has an entry once GameDataManager has loaded or replaced it.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's stats, kept in the save; every change is announced with the amount it added.
/// Play time is counted here in whole seconds.
/// </summary>
public class GameStatistics : Singleton<GameStatistics>
{
    public static event Action<string, GameStat, int> gameStatUpdated;

    private float playTime;

    void Update()
    {
        // Unscaled time keeps the play timer running while the game is paused.
        playTime += Time.unscaledDeltaTime;
        if (playTime >= 1f)
        {
            // Whole seconds are logged and the fraction is kept: frames of 0.6 then 0.5 give 1.1,
            // which logs 1 and keeps 0.1.
            int seconds = (int)playTime;
            playTime -= seconds;
            LogIncreasingStat(Constants.PlayerStats.STAT_TOTAL_PLAY_TIME.ToString(), seconds);
        }
    }

    public GameStat GetGameStat(string statID)
    {
        return Singleton<GameDataManager>.Instance.GetGameStatsList().Find(s => s.ID == statID);
    }

    public int GetStatValue(string statID)
    {
        return GetGameStat(statID).Count;
    }

    public void LogIncreasingStat(string statID, int amount)
    {
        GameStat stat = GetGameStat(statID);
        stat.Count += amount;
        StatChanged(statID, stat, amount);
    }

    /// <summary>
    /// Keeps the highest value logged; a lower one changes nothing.
    /// </summary>
    public void LogMaxStat(string statID, int value)
    {
        GameStat stat = GetGameStat(statID);
        if (value > stat.Count)
        {
            // The event carries the rise, not the new value: a Count of 120 and a value of 150
            // give a Count of 150 and an amount of 30.
            int added = value - stat.Count;
            stat.Count = value;
            StatChanged(statID, stat, added);
        }
    }

    public void LogLevelWonStat(DifficultyLevel.name difficulty)
    {
        LogIncreasingStat(Constants.PlayerStats.STAT_WIN_NUMBER.ToString(), 1);
        if (difficulty == DifficultyLevel.name.Hard)
            LogIncreasingStat(Constants.PlayerStats.STAT_HARD_WIN_COUNT.ToString(), 1);
        else if (difficulty == DifficultyLevel.name.Extreme)
            LogIncreasingStat(Constants.PlayerStats.STAT_INSANE_WIN_COUNT.ToString(), 1);
    }

    private void StatChanged(string statID, GameStat stat, int amount)
    {
        // Saved before listeners hear of the change, so they see a stat already written to the
        // file.
        Singleton<GameDataManager>.Instance.Save();
        if (gameStatUpdated != null)
            gameStatUpdated(statID, stat, amount);
    }
}
