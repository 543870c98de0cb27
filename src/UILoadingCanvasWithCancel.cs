/*
 * A loading overlay whose Cancel runs an optional callback, then returns the canvas to the pool.
 * ResetToDefaults restores the default texts and drops the callback, so a reused canvas never runs
 * an earlier caller's action.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UILoadingCanvasWithCancel : MonoBehaviour,IReset {

	public Text UIText;
	public Text ButtonText;
	
	private System.Action cancelCallback;
	private string defaultUIText = "Loading...";
	private string defaultButtonText = "Cancel";

	/// <summary>
	/// Leaves both texts as they are.
	/// </summary>
	public void Initialize(System.Action callback)
	{
		cancelCallback = callback;
	}

	public void Initialize(System.Action callback , string uitext, string buttonText)
	{
		cancelCallback = callback;
		UIText.text = uitext;
		ButtonText.text = buttonText;
	}

	public void Cancel()
	{
		if(cancelCallback != null)
			cancelCallback();

		Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
	}

	public void ResetToDefaults()
	{
		UIText.text = defaultUIText;
		ButtonText.text = defaultButtonText;
		cancelCallback = null;
	}

}
