/*
 * A pooled UI pickup icon on the game canvas. One of two Initialize overloads places it, either at
 * the screen point of a world position or tweened between two world positions, then fades it in
 * and starts a lifetime timer that blinks it near the end and returns it to GeneralPool. Hovering
 * calls PickUpAuto, which raises pickedUpItem; the listener supplies a destination through the
 * callback, and PickItUp passes value and destination to the ResourceManager method for
 * typeOfPickup. ResetToDefaults readies the object for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class PickUp : MonoBehaviour,IEventSystemHandler,IPointerEnterHandler,  IReset {

	public ResourceManager.ResourceType typeOfPickup; // resource,power,coin
	public string VGName;
	public int pickupValue;
	public int lifeTimeInSeconds = 10;
	/// <summary>
	/// PickItUp runs only when the listener invokes the callback with a destination object.
	/// </summary>
	public delegate void PickedUpItem (ResourceManager.ResourceType type,Action<GameObject> callback);
	public static event PickedUpItem pickedUpItem;
	public delegate void PickupEvent(GameObject pickup);
	public static event PickupEvent pickupTaken;
	public static event PickupEvent pickupDropped;
	// UI references
	public Image icon;
	public Text valueText;

	// positioning variables
	bool pickedUp;
	/// <summary>
	/// Phase of the end-of-life blink in IndicateEndLife; true after a fade toward alpha 0.
	/// </summary>
	bool invisible;
	RectTransform rt;

	void Awake () {
		// The as-cast yields null unless the object has a RectTransform, and all positioning goes
		// through rt.
		rt = transform as RectTransform;
	}	

	// called by resource
	public void Initialize (int val,int lifeTime, Vector3 worldPos,bool isFadeInEffect = true,bool isAudioEffect=true) {

		// init
		Init(val,lifeTime,isAudioEffect);
		// find its ui position
		Vector2 uiPos = Camera.main.WorldToScreenPoint(worldPos);
		// rt.position takes the screen point directly, so the icon sits over the world point as
		// the main camera sees it.
		rt.position = uiPos;
		// animate alpha 
		if(isFadeInEffect)
			LeanTween.value (gameObject,ChangeIconAlpha , 0f, 1f, 1.0f);
		else
			ChangeIconAlpha(1f);

		if(pickupDropped != null)
			pickupDropped(gameObject);
	}

	// called by panel
	public void Initialize (int val,int lifeTime,Vector3 from, Vector3 to) {
		// init
		Init(val,lifeTime,false);
		// animate alpha 
		LeanTween.value (gameObject, ChangeIconAlpha, 0, 1, 1.0f);
		// animate position
		LeanTween.value (gameObject,SetPosition, from, to, 1.0f);
		if(pickupDropped != null)
			pickupDropped(gameObject);
	}

	/// <summary>
	/// Shared setup for both overloads: it stores value and lifetime, reparents to the game UI
	/// canvas at unit scale, and starts at alpha 0 so the fade-in begins from invisible.
	/// </summary>
	void Init (int val,int lifeTime,bool isAudioEffect) {

		pickupValue = val;
		lifeTimeInSeconds = lifeTime;
		transform.SetParent(GameManager.Instance.gameUICanvas.transform);
		transform.localScale = new Vector3(1,1,1);
		// set text value if any
		if(valueText!=null)
		{
			valueText.text = val.ToString();
		}
		// set alpha
		ChangeIconAlpha(0);
		// make a sound
		if(isAudioEffect)
			AudioManager.Instance.PlayAudioClip("ui_drop",0.5f,false,false,LeanTweenType.linear);
		// control its life in seconds
		StartCoroutine(AutoLifeEnd());
	}


	// UI Icons setters
	void SetPosition (Vector3 worldPos) {
		Vector2 uiPos = Camera.main.WorldToScreenPoint(worldPos);
		rt.position = uiPos;
	}

	// called from panel/ hover event
	public void PickUpAuto()
	{
		// pickedUp stops a second hover from raising the event again until ResetToDefaults clears
		// it; with no listener nothing happens and the lifetime keeps running.
		if(!pickedUp && pickedUpItem!=null) 
		{
			// A running fade or blink tween would override the alpha forced below; the flight
			// tween the listener starts comes after this.
			LeanTween.cancel(gameObject);
			pickedUpItem(typeOfPickup,(GameObject destinationObject) => {
				PickItUp(destinationObject);
			});

			// resetting settings
			pickedUp = true;
			// Stopping the coroutines keeps AutoLifeEnd from returning the object to the pool
			// during collection; alpha 1 undoes any blink fade.
			StopAllCoroutines();
			ChangeIconAlpha(1);
		}
	}

	// decide whether you pick up resource or power
	void PickItUp (GameObject destination) {
		AudioManager.Instance.PlayAudioClip("ui_select",0.5f,false,false,LeanTweenType.linear);
		// A type with no case still plays the sound but hands nothing on.
		switch (typeOfPickup) {
		case ResourceManager.ResourceType.Power: 
			PickUpPower (destination);
			break;
		case ResourceManager.ResourceType.Crystal: 
			PickUpResource (destination);
			break;
		case ResourceManager.ResourceType.Coin: 
			PickUpCoin (destination);
			break;
		case ResourceManager.ResourceType.VirtualGood: 
			PickUpVirtualGood (destination);
			break;
		}
	}

	// assign currency
	void PickUpPower(GameObject destination){
		ResourceManager.Instance.PickUpPowerItem(gameObject,pickupValue,destination);
	}
	void PickUpResource (GameObject destination) {
		ResourceManager.Instance.PickUpResourceItem(gameObject,pickupValue,destination);
	}
	void PickUpCoin (GameObject destination) {
		ResourceManager.Instance.PickUpCoinItem(gameObject,pickupValue,destination);
	}
	void PickUpVirtualGood ( GameObject destination) {
		ResourceManager.Instance.PickUpVirtualGood(gameObject,VGName,pickupValue,destination);
	}

	// register on touch event 
	public void OnPointerEnter (PointerEventData data) {
		PickUpAuto();
	}	

	/// <summary>
	/// Example: a lifetime of 10 starts blinking at 6 s and returns the object to the pool at 10 s.
	/// </summary>
	IEnumerator AutoLifeEnd () {
		// indicate it is going to kill soon 
		StartCoroutine(AutoIndicateLifeEnd());
		yield return new WaitForSeconds(lifeTimeInSeconds);
		GeneralPool.Instance.returnItemToPool(gameObject);
	}

	IEnumerator AutoIndicateLifeEnd () {
		// With a lifetime of 4 or less the wait is zero or negative, so blinking starts almost at
		// once.
		int almostEndTime = lifeTimeInSeconds - 4;
		yield return new WaitForSeconds(almostEndTime);
		StartCoroutine(IndicateEndLife ());
	}

	IEnumerator IndicateEndLife () {
		// Loops until StopAllCoroutines runs on pickup or reset; each 0.2 s step tweens alpha from
		// its current value toward 1 or 0, alternating.
		while (true) {
			if(invisible) {
				LeanTween.value(gameObject, ChangeIconAlpha,icon.color.a, 1, 0.2f);
				yield return new WaitForSeconds (0.2f);
				invisible = false;
			} else {
				LeanTween.value(gameObject, ChangeIconAlpha,icon.color.a, 0, 0.2f);
				yield return new WaitForSeconds (0.2f);
				invisible = true;
			}
		}
	}

	void ChangeIconAlpha (float val) {
		Color tmpCol = icon.color;
		tmpCol.a = val;
		icon.color = tmpCol;
	}

	/// <summary>
	/// Lifetime goes back to the field default of 10 and alpha to 0, so the next Initialize starts
	/// hidden.
	/// </summary>
	public void ResetToDefaults() {
		if(pickupTaken != null) 
		{
			pickupTaken(gameObject);
		}
		LeanTween.cancel(gameObject);
		StopAllCoroutines();
		pickedUp = false;
		ChangeIconAlpha(0);
		invisible = false;
		lifeTimeInSeconds = 10;
		if(valueText != null)
		{
			valueText.text = "0";
		}
	}
}
