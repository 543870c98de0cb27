using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

/// <summary>
/// This class deals with the functionalities of the upgrade icon
/// that is already present on the toolbar.
/// </summary>
public class UpgradeMenuItem : MonoBehaviour
{
	public GameObject Icon;
	public Text ItemCount;
	public Image disabledIndicator;
	
	private string UpgradeItemName;
	private RectTransform iconRT;
	
	private int itemCount;
	private string itemID;
	
	void OnEnable()
	{
		// Subscribed here and removed in OnDisable, so only an enabled icon reacts to store
		// balance changes. An icon already initialized reads its count back at once.
		Soomla.Store.norlavia.StoreInfoLocal.virtualGoodBalanceUpdated += onGoodBalanceChanged;
		if (itemID != null)
			CheckForLock();
	}

	void OnDisable()
	{
		// Disabling clears the shown count; the next CheckForLock reads it back from the store.
		ItemCount.text = "0";
		itemCount = 0;

		Soomla.Store.norlavia.StoreInfoLocal.virtualGoodBalanceUpdated -= onGoodBalanceChanged;
	}
	
	public void onGoodBalanceChanged()
	{
		CheckForLock();
	}
	
	public void Initialize(string upgradeID, UpgradableUnit script, string unitName, out GameObject upg)
	{
		iconRT = (RectTransform) Icon.transform;
		
		disabledIndicator.enabled = false;
		
		itemID = upgradeID;
		
		// Must come after itemID is set, because the balance is looked up by itemID.
		CheckForLock();

		GameObject upgItem = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UpgradeItem, "UpgradeItem");
		
		UpgradeItem upgItemScript = upgItem.GetComponent<UpgradeItem>();
		upgItemScript.Initialize(script, upgradeID, unitName);
		
		RectTransform upgItemRT = (RectTransform) upgItem.transform;
		upgItemRT.SetParent(Icon.transform);
		
		// SetParent keeps the world scale by default, so the local scale is reset to 1 after
		// reparenting.
		upgItem.transform.localScale = new Vector3(1f,1f,1f);
		
		upgItemRT.anchoredPosition = new Vector2(0, 0);
		// Sizes the pooled item to the icon's rect so it fills the icon exactly.
		upgItemRT.sizeDelta = new Vector2(iconRT.rect.width, iconRT.rect.height);
				
		upg = upgItem;
	}
	
	// Retreive the database by the id, if the count is 0 then lock the item
	private void CheckForLock()
	{
		itemCount = Singleton<Soomla.Store.norlavia.StoreInfoLocal>.Instance.GoodsBalances[itemID];
		ItemCount.text = itemCount.ToString();

		if (itemCount == 0)
		{
			disabledIndicator.enabled = true;
		}
		else
		{
			disabledIndicator.enabled = false;
		}
	}
	
	public void OpenPowerUpsStore()
	{
		// Opens the store only in Survival or on a non-tutorial campaign stage (Tutorial is the
		// campaign's value).
		if(CurrentGame.currentGameType == GameManager.GameType.Tutorial && 
		   !CurrentGame.currentStage.isTutorial)
		{
			GameManager.Instance.OpenStoreInMainLevel(StoreUI.StoreTabs.PowerUps);
		}

		if(CurrentGame.currentGameType == GameManager.GameType.Survival)
		{
			GameManager.Instance.OpenStoreInMainLevel(StoreUI.StoreTabs.PowerUps);			
		}
	}
}
