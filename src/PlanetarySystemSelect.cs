/*
 * Shows one planetary system at a time from the list that PlanetSystemDetails returns, and steps
 * forward or back through it with wraparound. Select writes the chosen index and ID into
 * CurrentGame and then loads the planetary system scene. Start fills the list and must run before
 * Next, Previous or Select, since they all read it. The index in current is the only state the
 * buttons share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store.norlavia;

/// <summary>
/// The system select screen: a carousel of the planetary systems starting at CurrentGame.psystemSelectPrompt.
/// A system is locked below its XP level, or when premium while the premium pack is not owned.
/// </summary>
public class PlanetarySystemSelect : MonoBehaviour
{
    public Text SystemNameText;
    public Text SystemInfoText;
    public Button SelectButton;

    private List<NORLAVIA_PlanetarySystem> systems;
    private int current;

    void Start()
    {
        systems = Singleton<PlanetSystemDetails>.Instance.GetAllPlanetarySystems();
        ShowSystem(CurrentGame.psystemSelectPrompt);
    }

    public void Next()
    {
        ShowSystem(current + 1);
    }

    public void Previous()
    {
        ShowSystem(current - 1);
    }

    private void ShowSystem(int index)
    {
        // Adding Count before the modulo keeps a one-step move below zero in range. With 5
        // systems, Previous from 0 gives (-1 + 5) % 5 = 4 and Next from 4 gives 5 % 5 = 0. The
        // start index from CurrentGame goes through the same wrap, so a stored 7 with 5 systems
        // shows index 2.
        current = (index + systems.Count) % systems.Count;
        NORLAVIA_PlanetarySystem system = systems[current];
        string lockReason = LockReason(system);
        SystemNameText.text = system.ID;
        // A lock reason, when there is one, replaces the planet count. The same null test enables
        // Select, so a locked system can be viewed but not chosen.
        SystemInfoText.text = lockReason ?? system.planets.Count + " planets";
        SelectButton.interactable = lockReason == null;
    }

    private string LockReason(NORLAVIA_PlanetarySystem system)
    {
        if (Singleton<ProgressionManager>.Instance.CurrLevel < system.XPLevelRequired)
        {
            return "Locked: reach level " + system.XPLevelRequired;
        }
        if (system.isPremium && Singleton<ResourceManager>.Instance.GetSoomlaStoreItemBalance(StoreAssets.GO_PREMIUM_ID) == 0)
        {
            return "Locked: premium pack";
        }
        return null;
    }

    public void Select()
    {
        CurrentGame.psystemSelectPrompt = current;
        CurrentGame.currentSystemID = systems[current].ID;
        Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Planetary_System, true);
    }

    public void Back()
    {
        Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Main_Menu, true);
    }
}
