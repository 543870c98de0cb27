using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

//This class is used to check if the virtual item given is lifetime purchased
public class UILifeTimeVGCheck : MonoBehaviour {

	public string lifeTimeVGID;
	//object to toggle on if item is purchased
	public Text TextToShowOnAlreadyPurchased;
	//object to toggle if item is not purchased
	public GameObject ObjectToHideOnAlreadyPurchased;

	private void OnEnable()
	{
		// The check only runs when both targets are assigned.
		if(TextToShowOnAlreadyPurchased != null && ObjectToHideOnAlreadyPurchased != null)
			CheckIfPurchased();

		ResourceManager.marketItemPurchased += HandlemarketItemPurchased;
	}

	private void OnDisable()
	{
		ResourceManager.marketItemPurchased -= HandlemarketItemPurchased;
	}

	private void HandlemarketItemPurchased ()
	{
		//the purchase comes too quickly for the UI to update for the store listveview, so thereby calling it after..

		Invoke("CheckIfPurchased",1.0f);
	}

	//check to see if le item is purchased
	private void CheckIfPurchased()
	{
		// Any positive balance counts as owned. Zero shows the purchase object again.
		if(StoreInventory.GetItemBalance(lifeTimeVGID)>0)
		{
			TextToShowOnAlreadyPurchased.gameObject.SetActive(true);
			ObjectToHideOnAlreadyPurchased.SetActive(false);
		}
		else
		{
			TextToShowOnAlreadyPurchased.gameObject.SetActive(false);
			ObjectToHideOnAlreadyPurchased.SetActive(true);
		}
	}
}
