using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class deals with the XP bar that gets filled when the player trackes their progression
/// </summary>
public class XPBarScript : MonoBehaviour
{
	public Slider XPBar;
	public Text LevelText;
	public Text CurrentXPText;
	public Text RequiredXPText;
	
	private int currLevel;
	private int currLevelXP;
	private int nextLevelXP;
	private int newCurrXPBuffer;
	private int newNextLevelXPBuffer;
	private AudioSource source;

	void OnEnable()
	{
		ProgressionManager.updateXPPoints += HandleupdateXPPoints;
		
		Soomla.Store.norlavia.StoreInfoLocal.storeInfoLocalInitComplete += HandlestoreInfoLocalInitComplete;
		// Refresh now if progression is ready; otherwise wait for the store init event.
		if(ProgressionManager.Instance.initialized)
		{
			Refresh();
		}
	}
	
	void OnDisable()
	{
		ProgressionManager.updateXPPoints -= HandleupdateXPPoints;
		
		Soomla.Store.norlavia.StoreInfoLocal.storeInfoLocalInitComplete -= HandlestoreInfoLocalInitComplete;

		// Stops any looping fill sound when the bar is hidden.
		AudioManager.Instance.StopAudioSource(source, 0.5f);
		source = null;
	}
	
	void HandlestoreInfoLocalInitComplete()
	{
		Refresh();
	}
	
	void HandleupdateXPPoints()
	{
		// A fill still running from an earlier update is dropped; this one takes over from the bar's value.
		LeanTween.cancel(gameObject);

		// Take a back up of the new values
		newCurrXPBuffer = ProgressionManager.Instance.CurrLevelXP;
		
		// Buffered because OnLevelChange applies these only after the first fill tween ends.
		newNextLevelXPBuffer  = ProgressionManager.Instance.NextLevelXP;

		// stop the dummy source as it is no longer needed
		AudioManager.Instance.StopAudioSource(source, 0.1f);
		// The previous looping source is stopped first, so only one fill sound plays at a time.
		source = null;

		source = AudioManager.Instance.PlayAudioClip("ui_select_2", 0.15f, true, false, LeanTweenType.linear);
		
		// see if both levels are same or not.
		if(nextLevelXP != newNextLevelXPBuffer)
		{
			// if they are not the same, lerp the remaining difference and then set the level and XP values
			
			LeanTween.value (gameObject, SetXPBarValue, XPBar.value, nextLevelXP, 2f).setOnComplete(OnLevelChange);
		}
		else
		{
			// if they are same, simply lerp the difference in the same level
			LeanTween.value (gameObject, SetXPBarValue, XPBar.value, newCurrXPBuffer, 2f).setOnComplete(()=>{
				
				AudioManager.Instance.StopAudioSource(source, 0.5f);
				source = null;
			});
		}
	}
	
	private void SetXPBarValue(float value)
	{
		XPBar.value = value;
		
		// Displayed XP is truncated to a whole number.
		CurrentXPText.text = ((int) value).ToString();
	}
	
	private void OnLevelChange()
	{
		// set the current level
		currLevel = ProgressionManager.Instance.CurrLevel;
		LevelText.text = currLevel.ToString();
		
		// Raised after the new level number is shown.
		ProgressionManager.Instance.LevelUpEvent(currLevel);
		
		// set the buffer values again as the currLevelXP and nextLevelXP have changed.
		currLevelXP = newCurrXPBuffer;
		nextLevelXP = newNextLevelXPBuffer;

		// set the XP Bar values
		XPBar.minValue = 0;
		XPBar.maxValue = newNextLevelXPBuffer;
		XPBar.value = XPBar.minValue;		
		
		// update the texts
		CurrentXPText.text = currLevelXP.ToString();
		RequiredXPText.text = nextLevelXP.ToString();
		
		// Reads CurrLevelXP live at this point, not newCurrXPBuffer.
		LeanTween.value(gameObject, SetXPBarValue, 0, ProgressionManager.Instance.CurrLevelXP, 2f).setOnComplete(()=>{
			
			AudioManager.Instance.StopAudioSource(source, 0.1f);
			source = null;
		});
	}
	
	void Start () 
	{
		// OnEnable already ran Refresh if progression was ready; this repeats it.
		if(ProgressionManager.Instance.initialized)
		{
			Refresh();
		}
	}
	
	// Pull up the latest parameters from the data manager / progression manager
	private void Refresh()
	{
		// get the current level and XP
		currLevel = ProgressionManager.Instance.CurrLevel;
		currLevelXP = ProgressionManager.Instance.CurrLevelXP;
		nextLevelXP = ProgressionManager.Instance.NextLevelXP;
		
		// set the XP Bar values
		XPBar.minValue = 0;
		XPBar.maxValue = nextLevelXP;
		XPBar.value = currLevelXP;
		
		// update the texts
		LevelText.text = currLevel.ToString();
		CurrentXPText.text = currLevelXP.ToString();
		RequiredXPText.text = nextLevelXP.ToString();
	}
}
