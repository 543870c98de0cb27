/*
 * Fills StatsContainer with a pooled UIGameStat row for each visible game stat, handling one stat
 * per frame. Each enable first stops any build still running and returns the previous rows to the
 * pool, so a reopened menu does not show duplicate rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameStatsLoader : MonoBehaviour {

	public GameObject StatsContainer;
	private List<GameObject> uiStatsList = new List<GameObject>();

	private void OnEnable()
	{
		// Stops a build left over from an earlier enable so two coroutines never add rows at the
		// same time.
		StopAllCoroutines();
		ResetStatsMenu();
		StartCoroutine(Initialize());
	}

	private IEnumerator Initialize()
	{
		List<GameStat> allStats = Singleton<GameDataManager>.Instance.GetGameStatsList();

		for(int i=0; i<allStats.Count; i++)
		{
			if(allStats[i].IsVisible)
			{
				GameObject uistat = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIGameStat");
				UIGameStat stat = uistat.GetComponent<UIGameStat>();

				// Total play time is shown as formatted text instead of the raw count.
				if(allStats[i].ID.Equals("STAT_TOTAL_PLAY_TIME"))
				{
					string formattedTime = FormatTotalPlayTime(allStats[i].Count);
					stat.Initialize(allStats[i].Description, formattedTime);
				}
				else
				{
					stat.Initialize(allStats[i]);
				}

				uistat.transform.SetParent(StatsContainer.transform);
				uistat.transform.localScale = Vector3.one;

				uiStatsList.Add(uistat);
			}

			// Yields after every stat, visible or not, which spreads the work over frames.
			yield return null;
		}
	}

	private string FormatTotalPlayTime(int seconds)
	{
		float floatsec = (float)seconds;
		string formattedTime;

		// Example: 5400 seconds gives "90 mins" and 9000 seconds gives "2.5 hrs".
		if(seconds < 7200)
		{
			//if less than 2 hours show in minutes
			 formattedTime = ((int)(floatsec / 60)).ToString() + " mins";
		}
		else
		{
			//if more than 2 hours show in hrs
			formattedTime = (floatsec / 3600).ToString("F1") + " hrs";
		}

		return formattedTime;
	}

	public void ResetStatsMenu()
	{
		for(int i=0; i<uiStatsList.Count; i++)
		{
			Singleton<GeneralPool>.Instance.returnItemToPool(uiStatsList[i]);
		}

		uiStatsList.Clear();
	}

}
