/*
 * Serializable record of a planet: ID, stage list, unlock and capture flags, unlock cost,
 * difficulty values, a scan flag and a sequence number.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NORLAVIA_Planet {
	public string ID;
	public List<NORLAVIA_PlanetStage> stages;
	public bool isDefaultUnlocked;
	public int unlockCost;
	public int captureDifficultyCode;
	public bool isDefaultCaptured;
	public string difficultyText;
	public bool canScan;
	public int sequence;
}
