using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UIProfile : MonoBehaviour,IReset {

	public static event Action questsOpened;

	public List<Toggle> profileTabs;
	public Toggle questToggle;
	public Text logInOutButtonText;

	private string logOut = "Log Out";
	private string logIn = "Log In";

	//update text on logged in state change
	private void OnEnable()
	{
		//set the login logout text button
		AssignButtonName();
		// The label is set at once because state changes that happen while disabled are not
		// received.
		GooglePlayConnection.ActionConnectionStateChanged += HandleActionConnectionStateChanged;

		//open quests menu when event arrives..
		GeneralHelperMethods.openQuestsMenu += HandleopenQuestsMenu;
	}

	private void OnDisable()
	{
		GooglePlayConnection.ActionConnectionStateChanged -= HandleActionConnectionStateChanged;
		GeneralHelperMethods.openQuestsMenu -= HandleopenQuestsMenu;
	}

	private void HandleopenQuestsMenu ()
	{
		OpenQuestsTab ();
	}

	private void HandleActionConnectionStateChanged (GPConnectionState obj)
	{
		AssignButtonName();
	}

	//check if logged in, assign name
	private void AssignButtonName()
	{
		if(GooglePlayConnection.CheckState())
			logInOutButtonText.text = logOut;
		else
			logInOutButtonText.text = logIn;

	}

	public void OpenQuestsTab()
	{
		// All tabs are switched off first, then the quest tab is turned on. questsOpened fires
		// after it is on.
		DisableAllTabs();
		questToggle.isOn = true;

		if(questsOpened != null)
			questsOpened();

	}

	//when profile item gets opent just make it point to the quests tab
	public void DisableAllTabs()
	{
		for(int i=0; i<profileTabs.Count; i++)
		{
			// allowSwitchOff must be true before isOn is set false, or the toggle group keeps one
			// tab on.
			profileTabs[i].group.allowSwitchOff = true;
			profileTabs[i].isOn = false;
		}
	}

	//reinitalize as profile item is disabled, instead of destroyed in code
	public void ResetToDefaults()
	{
		// Restores the first tab's group to always having one tab on, with that tab selected, for
		// the next reuse.
		profileTabs[0].group.allowSwitchOff = false;
		profileTabs[0].isOn = true;
	}

	public void CloseMenu()
	{
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
	}

	//update the play services login state
	public void LogInOutGooglePlus()
	{
		// Connecting counts as signed in, so a tap during connection disconnects instead of
		// starting a second sign-in.
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED || GooglePlayConnection.State == GPConnectionState.STATE_CONNECTING) {
			SA_Singleton<GooglePlayConnection>.Instance.Disconnect ();
		} else {
			Singleton<VELTEREL_GPlayServicesManager>.Instance.SignInAttempt ();
		}
	}


}
