/*
 * Shows one cloud save snapshot as a list entry. Initalize stores the snapshot metadata, rebuilds
 * pooled detail rows from its description and shows its play time. The description is split on
 * VELTEREL_CloudSaveManager.SDSep into entries, and each entry is then split on SDSepIDs into an
 * ID and a value. Load, delete and overwrite each open a pooled confirm popup and act only when it
 * is confirmed. They raise static events that the list of saves uses to react.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UIGoogleCloudSaveItem : MonoBehaviour
{

		public delegate void SaveItemEvent (string saveTitle);
		/// <summary>
		/// Raised with the snapshot title before the load request, so a listener can subscribe to
		/// the load result before it arrives.
		/// </summary>
		public static event SaveItemEvent loadSave;

		public delegate void SaveItemObjectEvent (GameObject saveItem);
		/// <summary>
		/// Carries this entry's GameObject; raised on a confirmed delete and on a successful
		/// overwrite so the list can drop the entry.
		/// </summary>
		public static event SaveItemObjectEvent saveItemDeleted;

		public Text SaveDetailsText;
		public Text PlayTimeText;
		public GameObject DetailsContainer;

		private Color col;

		/// <summary>
		/// Its Title names the snapshot for load and delete, and the whole object is passed on for
		/// an overwrite.
		/// </summary>
		private GP_SnapshotMeta meta;
		/// <summary>
		/// Pooled detail rows owned by this entry; ResetDetails hands them back.
		/// </summary>
		private List<GameObject> detailsObjects = new List<GameObject> ();

		/// <summary>
		/// Details are reset first so a reused pooled entry does not keep the previous snapshot's
		/// rows.
		/// </summary>
		public void Initalize (GP_SnapshotMeta sm)
		{
				meta = sm;
				ResetDetails ();
				FormatAndLoadDetails (sm.Description);
				PlayTimeText.text = FormatPlaytime (sm.TotalPlayedTime);
		}

		//details are of format: details-> Currency,Consumables
		private void FormatAndLoadDetails (string descr)
		{
			// StringSplitOptions.None keeps empty entries, so an empty description still gives one
			// empty entry, which becomes a blank one-part text row.
			string[] processedDetails = descr.Split (new string[]{VELTEREL_CloudSaveManager.SDSep}, StringSplitOptions.None);

			for (int i = 0; i < processedDetails.Length; i++) {
				ProcessAndAddCurrencyDetails (processedDetails [i].Split (new string[]{VELTEREL_CloudSaveManager.SDSepIDs}, StringSplitOptions.None));
			}
		}
		//split again each item details, here: Currency,Consumables->2 parts
		private void ProcessAndAddCurrencyDetails (string[] details)
		{
				// Only one-part and two-part entries add a row; an entry with two or more SDSepIDs
				// separators splits into three or more parts and is skipped.
				if(details.Length == 2)
				{
				// we have currencies with description so load those with this style.
					if(Singleton<Soomla.Store.norlavia.StoreInfoLocal>.Instance.DoesVirtualCurrncyExist(details[0]))
					{
						GameObject uiTextWithIcon = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UITextWithIcon");
						uiTextWithIcon.GetComponent<UITextWithIcon>().Initialize(details[0],details[1],Color.white,VELTEREL_Strings.GetDescriptionForID(details[0]));
						// SetParent keeps the world scale by default, so the local scale is set
						// back to one after parenting; the same applies to the other rows.
						uiTextWithIcon.transform.SetParent(DetailsContainer.transform);
						uiTextWithIcon.transform.localScale = Vector3.one;
						detailsObjects.Add(uiTextWithIcon);
					}
					else
					{
						// or load currency without icon
						GameObject uiText =  Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI,"UIText");
						// A two-part entry whose ID is not a known virtual currency is shown as
						// plain "ID : value" text.
						uiText.GetComponent<UIText>().Initialize(details[0] + " : " + details[1],20,new Color(),false);	
						uiText.transform.SetParent(DetailsContainer.transform);
						uiText.transform.localScale = Vector3.one;
						detailsObjects.Add(uiText);
					}
				}
			//if we have a single item without details, like Agent file -> 1 part
				else if(details.Length == 1)
				{
						GameObject uiText = Singleton<GeneralPool>.Instance.getItemFromPool (Tags.GameTags.UI, "UIText");
						uiText.GetComponent<UIText> ().Initialize (details [0], 20, new Color (), false);
						uiText.transform.SetParent (DetailsContainer.transform);
						uiText.transform.localScale = Vector3.one;
						detailsObjects.Add (uiText);
				}
		}

		/// <summary>
		/// Returns every detail row to the pool and empties the list, leaving the container ready
		/// for a new snapshot.
		/// </summary>
		private void ResetDetails ()
		{
				for (int i = 0; i < detailsObjects.Count; i++) {
						Singleton<GeneralPool>.Instance.returnItemToPool (detailsObjects [i]);
				}

				detailsObjects.Clear ();
		}

		//formatting time
		private string FormatPlaytime (long seconds)
		{
				float floatsec = (float)seconds;
				string formattedTime;

				// Example: 3599 seconds gives "59 mins" because the int cast truncates, and 9000
				// seconds gives "2.5 hrs".
				if (seconds < 7200) {
						//if less than 2 hours show in minutes
						formattedTime = ((int)(floatsec / 60)).ToString () + " mins";
				} else {
						//if more than 2 hours show in hrs
						formattedTime = (floatsec / 3600).ToString ("F1") + " hrs";
				}

				return formattedTime;
		}

		public void LoadSave ()
		{
				GameObject confirmPopup = Singleton<GeneralPool>.Instance.getItemFromPool (Tags.GameTags.UI, "PopUpConfirm");
				// Declining does nothing here; the callback acts only when isConfirm is true.
				confirmPopup.GetComponent<PopUpHelper> ().Initialize ("Current Save Will Be overwritten. Load Save?", (bool isConfirm) => {
						if (isConfirm) {
								if (loadSave != null)
										loadSave (meta.Title);
					
								SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName (meta.Title);
						}
				});
		}

		public void DeleteSave ()
		{
				GameObject confirmPopup = Singleton<GeneralPool>.Instance.getItemFromPool (Tags.GameTags.UI, "PopUpConfirm");
				// On confirm, the event is raised first, then the remote delete is requested by
				// title. The entry goes back to the pool at once, without waiting for the delete
				// result.
				confirmPopup.GetComponent<PopUpHelper> ().Initialize ("Delete Save permanently?", (bool isConfirm) => {
						if (isConfirm) {
								if (saveItemDeleted != null)
										saveItemDeleted (gameObject);

								SA_Singleton<GooglePlaySavedGamesManager>.Instance.DeleteSpanshotByName (meta.Title);
								Singleton<GeneralPool>.Instance.returnItemToPool (gameObject);
						}
				});
		}

		public void OverwriteSave ()
		{
				GameObject confirmPopup = Singleton<GeneralPool>.Instance.getItemFromPool (Tags.GameTags.UI, "PopUpConfirm");
				confirmPopup.GetComponent<PopUpHelper> ().Initialize ("OverWrite Save?", (bool isConfirm) => {
						if (isConfirm) {

								// The handler is subscribed just before the overwrite so it
								// catches the save result; it unsubscribes itself on the first
								// result.
								GooglePlaySavedGamesManager.ActionGameSaveResult += HandleActionGameSaveResult;
								Singleton<VELTEREL_CloudSaveManager>.Instance.OverwriteSave (meta);
						}
				});
		}

		private void HandleActionGameSaveResult (GP_SpanshotLoadResult result)
		{
				GooglePlaySavedGamesManager.ActionGameSaveResult -= HandleActionGameSaveResult;

					// On success the entry removes itself as if deleted; on failure it stays in
					// the list unchanged.
					if (result.IsSucceeded) {
							if (saveItemDeleted != null)
									saveItemDeleted (gameObject);

							Singleton<GeneralPool>.Instance.returnItemToPool (gameObject);
					}
		
		}
}
