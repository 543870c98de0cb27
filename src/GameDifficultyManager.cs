using UnityEngine;

/// <summary>
/// Enemy counts of the spawn cycles: cycle n spawns a × n + b enemies, rounded up.
/// </summary>
public class GameDifficultyManager : Singleton<GameDifficultyManager>
{
    public int GetEnemyCountForSpawnCycle(int cycle, float a, float b)
    {
        return Mathf.CeilToInt(a * cycle + b);
    }

    public int GetTotalEnemyCountForSpawnCycle(int maxCycles, float a, float b)
    {
        int total = 0;
        for (int cycle = 1; cycle <= maxCycles; cycle++)
        {
            total += GetEnemyCountForSpawnCycle(cycle, a, b);
        }
        return total;
    }
}
