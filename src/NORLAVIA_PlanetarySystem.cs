/*
 * Serializable record of a planetary system: ID, sun and space-scene names, its planets, required
 * XP level and a premium flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NORLAVIA_PlanetarySystem {
	public string ID;
	public string Sun;
	public string SpaceScene;
	public List<NORLAVIA_Planet> planets;
	public int XPLevelRequired;
	public bool isPremium;
}
