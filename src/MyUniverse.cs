/*
 * Object kept across scene loads that collects planetary systems: while enabled, it adds each
 * system reported by PlanetSystemDetails.planetarySystemLoaded to systems. The Planets enum and
 * PlanetTagValues list the same 22 names in the same order, so an enum value's integer indexes its
 * tag string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MyUniverse : MonoBehaviour {
	public string Name;
	/// <summary>
	/// Grows by one entry per load event; nothing here removes entries or checks for repeats.
	/// </summary>
	public List<NORLAVIA_PlanetarySystem> systems; //persist this list

	//DO NOT MODIFY PLANET NAME HERE
	public enum Planets { None, Athena, Shiva, Titan,  Hestia, Eudora, Nereus, Diodorus, Tutorial, Nyx, Cronus, Neva,
		Gul, Midori, Kal, Theron, Taj, Kleon, Hypatos, Hades, Xenia, Solon };
	//DO NOT MODIFY 0th index of this array
	
	public static string[] PlanetTagValues = new string[] { "None", "Athena", "Shiva", "Titan",  "Hestia", "Eudora", "Nereus", "Diodorus", "Tutorial", "Nyx", "Cronus", "Neva", 
		"Gul", "Midori", "Kal", "Theron", "Taj", "Kleon", "Hypatos", "Hades", "Xenia", "Solon"};

	void Awake() {
		DontDestroyOnLoad (gameObject);
	}

	void OnEnable() {
		PlanetSystemDetails.planetarySystemLoaded += HandleplanetarySystemLoaded;
	}
	
	/// <summary>
	/// Unsubscribing here keeps the static event from calling a disabled instance.
	/// </summary>
	void OnDisable() {
		PlanetSystemDetails.planetarySystemLoaded -= HandleplanetarySystemLoaded;
	}

	void HandleplanetarySystemLoaded (NORLAVIA_PlanetarySystem obj)	{
		systems.Add(obj);
	}
}
