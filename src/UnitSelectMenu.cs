/*
 * Builds the weapon list shown before a level and keeps count of the free slots.
 * OpenUnitSelectMenu takes one pooled UI item for each name in weapons, passes it this menu, and
 * shows the count. SlotFilled lowers the count. A unit handed back through
 * LevelUI.returnSelectedUnit raises it again by un-placing the matching item. StartGame starts the
 * game and returns this menu's own object to the pool, and ResetToDefaults returns the items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the weapons before a level starts: a pick goes into the next free slot, a weapon taken back
/// from its slot can be picked again, and Start begins the game.
/// </summary>
public class UnitSelectMenu : MonoBehaviour, IReset
{
    public List<string> weapons = new List<string>();
    public GameObject ItemsContainer;
    public Text FreeSlotsText;

    private int freeSlots;
    private readonly List<UnitSelectMenuItem> items = new List<UnitSelectMenuItem>();

    public bool HasFreeSlot { get { return freeSlots > 0; } }

    void OnEnable()
    {
        LevelUI.returnSelectedUnit += HandlereturnSelectedUnit;
    }

    void OnDisable()
    {
        LevelUI.returnSelectedUnit -= HandlereturnSelectedUnit;
    }

    /// <summary>
    /// Items are added without clearing the list, so ResetToDefaults must run before the menu is
    /// opened again, or the weapons are listed twice.
    /// </summary>
    public void OpenUnitSelectMenu(int slots)
    {
        freeSlots = slots;
        foreach (string weapon in weapons)
        {
            GameObject item = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UnitSelectMenuItem");
            item.transform.SetParent(ItemsContainer.transform);
            // SetParent keeps world scale by default, which would leave the item scaled by the
            // inverse of the container's scale; resetting it gives the item its own size.
            item.transform.localScale = Vector3.one;
            UnitSelectMenuItem menuItem = item.GetComponent<UnitSelectMenuItem>();
            menuItem.Initialize(weapon, this);
            items.Add(menuItem);
        }
        UpdateFreeSlotsText();
    }

    public void SlotFilled()
    {
        freeSlots--;
        UpdateFreeSlotsText();
    }

    private void HandlereturnSelectedUnit(string unitName)
    {
        // Only an item whose object name equals unitName and is placed counts, and only the first
        // such item is freed. A name with no placed item leaves the count unchanged.
        UnitSelectMenuItem item = items.Find(i => i.name == unitName && i.IsPlaced);
        if (item != null)
        {
            item.SetPlaced(false);
            freeSlots++;
            UpdateFreeSlotsText();
        }
    }

    private void UpdateFreeSlotsText()
    {
        FreeSlotsText.text = "Free Slots: " + freeSlots;
    }

    public void StartGame()
    {
        Singleton<GameManager>.Instance.StartGame();
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
    }

    public void ResetToDefaults()
    {
        foreach (UnitSelectMenuItem item in items)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(item.gameObject);
        }
        items.Clear();
    }
}
