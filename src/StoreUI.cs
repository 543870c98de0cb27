/*
 * Coordinates the store's toggle tabs. Awake reads each toggle's tab type from its StoreUITab and
 * keeps lookups both ways, recording sub-tabs of the Store tab separately. Initialize turns on the
 * requested tab and raises storeTabOpened. When the Store tab opens with no sub-tab on, CoinPacks
 * is chosen. ResetToDefaults shows every tab again and switches all of them off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StoreUI : MonoBehaviour , IReset
{
	public enum StoreTabs
	{
		Store,
		PowerUps,
		Weapons,
		CoinPacks,
		Scanners,
		GoPremium,
		DoubleCoins
	}

	public static event System.Action<StoreTabs, bool> storeTabOpened;

	public List<Toggle> mainTabs;
	public List<Toggle> storeTabs;

	private List<StoreTabs> storeSubTabs = new List<StoreTabs>();
	private Dictionary<StoreTabs, Toggle> toggleTabs = new Dictionary<StoreTabs, Toggle>();
	private Dictionary<Toggle, StoreTabs> storeTabsDict = new Dictionary<Toggle, StoreTabs>();
	private List<Toggle> allTabs = new List<Toggle>();

	void Awake()
	{
		int count = mainTabs.Count;

		for (int i = 0; i < count; i++)
		{
			StoreUI.StoreTabs tabType = mainTabs[i].GetComponent<StoreUITab>().tabType;
			// Dictionary.Add throws on a duplicate key, so a tab type may sit on only one toggle
			// across both lists.
			toggleTabs.Add(tabType, mainTabs[i]);
			storeTabsDict.Add(mainTabs[i], tabType);
			allTabs.Add(mainTabs[i]);
		}

		count = storeTabs.Count;
		for (int i = 0; i < count; i++)
		{
			StoreUI.StoreTabs tabType = storeTabs[i].GetComponent<StoreUITab>().tabType;
			toggleTabs.Add(tabType, storeTabs[i]);
			storeTabsDict.Add(storeTabs[i], tabType);
			storeSubTabs.Add(tabType);
			allTabs.Add(storeTabs[i]);
		}
	}

	void OnEnable()
	{
		StoreUITab.tabOpened += HandletabOpened;
	}

	void OnDisable()
	{
		StoreUITab.tabOpened -= HandletabOpened;
	}

	void HandletabOpened(StoreTabs tabType)
	{
		if (tabType == StoreTabs.Store) {

			bool someEnabled = false;
			// The loop only records whether any sub-tab is on; it does not stop early.
			for (int i = 0; i < storeSubTabs.Count; i++) {
				if (toggleTabs[storeSubTabs[i]].isOn) {
					someEnabled = true;
				}
			}
			if (!someEnabled) {
				toggleTabs [StoreTabs.CoinPacks].isOn = true;
			}
		}
	}

	public void Initialize(StoreTabs tabType)
	{
		// With switch-off disallowed, each toggle group keeps one toggle on.
		DisableAllowSwitchOff();

		if (storeSubTabs.Contains(tabType)) {
			// A sub-tab first switches its parent Store tab on. If that changes the Store toggle,
			// HandletabOpened may turn on CoinPacks before the requested tab is set on the next
			// line.
			toggleTabs[StoreTabs.Store].isOn = true;
		}
		toggleTabs[tabType].isOn = true;

		// The bool sent with the event is true only when CoinPacks is opened as a main tab.
		if (!storeSubTabs.Contains(tabType)) {
			if (tabType == StoreTabs.CoinPacks) {
				if (storeTabOpened != null) {
					storeTabOpened (tabType, true);
				}
			}
			else {
				if (storeTabOpened != null) {
					storeTabOpened (tabType, false);
				}
			}
		} else {
			if (storeTabOpened != null) {
				storeTabOpened (tabType, false);
			}
		}
	}

	public void DisableTab(StoreTabs tab)
	{
		toggleTabs[tab].gameObject.SetActive(false);
	}

	public void EnableTab(StoreTabs tab)
	{
		toggleTabs[tab].gameObject.SetActive(true);
	}

	private void EnableAllTabs()
	{
		int count = allTabs.Count;
		for (int i = 0; i < count; i++)
		{
			allTabs[i].gameObject.SetActive(true);
		}
	}

	private void ToggleAllTabsOff()
	{
		int count = allTabs.Count;
		for (int i = 0; i < count; i++)
		{
			// Switch-off must be allowed before clearing, or the group would force one toggle to
			// stay on.
			allTabs[i].group.allowSwitchOff = true;
			allTabs[i].isOn = false;
		}
	}

	private void DisableAllowSwitchOff()
	{
		int count = allTabs.Count;
		for (int i = 0; i < count; i++)
		{
			allTabs[i].group.allowSwitchOff = false;
		}
	}

	public void CloseStore()
	{
		GameManager.Instance.CloseStore();
	}

	public void ResetToDefaults ()
	{
		// Tabs hidden by DisableTab are shown again before all are switched off.
		EnableAllTabs();
		ToggleAllTabsOff();
	}
}
