/*
 * Serializable per-difficulty settings for a stage: resources, enemy count and level factors,
 * spawn and weapon limits, optional pre-assigned weapons and objectives. The initialised fields
 * default to 100 starting crystals and power, a 10-second initial wait and meteor strikes enabled.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NORLAVIA_PlanetStageProperties {
	public DifficultyLevel.name difficulty;
	public int Crystals;
	public int Power;
	public string stagePrefabName;
	public bool isFixedEnemyCount;
	public int fixedEC;
	public float EnemyCountFactorA;
	public float EnemyCountFactorB;
	public float EnemyLevelFactorA;
	public float EnemyLevelFactorB;
	public string EnemyBatchID;
	public int MaxSpawnCycles;
	public int MaxWeapons;
	public string motherShipID;
	public bool isPreAssignWeapons;
	public List<string> preAssignedWeaponsList;
	public bool MWFU;
	public int startingCrystals = 100;
	public int startingPower = 100;
	public float initialWaitTime = 10f;
	public Dictionary<string, int> objectivesDict = new Dictionary<string, int>();
	public bool isMeteorStrikeAvailable = true;
}
