/*
 * Holds UI text, tutorial keys and a lookup that turns item ids into display names. Every member
 * is a constant or a static method, so no instance is needed.
 */
using UnityEngine;
using System;

/// <summary>
/// A class that holds all the string constants used in the game.
/// </summary>
public class VELTEREL_Strings
{
	/// <summary>
	/// Uppercase and mixed-case labels are separate constants (PAUSE and Paused), so callers choose
	/// the casing by choosing the name.
	/// </summary>
	public const string START = "START";
	public const string RESTART = "RESTART";
	public const string RESUME = "RESUME";
	public const string PAUSE = "PAUSE";
	public const string Paused = "Paused";
	public const string STOP = "STOP";

	public const string Capture_Planet = "Capture Planet";
	public const string Captured = "Captured!";
	public const string Planet_Captured = "Planet Captured";
	public const string Planet_Unlocked = "Planet Unlocked";
	public const string Try_Again = "Try Again";
	public const string Match = "Match";

	public const string Not_Enough_Coins = "Not enough Coins!";

	public const string Health = "Health";
	public const string Damage = "Damage";
	public const string RateOfFire = "Rate Of Fire";
	public const string Range = "Range";
	public const string LifeTime = "Life Time";

	/// <summary>
	/// Each tutorial key's value is the string that gets stored or compared, so renaming a constant
	/// is harmless but editing its value is not.
	/// </summary>
	public const string BasicTutorial = "BasicTutorial";
	public const string WeaponTutorial = "WeaponTutorial";
	public const string ModuleTutorial = "ModuleTutorial";
	public const string WeaponSlotTutorial = "WeaponSlotTutorial";
	public const string ModuleSlotTutorial = "ModuleSlotTutorial";
	public const string MeteorStrikeTuorial = "MeteorStrikeTutorial";
	public const string PlanetScanTutorial = "PlanetScanTutorial";
	public const string PlanetSelectTutorial = "PlanetSelectTutorial";
	public const string PlanetUnlockTutorial = "PlanetUnlockTutorial";
	public const string StartDefendingTutorial = "StartDefendingTutorial";
	public const string WeaponUpgradeTutorial = "WeaponUpgradeTutorial";
	/// <summary>
	/// These two values differ from their constant names, so search by value when tracing where
	/// either key is used.
	/// </summary>
	public const string WeaponSelectComplete = "WeaponChooseCompleteClickDefend";
	public const string CapturePlanetStart = "CapturePlanetClickStart";
	public const string CapturePlanetGameTutorial = "CapturePlanetGameTutorial";
	public const string ModuleSwipeCollectTutorial = "ModuleSwipeCollectTutorial";
	public const string QuestsTutorial = "QuestsTutorial";
	public const string FirstPlanetScannerTutorial = "FirstPlanetScannerTutorial";
	public const string FirstPlanetCompleteTutorial = "FirstPlanetCompleteTutorial";
	public const string FirstGameInfo = "FirstGameInfo";

	public const string SurvivalModeTutorial = "SurvivalModeTutorial";

	/// <summary>
	/// Matches the id exactly and case-sensitively against whole strings. For example, "coins_gold"
	/// gives "Coins", but "Coins_Gold" falls through to the default.
	/// </summary>
	public static string GetDescriptionForID(string id)
	{
		switch(id)
		{
		case "XP":
			return "Experience Points";
			
		case "coins_gold":
			return "Coins";
			
		case "scanner_small":
			return "Planet Scanner Small";
			
		case "scanner_medium":
			return "Planet Scanner Medium";
			
		case "scanner_large":
			return "Planet Scanner Large";
			
		case "double_damage_upg":
			return "Double Damage Power-Up";
			
		case "double_rate_upg":
			return "Double Rate Of Fire Power-Up";
			
		case "shield_upg":
			return "Weapon Shields Power-Up";
			
		case "meteor_strike":
			return "Meteor Strike Super Power";
			
		// An unknown id, including null, returns an empty string instead of throwing, so callers
		// should treat an empty result as no description.
		default:
			return string.Empty;
		}
	}
}
