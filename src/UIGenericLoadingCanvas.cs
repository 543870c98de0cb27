/*
 * Shows a caller-supplied message on a loading canvas; ResetToDefaults puts back "Loading..." for
 * reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGenericLoadingCanvas : MonoBehaviour,IReset 
{
		
		public Text uiText;
		private string defaultText = "Loading...";

		public void Initialize(string displayText)
		{
			uiText.text = displayText;
		}

		public void ResetToDefaults()
		{
			uiText.text = defaultText;
		}
}
