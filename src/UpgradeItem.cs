/*
 * Spends one owned power-up when its toolbar button is clicked. Initialize must run first to bind
 * the unit and the id. A click with a store balance of zero or less does nothing. Otherwise one
 * item is taken from the store inventory, the matching used-stat goes up by one, and the bound
 * unit gets the power-up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Soomla.Store;
using Soomla.Store.norlavia;

/// <summary>
/// A power-up on a weapon's toolbar: using it takes one from the store balance, logs its use and powers
/// the weapon up.
/// </summary>
public class UpgradeItem : MonoBehaviour, IPointerClickHandler, IReset
{
    /// <summary>
    /// Maps each power-up id to the stat that counts its uses. The indexer in OnPointerClick throws
    /// for any other id, so only these three may be bound.
    /// </summary>
    private static readonly Dictionary<string, string> usedStats = new Dictionary<string, string>
    {
        { StoreAssets.DOUBLE_DAMAGE_ID, Constants.PlayerStats.STAT_DD_USED.ToString() },
        { StoreAssets.DOUBLE_RATE_ID, Constants.PlayerStats.STAT_DR_USED.ToString() },
        { StoreAssets.SHIELD_ID, Constants.PlayerStats.STAT_SHIELD_USED.ToString() }
    };

    private UpgradableUnit unit;
    private string upgradeID;
    private string unitName;

    public void Initialize(UpgradableUnit upgradableUnit, string id, string nameOfUnit)
    {
        unit = upgradableUnit;
        upgradeID = id;
        unitName = nameOfUnit;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (StoreInventory.GetItemBalance(upgradeID) <= 0)
        {
            return;
        }
        StoreInventory.TakeItem(upgradeID, 1);
        GameStatistics.Instance.LogIncreasingStat(usedStats[upgradeID], 1);
        unit.ApplyPowerUp(upgradeID);
    }

    public void ResetToDefaults()
    {
        unit = null;
        upgradeID = null;
        unitName = null;
    }
}
