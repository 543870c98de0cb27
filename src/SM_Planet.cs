/*
 * Represents one selectable planet in the survival-mode planet list. Initialize binds it to a
 * planet name, sets its icon and decides its lock state. Selecting an unlocked planet raises the
 * static planetSelected event. Every enabled entry listens to that event and hides its indicator
 * unless it holds the chosen planet, which keeps a single selection. SMReset clears the selection
 * on all entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class SM_Planet : MonoBehaviour , IReset {
	public Text PlanetName;
	public Image Icon;
	public Image SelectIndicator;
	public GameObject LockObj;

	private bool isLocked = false;

	public static event System.Action<MyUniverse.Planets> planetSelected;

	private MyUniverse.Planets currPlanet;

	string planetName;

	void OnEnable()
	{
		SurvivalModeSelect.SMReset += SurvivalModeSelect_SMReset;
		planetSelected += SM_Planet_planetSelected;
	}

	void OnDisable()
	{
		SurvivalModeSelect.SMReset -= SurvivalModeSelect_SMReset;
		planetSelected -= SM_Planet_planetSelected;
	}

	void SM_Planet_planetSelected (MyUniverse.Planets planet)
	{
		if (currPlanet != planet) {
			DeselectPlanet ();
		}
	}

	void SurvivalModeSelect_SMReset ()
	{
		DeselectPlanet ();
	}

	public void Initialize(string planet)
	{
		planetName = planet;
		// The parse ignores case and throws if the name is not a MyUniverse.Planets member.
		currPlanet = (MyUniverse.Planets)System.Enum.Parse (typeof(MyUniverse.Planets), planet, true);
		PlanetName.text = planet;
		Icon.sprite = SpritesManager.Instance.GetUIIconFor (planet);
		SelectIndicator.enabled = false;
		CheckLock ();
	}

	void CheckLock()
	{
		// The lock icon is shown first and hidden only when the planet is reported unlocked.
		LockObj.SetActive (true);
		isLocked = !GameDataManager.Instance.GetPlanetUnLockStatus (planetName);
		if (!isLocked) {
			LockObj.SetActive (false);
		}
	}

	void DeselectPlanet()
	{
		SelectIndicator.enabled = false;
	}

	public void SelectPlanet()
	{
		if (!isLocked) {
			SelectIndicator.enabled = true;
			if (planetSelected != null) {
			    // This entry also receives the broadcast, but it keeps its indicator because
			    // currPlanet matches.
			    planetSelected (currPlanet);
			}
		} else {
			UISystem.Instance.OpenPopUpInfo ("Unlock this planet first in normal mode!");
		}
	}

	public void ResetToDefaults(){
		SelectIndicator.enabled = false;
		// Blanks the entry so a pooled copy can be initialized for another planet.
		PlanetName.text = string.Empty;
		Icon.sprite = SpritesManager.Instance.GetEmptySprite();
	}
}
