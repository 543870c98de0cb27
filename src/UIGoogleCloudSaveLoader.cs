using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIGoogleCloudSaveLoader : MonoBehaviour {

	public GameObject SaveContainer;
	public Text noFoundText;

	private GameObject loadingScreen;
	private List<GameObject>saveObjects = new List<GameObject>();
	private static Action aic;

	/// <summary>
	/// Every subscription here is undone in OnDisable, so a pooled, inactive menu receives no
	/// events.
	/// </summary>
	private void OnEnable()
	{
		UIGoogleCloudSaveItem.loadSave += HandleloadSave;
		UIGoogleCloudSaveItem.saveItemDeleted += HandlesaveItemDeleted;
		VELTEREL_CloudSaveManager.cloudSaveSuccessful += HandlecloudSaveSuccessful;
		VELTEREL_CloudSaveManager.latestSavesLoaded += HandlelatestSavesLoaded;
	}

	private void OnDisable()
	{
		UIGoogleCloudSaveItem.loadSave -= HandleloadSave;
		UIGoogleCloudSaveItem.saveItemDeleted -= HandlesaveItemDeleted;
		VELTEREL_CloudSaveManager.cloudSaveSuccessful -= HandlecloudSaveSuccessful;
		VELTEREL_CloudSaveManager.latestSavesLoaded -= HandlelatestSavesLoaded;
		GooglePlaySavedGamesManager.ActionGameSaveResult -= HandleActionGameSaveResult;
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= HandleActionGameSaveLoaded;
	}

	private void HandlelatestSavesLoaded ()
	{
		LoadUpdatedSaves ();
	}

	//on an item with this script is deleted remove it from the list
	private void HandlesaveItemDeleted (GameObject saveItem)
	{
		// A row not in the list is ignored, but the empty text is still rechecked.
		if (saveObjects.Contains (saveItem))
			saveObjects.Remove (saveItem);

		CheckForNoSaves ();
	}

	//on server save completion
	private void HandlecloudSaveSuccessful (GP_Snapshot snapShot)
	{
		RefreshSaves ();
	}

	//on load of linked save show loading screen. Upon load, complete server save load(see also CloudSaveManager). and actually load the save
	private void HandleloadSave (string saveTitle)
	{
		// Cancel only unsubscribes. The load request already sent is not stopped, and a later
		// result is ignored.
		GameObject loadingscreen = ShowLoadingScreen();
		loadingscreen.GetComponent<UILoadingCanvasWithCancel>().Initialize(delegate() {
			GooglePlaySavedGamesManager.ActionGameSaveLoaded -= HandleActionGameSaveLoaded;
		});

		GooglePlaySavedGamesManager.ActionGameSaveLoaded += HandleActionGameSaveLoaded;

	}

	private void HandleActionGameSaveLoaded (GP_SpanshotLoadResult result)
	{
		// The overlay is closed and the handler unsubscribed before the snapshot is applied, so
		// only the first result is handled.
		CloseLoadingScreen();
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= HandleActionGameSaveLoaded;

		if(result.IsSucceeded)
		{
			Singleton<VELTEREL_CloudSaveManager>.Instance.LoadSnapshotDetailsOverCurrentSave(result.Snapshot);
		}
	}

	//on completion of a save to the server.
	private void HandleActionGameSaveResult (GP_SpanshotLoadResult result)
	{
		// Answers CreateNewSave. The list is not reloaded here, so the new save is added at the
		// top by hand.
		GooglePlaySavedGamesManager.ActionGameSaveResult -= HandleActionGameSaveResult;

		CloseLoadingScreen ();

		if (result.IsSucceeded) {
				Singleton<UISystem>.Instance.OpenPopUpInfo ("Saved Successfully!");
				//alas we will have to manually update the list when save succeeds
				CreateNewSaveEntry (result.Snapshot.meta, true);
		} else {
				Singleton<UISystem>.Instance.OpenPopUpInfo ("Save Failed!");
		}
	}

	private void CreateNewSaveEntry (GP_SnapshotMeta meta, bool addToFirst = false)
	{
		GameObject save = Singleton<GeneralPool>.Instance.getItemFromPool (Tags.GameTags.UI, "UIGoogleCloudSaveItem");
			// The pool may return null. Then no row is added, but the empty text is still updated.
			if (save != null) {
			save.GetComponent<UIGoogleCloudSaveItem> ().Initalize (meta);
			save.transform.SetParent (SaveContainer.transform);
			save.transform.localScale = Vector3.one;

			if (addToFirst)
				save.transform.SetAsFirstSibling ();

				saveObjects.Add (save);
		}

		CheckForNoSaves ();
	}

	/// <summary>
	/// The cancel callback does nothing, so cancelling only hides the overlay and the save result
	/// is still handled.
	/// </summary>
	private GameObject ShowLoadingScreen (string uiText, string buttonText)
	{
		loadingScreen = Singleton<GeneralPool>.Instance.getItemFromPool (Tags.GameTags.UI, "LoadingCanvasWithCancel");
		loadingScreen.GetComponent<UILoadingCanvasWithCancel> ().Initialize (delegate {
		}, uiText, buttonText);

		return loadingScreen;
	}

	/// <summary>
	/// Overlay with its default texts. The caller sets the cancel callback.
	/// </summary>
	private GameObject ShowLoadingScreen ()
	{
		loadingScreen = Singleton<GeneralPool>.Instance.getItemFromPool (Tags.GameTags.UI, "LoadingCanvasWithCancel");
		
		return loadingScreen;
	}
	private void CloseLoadingScreen ()
	{
		// The field is cleared after pooling, so a second close call does nothing.
		if (loadingScreen != null) {
			Singleton<GeneralPool>.Instance.returnItemToPool (loadingScreen);
			loadingScreen = null;
		}
	}

	//if no saves show text
	private void CheckForNoSaves ()
	{
		if (saveObjects.Count == 0) {
			noFoundText.gameObject.SetActive (true);
		} else {
			noFoundText.gameObject.SetActive (false);
		}
	}

	//return all the save UI objects to the pool
	private void RemoveAllEntries ()
	{
		// The list is not cleared here, so every caller clears it right after.
		for (int i = 0; i < saveObjects.Count; i++) {
			Singleton<GeneralPool>.Instance.returnItemToPool (saveObjects [i]);	
		}
	}


	private void LoadUpdatedSaves ()
	{
		// Works on a copy, so later changes to the manager's list do not affect the rebuild.
		LoadSaves (new List<GP_SnapshotMeta> (SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves));
	}

	public void LoadSaves (List<GP_SnapshotMeta> snapshots)
	{
		// An empty snapshot list leaves no rows and shows the no-saves text.
		RemoveAllEntries ();
		saveObjects.Clear ();

		// create new saveUI item for each snapshot
		for (int i = 0; i < snapshots.Count; i++) {
			CreateNewSaveEntry (snapshots [i]);	
		}

		CheckForNoSaves ();
	}

	//adding a refresh option within the save buttons
	public void RefreshSaves ()
	{
				Singleton<VELTEREL_CloudSaveManager>.Instance.RefreshAndUpdateSaves ();
	}

	//only used by the new save button
	public void CreateNewSave ()
	{
		ShowLoadingScreen ("Saving...", "Hide");

		//register to an event which gives the save result 
		GooglePlaySavedGamesManager.ActionGameSaveResult += HandleActionGameSaveResult;
		Singleton<VELTEREL_CloudSaveManager>.Instance.CreateNewUserSave ();
	}

	public void CloseMenu()
	{
		RemoveAllEntries ();
		saveObjects.Clear ();
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
	}

}
