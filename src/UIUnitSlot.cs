using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A weapon slot of the level: filling it builds the weapon (paid in crystals and power); a click on a
/// filled slot takes the weapon back and empties it.
/// </summary>
public class UIUnitSlot : MonoBehaviour, IPointerClickHandler, IReset
{
    public static event Action<GameObject, string> unitSlotReturnUnit;

    public Text UnitNameText;
    public Image Icon;
    public int crystalCost = 20;
    public int powerCost = 10;

    private string unitName;
    private GameObject unit;

    public string UnitName { get { return unitName; } }

    public void Initialize(string weaponName)
    {
        unitName = weaponName;
        UnitNameText.text = weaponName;
        Icon.sprite = SpritesManager.Instance.GetIconForUnit(weaponName);
        unit = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.Weapon, weaponName);
        if (unit != null)
        {
            unit.transform.position = transform.position;
        }
        ResourceManager.Instance.DecreaseCrystals(crystalCost);
        ResourceManager.Instance.DecreasePower(powerCost);
        GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_WEAPON_BUILD_COUNT.ToString(), 1);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (unitName == null)
        {
            return;
        }
        string returned = unitName;
        ResetToDefaults();
        if (unitSlotReturnUnit != null)
            unitSlotReturnUnit(gameObject, returned);
    }

    public void ResetToDefaults()
    {
        if (unit != null)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(unit);
            unit = null;
        }
        unitName = null;
        UnitNameText.text = string.Empty;
        Icon.sprite = SpritesManager.Instance.GetEmptySprite();
    }
}
