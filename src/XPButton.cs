using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class handles the functionalities of the XP button that is visible on the home page.
/// </summary>
public class XPButton : MonoBehaviour 
{
	public Text LevelText;

	void OnEnable()
	{
		ProgressionManager.updateXPPoints += HandleupdateXPPoints;
		
		// Refreshes on enable because level changes are not received while disabled.
		UpdateLevelInfo();
	}
	
	void OnDisable()
	{
		ProgressionManager.updateXPPoints -= HandleupdateXPPoints;
	}

	void HandleupdateXPPoints ()
	{
		UpdateLevelInfo();
	}
	
	private void UpdateLevelInfo()
	{
		LevelText.text = ProgressionManager.Instance.CurrLevel.ToString();
	}
	
	// open up the profile
	public void OpenProfileMenu()
	{
		// Load UI Profile
		Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIProfile");
	}
}
