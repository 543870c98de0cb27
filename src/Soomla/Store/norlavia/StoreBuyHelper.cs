/*
 * Binds one store button to a product ID. Initialize sets the icon, price text, description and an
 * offline flag, then raises sbhInit with its GameObject so listeners such as StoreVirtualGood can
 * refresh for that object. On enable, the price text is replaced with the market price once both
 * the Initialized flag and the store are ready. The buy methods pass the product ID to Store.
 */
using SimpleJSON;
using UnityEngine;
using System;
using Soomla.Store;
using UnityEngine.UI;

namespace Soomla.Store.norlavia
{
	public class StoreBuyHelper : MonoBehaviour , IReset
	{
		public string prod_id;
		public Text priceField;
		public Text descriptionField;
		public Image icon;
		public bool Initialized = false;

		private bool isStatic = false;

		public delegate void SBHInit(GameObject obj);
		public static event SBHInit sbhInit;

		void OnEnable()
		{
			UpdatePriceDetails();
		}

		private void UpdatePriceDetails()
		{
			// Initialize does not set Initialized, so this refresh runs only once that public flag
			// is true.
			if (prod_id != null && Initialized && Store.Instance.storeInitialized) {
				priceField.text = GetPrice(prod_id);
			}
		}

		public void Initialize(string id, string priceText, string description, bool isStaticResponse = false)
		{
			prod_id = id;
			icon.sprite = SpritesManager.Instance.GetUIIconFor(id);
			priceField.text = priceText;
			descriptionField.text = description;
			isStatic = isStaticResponse;

			if (sbhInit != null) {
				sbhInit (gameObject);
			}
		}

		public void BuyMarketItem()
		{
			// An offline entry shows a connect prompt instead of starting a purchase.
			if (isStatic) {
				UISystem.Instance.OpenPopUpInfo ("Connect To Internet");
			} else {
				Store.Instance.BuyMarketItemWithID (prod_id);
			}
		}

		public void BuyVirtualItem(){
			Store.Instance.BuyVirtualItem (prod_id);
		}

		public string GetPrice(string productId)
		{
			try
			{
				var item = StoreInfo.GetPurchasableItemWithProductId(productId);
				// If the item's purchase type is not PurchaseWithMarket, the as-cast yields null
				// and reading MarketItem throws. The catch then logs the error and the method
				// returns an empty string.
				var marketItem = (item.PurchaseType as PurchaseWithMarket).MarketItem;
				return marketItem.MarketPriceAndCurrency;
			}
			catch (Exception e)
			{			
				Debug.Log("GetPrice " + productId + " exception: " + e.Message);
			}
			return string.Empty;
		}

		public void ResetToDefaults ()
		{
			// The icon is replaced only when one is assigned, and the offline flag is cleared for
			// reuse.
			if (icon != null) {
				icon.sprite = GameManager.Instance.GetEmtptyIcon();
			}
			isStatic = false;

		}
	}
}
