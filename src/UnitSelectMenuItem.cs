using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One weapon of the unit select menu (the object is named after it). A click asks for a slot; once
/// placed the item greys out until its weapon comes back.
/// </summary>
public class UnitSelectMenuItem : MonoBehaviour, IPointerClickHandler, IReset
{
    public static event Action<GameObject, Action<GameObject>> unitSelected;

    public Text NameText;
    public Image Icon;

    private UnitSelectMenu menu;
    private bool isPlaced;

    public bool IsPlaced { get { return isPlaced; } }

    public void Initialize(string weaponName, UnitSelectMenu owner)
    {
        name = weaponName;
        menu = owner;
        NameText.text = weaponName;
        Icon.sprite = SpritesManager.Instance.GetIconForUnit(weaponName);
        SetPlaced(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isPlaced && menu.HasFreeSlot && unitSelected != null)
        {
            unitSelected(gameObject, (GameObject slot) =>
            {
                SetPlaced(true);
                menu.SlotFilled();
            });
        }
    }

    public void SetPlaced(bool placed)
    {
        isPlaced = placed;
        Icon.color = placed ? Color.grey : Color.white;
    }

    public void ResetToDefaults()
    {
        SetPlaced(false);
        menu = null;
    }
}
