/*
 * Trigger volume in front of a planet that reacts to the main camera entering or leaving. On entry
 * it records the current planet, hides other planets' UI and raises planetEntered. After
 * CamMoveTouch reports its animation done, it takes the pooled PlanetCanvas, waits a frame and
 * hands the planet to PlanetUI. Exit reverses this.
 */
using UnityEngine;
using System.Collections;
using static MyUniverse;


public class PlanetFront : MonoBehaviour,IReset {
	public Planet PlanetScript;

	public GameObject PlanetOrbit;

	GameObject PlanetCanvas;
	/// <summary>
	/// Set on camera entry and cleared on exit; camAnimComplete loads details only while it is set.
	/// </summary>
	GameObject currentlyViewing;
	Vector3 originalPos;
	public delegate void PlanetEntered(GameObject planetObject);
	public static event PlanetEntered planetEntered;
	public static event PlanetEntered planetExited;
	
	public delegate void HideAllOtherUI (bool value);
	public static event HideAllOtherUI hideAllOtherUI;
	
	public delegate void PlanetFrontEvent (bool value);
	public static event PlanetFrontEvent planetSelectable;

	void Awake () {
		originalPos = transform.localPosition;
	}

	void OnEnable () {
		CamMoveTouch.camAnimComplete += HandlecamAnimComplete;
		CheckForAspectRatio();
	}

	void OnDisable () {
		CamMoveTouch.camAnimComplete -= HandlecamAnimComplete;
	}

	void HandlecamAnimComplete () {
		// if current planet viewed isnt null
		if (currentlyViewing != null) {
			StartCoroutine (LoadPlanetDetails());
		}
	}

	void CheckForAspectRatio () {
		// Example: 1920x1080 gives 1.78, so x shifts by -7; 1024x768 gives 1.33, so +15. Offsets
		// start from the Awake position, so repeated enables don't add up.
		if((float) Screen.width/ (float) Screen.height < 1.7f ) {
			transform.localPosition = new Vector3(originalPos.x + 15,originalPos.y,originalPos.z);
		} else {
			transform.localPosition = new Vector3(originalPos.x - 7,originalPos.y,originalPos.z);
		}
	}

	IEnumerator LoadPlanetDetails () {
		PlanetCanvas = GeneralPool.Instance.getItemFromPool(Tags.GameTags.UI,"PlanetCanvas");
		PlanetUI pUI = PlanetCanvas.GetComponent <PlanetUI>();
		yield return null;
		pUI.PlanetEntered(PlanetScript);
		planetSelectable(false);
	}
	
	void OnTriggerEnter (Collider col) {
		if(col.gameObject.CompareTag("MainCamera")) {
			// set current game planet
			CurrentGame.currentPlanet = PlanetScript.planet;
			currentlyViewing = transform.parent.gameObject;
			if(hideAllOtherUI!=null)
				hideAllOtherUI(true);
			if(planetEntered!=null)
				planetEntered(PlanetScript.gameObject);
		}
	}
	
	void OnTriggerExit (Collider col) {
		if (col.gameObject.CompareTag ("MainCamera")) {
			CurrentGame.currentPlanet = Planets.None;
			if(hideAllOtherUI!=null)
				hideAllOtherUI(false);
			if(planetExited!=null)
				planetExited(PlanetScript.gameObject);
			planetSelectable(true);
			currentlyViewing = null;
		}
	}
	public void ResetToDefaults () {
		currentlyViewing = null;
	}
}
