/*
 * Sits on each store tab toggle. When its toggle turns on, it raises the static tabOpened event
 * with its tab type, and each click plays a sound. It also listens to StoreUI.storeTabOpened and
 * switches the CoinPacks tab on when the Store tab is opened with the default-sub-tab flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Managing the tab behaviour in store
public class StoreUITab : MonoBehaviour , IPointerClickHandler  {

	public StoreUI.StoreTabs tabType;

	public delegate void StoreUITabEvent(StoreUI.StoreTabs tabType);
	public static event StoreUITabEvent tabOpened;

	Toggle tg;

	void Awake()
	{
		// get toggle
		tg = GetComponent<Toggle> ();

		// subscribe for notification
		tg.onValueChanged.AddListener (OnToggleValueChanged);
		// It subscribes in Awake and unsubscribes in OnDestroy, so inactive tabs still react to
		// store openings.
		StoreUI.storeTabOpened += HandlestoreTabOpened;
	}

	void OnDestroy()
	{
		StoreUI.storeTabOpened -= HandlestoreTabOpened;
	}

	void HandlestoreTabOpened (StoreUI.StoreTabs tabType, bool isDefaultSubTab)
	{
		if (tabType == StoreUI.StoreTabs.Store) {
		    if (isDefaultSubTab && this.tabType == StoreUI.StoreTabs.CoinPacks) {
				tg.isOn = true;
			}
		}
	}

	void OnToggleValueChanged(bool val)
	{
		// Only switching on is reported; switching off raises nothing.
		if (val == true) {
			if (tabOpened != null) {
				tabOpened (tabType);
			}
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		// The sound plays on every click, even when the tab is already on.
		AudioManager.Instance.PlayAudioClip ("ui_tab_select");
	}
}
