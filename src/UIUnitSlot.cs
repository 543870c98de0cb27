using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A weapon slot of the level: a weapon assigned before the start can be taken back with a click, which
/// empties the slot; when the game begins the slot builds its weapon (paid in crystals and power).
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
    private bool started;

    public string UnitName { get { return unitName; } }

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
        if (unitName == null)
        {
            return;
        }
        unit = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.Weapon, unitName);
        unit.transform.position = transform.position;
        ResourceManager.Instance.DecreaseCrystals(crystalCost);
        ResourceManager.Instance.DecreasePower(powerCost);
        GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_WEAPON_BUILD_COUNT.ToString(), 1);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (unitName == null || started)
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
