/*
 * Shows how many units of a virtual good the player owns and animates any increase. The item ID
 * comes from a StoreBuyHelper on the same object if present, otherwise from the public id. The
 * count is refreshed on enable, on start, when that helper raises sbhInit for this object, and
 * whenever the store reports changed balances. Each refresh is passed on through vgBalanceUpdated.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;
using Soomla.Store.norlavia;

public class StoreVirtualGood : MonoBehaviour
{
	public GameObject ItemCount;
	public Animator anim;

	public delegate void StoreVirtualGoodEvent(string itemID, int itemCount);
	public static event StoreVirtualGoodEvent vgBalanceUpdated;

	private Text itemCountText;
	private int balance = 0;
	public string id;

	private StoreBuyHelper sbh;

	void OnEnable()
	{
		StoreInfoLocal.virtualGoodBalanceUpdated += HandlevirtualGoodBalanceUpdated;
		StoreBuyHelper.sbhInit += HandlesbhInit;
		UpdateBalance ();
	}

	void OnDisable()
	{
		StoreInfoLocal.virtualGoodBalanceUpdated -= HandlevirtualGoodBalanceUpdated;
		StoreBuyHelper.sbhInit -= HandlesbhInit;
	}

	void HandlesbhInit (GameObject obj)
	{
		// sbhInit is raised for every helper, so only this object's own helper causes a refresh.
		if (obj == gameObject) {
			UpdateBalance ();
		}
	}

	void HandlevirtualGoodBalanceUpdated ()
	{
		UpdateBalance();
	}

	void Awake()
	{
		sbh = GetComponent<StoreBuyHelper> ();
		if (ItemCount != null) {
			itemCountText = ItemCount.GetComponent<Text> ();
		}
	}

	void Start()
	{
		UpdateBalance();
	}

	void UpdateBalance()
	{
		// Nothing is read until the store has initialized.
		if (Store.Instance.storeInitialized) {
			if (sbh != null) {
				id = sbh.prod_id;
			}
			// An empty ID skips the lookup.
			if (!id.Equals (string.Empty)) {
				int val = StoreInfoLocal.Instance.GoodsBalances [id];
				if (itemCountText != null) {
					itemCountText.text = val.ToString();
				}
				// The increase animation plays only when the count exceeds the last one seen.
				// Since balance starts at 0, a first reading of 3 also triggers it.
				if (val > balance && anim != null) {
					anim.SetTrigger ("increase");
				}
				balance = val;
				if (vgBalanceUpdated != null) {
					vgBalanceUpdated (id, balance);
				}
			}
		}
	}
}
