/*
 * Holds a weapon name chosen before the level starts. When letTheGameBegin fires, it places that
 * weapon at the slot, charges crystalCost and powerCost, logs the build, and adds a menu item for
 * each of the three power-up IDs. Every pooled object it takes is tracked, so ResetToDefaults can
 * hand them all back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Soomla.Store.norlavia;

/// <summary>
/// A weapon slot of the level: a weapon assigned before the start can be taken back with a click, which
/// empties the slot; when the game begins the slot builds its weapon (paid in crystals and power) and shows
/// the weapon's power-ups.
/// </summary>
public class UIUnitSlot : MonoBehaviour, IPointerClickHandler, IReset
{
    public static event Action<GameObject, string> unitSlotReturnUnit;

    public Text UnitNameText;
    public Image Icon;
    public int crystalCost = 20;
    public int powerCost = 10;

    private static readonly string[] powerUps = { StoreAssets.DOUBLE_DAMAGE_ID, StoreAssets.DOUBLE_RATE_ID, StoreAssets.SHIELD_ID };

    private string unitName;
    private GameObject unit;
    /// <summary>
    /// Set at game start even for an empty slot, so later clicks are ignored. Nothing here sets it
    /// back to false.
    /// </summary>
    private bool started;
    private readonly List<GameObject> powerUpObjects = new List<GameObject>();

    void OnEnable()
    {
        GameManager.letTheGameBegin += HandleletTheGameBegin;
    }

    void OnDisable()
    {
        GameManager.letTheGameBegin -= HandleletTheGameBegin;
    }

    public void Initialize(string weaponName)
    {
        unitName = weaponName;
        UnitNameText.text = weaponName;
        Icon.sprite = SpritesManager.Instance.GetIconForUnit(weaponName);
    }

    private void HandleletTheGameBegin()
    {
        started = true;
        // An empty slot builds nothing and pays nothing.
        if (unitName == null)
        {
            return;
        }
        unit = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.Weapon, unitName);
        unit.transform.position = transform.position;
        ResourceManager.Instance.DecreaseCrystals(crystalCost);
        ResourceManager.Instance.DecreasePower(powerCost);
        GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_WEAPON_BUILD_COUNT.ToString(), 1);
        foreach (string upgradeID in powerUps)
        {
            GameObject menuItem = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UpgradeMenuItem");
            menuItem.name = upgradeID;
            menuItem.transform.SetParent(transform);
            GameObject upg;
            // Initialize hands back a second object through out. Both that object and the menu
            // item are tracked so that reset can return them.
            menuItem.GetComponent<UpgradeMenuItem>().Initialize(upgradeID, unit.GetComponent<UpgradableUnit>(), unitName, out upg);
            upg.name = "Use_" + upgradeID;
            powerUpObjects.Add(upg);
            powerUpObjects.Add(menuItem);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (unitName == null || started)
        {
            return;
        }
        // The name is kept before ResetToDefaults clears it, so the event still reports which
        // weapon left the slot.
        string returned = unitName;
        ResetToDefaults();
        if (unitSlotReturnUnit != null)
            unitSlotReturnUnit(gameObject, returned);
    }

    public void ResetToDefaults()
    {
        // On an empty slot, reset only blanks the name, text and icon.
        if (unit != null)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(unit);
            unit = null;
        }
        foreach (GameObject powerUp in powerUpObjects)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(powerUp);
        }
        powerUpObjects.Clear();
        unitName = null;
        UnitNameText.text = string.Empty;
        Icon.sprite = SpritesManager.Instance.GetEmptySprite();
    }
}
