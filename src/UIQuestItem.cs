/*
 * Shows one quest as a pooled list row with its title, time left, a reward card parsed from JSON
 * reward data, progress once accepted, and a button that depends on the quest state. ProcessQuest
 * sets the button's label, colour and single click listener for each state. Only an open quest's
 * button accepts the quest; the other handled states open the quests UI. While enabled, the row
 * listens for accepted quests and refreshes itself when the accepted quest's Id matches its own.
 * ResetToDefaults clears the listeners and progress and returns the reward cards to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UIQuestItem : MonoBehaviour, IReset {

	public GameObject RewardsContainer;
	public Button QuestButton;
	public RawImage icon;
	public Text Title;
	public Text TimeStampText;
	public Text ButtonText;
	public Text ProgressText;

	private Action clickListener;
	private GP_Quest associatedQuest;
	private string InProgress = "In Progress";
	private string Failed = "Failed";
	private string Ended = "Ended";
	private string Accept = "Accept";
	private string Completed = "Completed";
	private string Upcoming = "Upcoming";
	private string Left = " Left";


	/// <summary>
	/// Reward cards taken from the pool for this row, returned in ResetToDefaults.
	/// </summary>
	private List<GameObject> rewardObjs = new List<GameObject>();
	
	private void OnEnable()
	{
		SA_Singleton<GooglePlayQuests>.Instance.OnQuestsAccepted += OnQuestAccepted;
	}
	private void OnDisable()
	{
		SA_Singleton<GooglePlayQuests>.Instance.OnQuestsAccepted -= OnQuestAccepted;
	}

	private void OnQuestAccepted (GP_QuestResult result)
	{
		Debug.Log ("On Quest accept");

		// Matched by Id because the result carries a fresh quest object. Replacing associatedQuest
		// keeps later AcceptQuest calls on the current data.
		if(result.quest.Id.Equals(associatedQuest.Id))
		{
			associatedQuest = result.quest;
			ProcessProgressText(result.quest);
			
			//need to refresh the quest state too along with progress
			ProcessQuest(result.quest);
		}
	}

	public void Initialize (GP_Quest quest)
	{
		// Cleared first because ProcessProgressText writes only for accepted quests, which leaves
		// the text empty for every other state.
		ProgressText.text = string.Empty;
		associatedQuest = quest;
		Title.text = quest.Name;

		ProcessQuest (quest);

		// Upcoming quests show no time; every other state shows the time left until EndTimestamp.
		if(quest.state != GP_QuestState.STATE_UPCOMING)
			ProcessTimestamp (quest.EndTimestamp);
		else
			{
			TimeStampText.text = string.Empty;
			}

		// RewardData bytes are decoded as UTF-8 into the JSON string that ProcessReward parses.
		ProcessReward(System.Text.Encoding.UTF8.GetString(quest.RewardData));

		//only incharge of showing progress when a quest is accepted
		ProcessProgressText(quest);
	}

	//1 sec in unix timestamp is 1000, sec has be acquired by dividing 
	private void ProcessTimestamp (long timestamp)
	{
		DateTime dt = ConvertFromUnix (timestamp);
		// The int cast truncates toward zero, so 30.9 minutes gives 30 and -0.5 gives 0, which
		// shows Ended.
		int minutes = (int)dt.Subtract (System.DateTime.Now).TotalMinutes;
		if (minutes <= 0) {
			TimeStampText.text = Ended;
		} else {
			TimeStampText.text = GetFormattedTextForTime (minutes);
		}
	}

	private string GetFormattedTextForTime (int minutes)
	{
		string formattedText;

		// Example: 90 gives "90 mins Left", 179 gives "2 hrs Left" by integer division, 2879 gives
		// "47 hrs Left" and 4320 gives "3 days Left".
		if (minutes < 120) {
			formattedText = minutes + " mins" + Left;
		} else if (minutes >= 120 && minutes < 2880) {
			formattedText = (minutes / 60) + " hrs" + Left;	//hours
		} else {
			formattedText = (minutes / 1440) + " days" + Left;//days
		}

		return formattedText;
	}

	//convert from unix time to local time
	private DateTime ConvertFromUnix (long milliseconds)
	{
		System.DateTime dtDateTime = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// milliseconds / 1000 is long integer division, so 1500 ms becomes 1 second. The result is
		// converted to local time so it can be compared with DateTime.Now.
		dtDateTime = dtDateTime.AddSeconds (Convert.ToDouble (milliseconds / 1000)).ToLocalTime ();
		return dtDateTime;
	}

	//rewards are always sent in json..
    // Description. Details of VG. See server for variable names
	private void ProcessReward (string jsonData)
	{
		// Reads the reward ID from the "id" key and the count from the "value" key.
		SimpleJSON.JSONNode j = SimpleJSON.JSON.Parse (jsonData);
		string rewardName = j["id"].Value;
		int count = j["value"].AsInt;
		
		// Each call adds one reward card, tracked in rewardObjs for later pooling.
		GameObject newCard = Singleton<GeneralPool>.Instance.getItemFromPool (Tags.GameTags.UI, "RewardCard");
		newCard.GetComponent<RewardCard>().Initialize(rewardName, count.ToString());
		newCard.transform.SetParent (RewardsContainer.transform);
		newCard.transform.localScale = Vector3.one;

		rewardObjs.Add(newCard);
	}

	private void ProcessProgressText (GP_Quest quest)
	{
		// Only accepted quests show progress, for example "3 / 10".
		if(quest.state == GP_QuestState.STATE_ACCEPTED)
			ProgressText.text = quest.CurrentProgress + " / " + quest.TargetProgress;
	}

	private void ProcessQuest (GP_Quest quest)
	{
		// A state not listed here leaves the button's text, colour and listener as they were.
		switch (quest.state) {

			case GP_QuestState.STATE_ACCEPTED:
					ButtonText.text = InProgress;
					ButtonText.color = Color.yellow;
					// Removing the listeners before adding one keeps exactly one click listener
					// when a row is reinitialised or refreshed by OnQuestAccepted.
					QuestButton.onClick.RemoveAllListeners ();
					QuestButton.onClick.AddListener (() => {
						ShowQuestsUI();
					});
			break;

                // for all these open just launches the google quest menu
			case GP_QuestState.STATE_UPCOMING:
					ButtonText.text = Upcoming;
					ButtonText.color = Color.grey;
					QuestButton.onClick.RemoveAllListeners ();
					QuestButton.onClick.AddListener (() => {
					ShowQuestsUI();
					});
				break;

			// This is the only state whose button accepts the quest instead of opening the quests
			// UI.
			case GP_QuestState.STATE_OPEN:
					ButtonText.text = Accept;
					ButtonText.color = Color.green;
					QuestButton.onClick.RemoveAllListeners ();
					QuestButton.onClick.AddListener (() => {
							AcceptQuest ();
					});

				break;

			case GP_QuestState.STATE_EXPIRED:
					ButtonText.text = Ended;
					ButtonText.color = Color.red;
					QuestButton.onClick.RemoveAllListeners ();
					QuestButton.onClick.AddListener (() => {
							ShowQuestsUI ();
					});

				break;

			case GP_QuestState.STATE_FAILED:
					ButtonText.text = Failed;
					ButtonText.color = Color.red;
					QuestButton.onClick.RemoveAllListeners ();
					QuestButton.onClick.AddListener (() => {
							ShowQuestsUI ();
					});

				break;

			case GP_QuestState.STATE_COMPLETED:
					ButtonText.text = Completed;
					ButtonText.color = Color.grey;
					QuestButton.onClick.RemoveAllListeners ();
					QuestButton.onClick.AddListener (() => {
							ShowQuestsUI ();
					});

				break;
		}
	}

	public void AcceptQuest()
	{
		SA_Singleton<GooglePlayQuests>.Instance.AcceptQuest(associatedQuest.Id);
	}

	public void ShowQuestsUI()
	{
		SA_Singleton<GooglePlayQuests>.Instance.ShowQuests();
	}

	public void ResetToDefaults()
	{
		// The colour is reset because ProcessQuest colours the text by state.
		ButtonText.color = Color.white;

		QuestButton.onClick.RemoveAllListeners();
		ProgressText.text = string.Empty;
		// Reward cards go back to the pool and the list is cleared, so the next Initialize starts
		// with no cards.
		for(int i=0; i<rewardObjs.Count; i++)
		{
			Singleton<GeneralPool>.Instance.returnItemToPool(rewardObjs[i]);
		}

		rewardObjs.Clear();
	}

}
