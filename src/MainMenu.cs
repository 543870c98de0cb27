/*
 * Drives the main menu: it fades out the covering panel, shows Continue only once a stage has been
 * completed, and routes buttons to scene loads or settings. PlayGame shows a first-game info panel
 * to new players and waits for its close event before loading the first planetary system, while
 * returning players go to system select.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public CanvasGroup FadeInPanelCG;
	public GameObject ContinueButton;
	private GameObject firstTimeInfo;
	
	// Use this for initialization
	void Start () {
		// Tweens the panel's alpha from its current value to 0 over 0.5 s, then deactivates the
		// panel.
		LeanTween.value(FadeInPanelCG.gameObject, (float val) => { 
			FadeInPanelCG.alpha = val;
		} ,FadeInPanelCG.alpha,0.0f,0.5f).setOnComplete(() => { FadeInPanelCG.gameObject.SetActive(false); }); 
		
		// "none" from GetLastCompletedStageID marks a player with no completed stage.
		if (!Singleton<GameDataManager>.Instance.GetLastCompletedStageID().Equals("none")) {
			ContinueButton.SetActive(true);
		} 
		else {
			ContinueButton.SetActive(false);
		}
	}

	public void ExitApplication() {
		Application.Quit();
	}
	
	public void PlayGame() {
		if (Singleton<GameDataManager>.Instance.GetLastCompletedStageID().Equals("none")) {
			firstTimeInfo = Singleton<UITutorialSystem>.Instance.ShowTutorial(UITutorialSystem.TutorialType.FirstGameInfo, null);
			// If no info panel is shown, the first system loads at once; otherwise loading waits
			// until that panel is reported closed.
			if(firstTimeInfo != null) {
				GeneralHelperMethods.closedUIObject += HandlefirstTimeGameInfoClose;
			} else {
				LoadTutorialSystem();
			}
		}
		else {
			// Sets the system to preselect: the index of the planetary system that holds the last
			// completed stage.
			CurrentGame.psystemSelectPrompt = Singleton<PlanetSystemDetails>.Instance.GetPlanetarySystemIndex(Singleton<PlanetSystemDetails>.Instance.GetPlanetarySystemForStageID(
				Singleton<GameDataManager>.Instance.GetLastCompletedStageID()));
			Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Planetary_System_Select, true);
		}
	}

	void HandlefirstTimeGameInfoClose(GameObject obj) {
		// closedUIObject fires for any closed UI object, so only this panel counts; the handler
		// unsubscribes so it runs once.
		if(obj == firstTimeInfo) {
			firstTimeInfo = null;
			GeneralHelperMethods.closedUIObject -= HandlefirstTimeGameInfoClose;
			LoadTutorialSystem();
		}
	}

	void LoadTutorialSystem() {
		// New players start in the first planetary system in the list.
		CurrentGame.currentSystemID = Singleton<PlanetSystemDetails>.Instance.GetAllPlanetarySystems()[0].ID;
		Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Planetary_System, true);
	}
	
	public void SettingsMenu() {
		Singleton<GameManager>.Instance.OpenSettingMenu();
	}

	public void LoadSurvivalMode() {
		Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_SurvivalMode_Select, true);
	}
}
