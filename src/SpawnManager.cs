/*
 * Runs one coroutine per game start that spawns enemies through the spawners in turn. It counts
 * every enemy that actually appears and subtracts one on each death. The campaign path sets
 * allSpawned after its last cycle and the mothership. From then on, the count reaching zero raises
 * checkObjectivesStatus and then levelWon. Survival never sets the flag, so only levelFailed,
 * which stops all coroutines, ends that loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the level's enemies in cycles through the scene's spawners once the game begins. A campaign
/// stage spawns its fixed count or its per-cycle counts, then waits for the last enemy to die; survival
/// goes on cycle after cycle until the level fails.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    public static event Action levelWon;
    public static event Action allEnemiesHaveBeenSpawned;
    public static event Action checkObjectivesStatus;

    public List<EnemySpawner> spawners = new List<EnemySpawner>();
    public float spawnInterval = 1f;
    public float cycleInterval = 5f;

    private int aliveEnemies;
    private bool allSpawned;

    void OnEnable()
    {
        GameManager.letTheGameBegin += HandleletTheGameBegin;
        GameManager.levelFailed += HandlelevelFailed;
        DeathSystem.enemyDied += HandleenemyDied;
    }

    void OnDisable()
    {
        GameManager.letTheGameBegin -= HandleletTheGameBegin;
        GameManager.levelFailed -= HandlelevelFailed;
        DeathSystem.enemyDied -= HandleenemyDied;
    }

    private void HandleletTheGameBegin()
    {
        // Resetting the counters lets the same manager run a new game without counts carried over.
        aliveEnemies = 0;
        allSpawned = false;
        StartCoroutine(CurrentGame.currentGameType == GameManager.GameType.Survival ? SurvivalCycles() : CampaignCycles());
    }

    private void HandlelevelFailed(string reason)
    {
        StopAllCoroutines();
    }

    IEnumerator CampaignCycles()
    {
        NORLAVIA_PlanetStageProperties props = CurrentGame.currentStageProps;
        yield return new WaitForSeconds(props.initialWaitTime);
        // A fixed-count stage is a single cycle of fixedEC enemies. Otherwise
        // GameDifficultyManager turns each cycle number into a count using the stage's two
        // factors.
        int cycles = props.isFixedEnemyCount ? 1 : props.MaxSpawnCycles;
        for (int cycle = 1; cycle <= cycles; cycle++)
        {
            int count = props.isFixedEnemyCount ? props.fixedEC
                : Singleton<GameDifficultyManager>.Instance.GetEnemyCountForSpawnCycle(cycle, props.EnemyCountFactorA, props.EnemyCountFactorB);
            bool lastCycle = cycle == cycles;
            // Yielding on the nested coroutine waits for the whole cycle, so cycles never overlap.
            // Only the last cycle adds the mothership.
            yield return StartCoroutine(SpawnCycle(count, props.EnemyBatchID, lastCycle ? props.motherShipID : null));
            if (!lastCycle)
            {
                yield return new WaitForSeconds(cycleInterval);
            }
        }
        allSpawned = true;
        if (allEnemiesHaveBeenSpawned != null)
            allEnemiesHaveBeenSpawned();
        CheckLevelWon();
    }

    IEnumerator SurvivalCycles()
    {
        SurvivalModeParams p = Singleton<SurvivalModeManager>.Instance.GetParamsForDifficulty(CurrentGame.currentDifficultyChosen);
        for (int cycle = 1; ; cycle++)
        {
            yield return new WaitForSeconds(cycleInterval);
            int count = Singleton<GameDifficultyManager>.Instance.GetEnemyCountForSpawnCycle(cycle, p.levelFactor, p.countFactor);
            yield return StartCoroutine(SpawnCycle(count, p.PrefabName, null));
        }
    }

    IEnumerator SpawnCycle(int count, string batchID, string motherShipID)
    {
        for (int i = 0; i < count; i++)
        {
            // Spawners are used round-robin: with 3 spawners and a count of 7, the indices are
            // 0,1,2,0,1,2,0. Only a non-null spawn is counted, so a refused spawn adds nothing
            // that a death would need to cancel.
            if (spawners[i % spawners.Count].SpawnEnemy(batchID) != null)
                aliveEnemies++;
            yield return new WaitForSeconds(spawnInterval);
        }
        if (!string.IsNullOrEmpty(motherShipID) && spawners[0].SpawnMotherShip(motherShipID) != null)
        {
            aliveEnemies++;
        }
    }

    private void HandleenemyDied(GameObject enemy)
    {
        aliveEnemies--;
        CheckLevelWon();
    }

    private void CheckLevelWon()
    {
        if (allSpawned && aliveEnemies <= 0 && CurrentGame.currentGameType != GameManager.GameType.Survival)
        {
            // Clearing the flag first makes the win fire once, even if more deaths arrive after
            // the count reaches zero.
            allSpawned = false;
            if (checkObjectivesStatus != null)
                checkObjectivesStatus();
            if (levelWon != null)
                levelWon();
        }
    }
}
