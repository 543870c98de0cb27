/*
 * Shows the survival-mode end-of-session summary. On enable it subscribes to UIAnimator's
 * completion event, sets the difficulty label and background colour, and locks input. When
 * UIAnimator reports that this object's animation has finished, ProcessScores counts the figures
 * up over two seconds. At the same time the GiveRewards coroutine grants the session rewards,
 * lists them as pooled cards and then unlocks input. ResetToDefaults returns the cards to the pool
 * and blanks the labels so the menu can be shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Soomla;

public class SM_LevelEndMenu : MonoBehaviour, IReset
{
	public CanvasGroup cg;
	public GameObject RewardsContainerObject;
	public Text DifficultyText;
	public Text TotalScoreText;
	public Text BestScoreText;
	public Text XPEarnedText;
	public Text EnemiesDestroyedText;
	public Text TimeSurvivedText;
	public GameObject NewBestObject;
	public RawImage BG;

	void OnEnable()
	{
		// The handler is removed in OnDisable, so a hidden menu does not react to other objects'
		// animations.
		UIAnimator.animComplete += HandleanimComplete;

		ProcessStageDetails ();
		// Input stays locked until GiveRewards reaches its end.
		cg.interactable = false;

	}

	void OnDisable()
	{
		UIAnimator.animComplete -= HandleanimComplete;
	}

	void HandleanimComplete (GameObject obj)
	{
		// animComplete is raised for any animated object, so only this menu's own animation starts
		// the score and reward sequence.
		if (obj == gameObject) {
			cg.interactable = false;
			ProcessScores ();
			StartCoroutine (GiveRewards ());
		}
	}

	IEnumerator GiveRewards()
	{
		// Waiting 2.2 s lets the 2 s count-up tweens in ProcessScores finish before reward cards
		// start to appear.
		yield return new WaitForSeconds (2.2f);

		// Rewards are granted before the list is read for display.
		SurvivalModeManager.Instance.GiveRewardsForCurrentSession ();

		List<VirtualItemReward> virtualRewards = SurvivalModeManager.Instance.GetRewardsForCurrentSession ();
		for (int i = 0; i < virtualRewards.Count; i++) {
			
			// Zero-amount rewards get no card, and each card is delayed by 0.2 s. Three nonzero
			// rewards therefore add 0.6 s after the initial wait.
			if (virtualRewards [i].Amount > 0) {

				yield return new WaitForSeconds (0.2f);
				GameObject rewardCard = GeneralPool.Instance.getItemFromPool (Tags.GameTags.UI, "RewardCard");
				rewardCard.transform.SetParent (RewardsContainerObject.transform);
				// SetParent keeps world scale by default, so the local scale is set back to one
				// under the container.
				rewardCard.transform.localScale = Vector3.one;
				rewardCard.GetComponent<RewardCard> ().Initialize (virtualRewards [i]);

				AudioManager.Instance.PlayAudioClip ("generic_bullet", 0.4f);
			}
		}
		RewardSystem.Instance.RetrieveRewardBonuses ();

		// The play count is incremented before it is tested below.
		GameStatistics.Instance.LogIncreasingStat ("STAT_SURVIVAL_PLAY_COUNT", 1);

		cg.interactable = true;

		// An interstitial is shown whenever the incremented count is even. If the stored count was
		// 3, it becomes 4 and the ad shows; at 5 it does not.
		if (GameStatistics.Instance.GetStatValue ("STAT_SURVIVAL_PLAY_COUNT") % 2 == 0) {
			VELTEREL_AdManager.Instance.ShowInterstitialAd ();
		}


	}

	void ProcessStageDetails()
	{
		// set difficulty text
		DifficultyText.text = DifficultyLevel.TagValues[(int)CurrentGame.currentDifficultyChosen];

		SurvivalModeParams levelParams = SurvivalModeManager.Instance.GetParamsForDifficulty (CurrentGame.currentDifficultyChosen);
		BG.color = levelParams.col;
	}


	void ProcessScores()
	{
		int currentSessionScore = SurvivalModeManager.Instance.GetCurrentSessionScore ();
		int bestScore = SurvivalModeManager.Instance.GetBestScore ();
		int xp = SurvivalModeManager.Instance.XPBuffer;
		int enemiesDestroyed = SurvivalModeManager.Instance.EnemiesDestroyed;
		int timeSurvived = SurvivalModeManager.Instance.TotalTimeSurvived;

		// Each tween runs from 0 to its final value over 2 s and writes the truncated integer. For
		// example, 1234.7 is shown as 1234.
		LeanTween.value (gameObject, (float val) => {
			TotalScoreText.text = ((int)val).ToString();
		},
			0, currentSessionScore, 2f);

		LeanTween.value (gameObject, (float val) => {
			BestScoreText.text = ((int)val).ToString();
		},
			0, bestScore, 2f);

		LeanTween.value (gameObject, (float val) => {
			XPEarnedText.text = ((int)val).ToString();
		},
			0, xp, 2f);

		LeanTween.value (gameObject, (float val) => {
			EnemiesDestroyedText.text = ((int)val).ToString();
		},
			0, enemiesDestroyed, 2f);

		LeanTween.value (gameObject, (float val) => {
			TimeSurvivedText.text = ((int)val).ToString() + " secs";
		},
			0, timeSurvived, 2f);
		
		// The returned source is kept so the looping UI sound can be stopped when counting ends.
		var src = AudioManager.Instance.PlayAudioClip ("ui_select_2", 0.2f, true);
		// This tween drives no value. It only acts as a 2 s timer that ends with the count-ups,
		// then stops the sound and checks for a new best.
		LeanTween.value (gameObject, 0f, 1f, 2f).setOnComplete (
			() => {
				AudioManager.Instance.StopAudioSource (src);
				CheckNewBest();
			}
		);

	}

	private void CheckNewBest()
	{
		if (SurvivalModeManager.Instance.IsNewBest) {
			NewBestObject.SetActive (true);
			UISystem.Instance.ShowGenericUINotification ("New Record!", UISystem.NotificationLocation.Top);
		} else {
			NewBestObject.SetActive (false);
		}
	}

	public void LoadAppropriateLeaderboard()
	{
		// Any difficulty other than these three opens no leaderboard.
		switch(CurrentGame.currentDifficultyChosen)
		{
		case DifficultyLevel.name.Normal:
			SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(VELTEREL_Leaderboards.sm_lb_normal_id_android);
			break;
		case DifficultyLevel.name.Hard:
			SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(VELTEREL_Leaderboards.sm_lb_hard_id_android);
			break;
		case DifficultyLevel.name.Extreme:
			SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(VELTEREL_Leaderboards.sm_lb_extreme_id_android);
			break;
		}
   	}

	public void ResetToDefaults()
	{
		// Reward cards spawned by GiveRewards go back to the pool so the next session starts with
		// an empty container.
		foreach (Transform child in RewardsContainerObject.transform) {
			GeneralPool.Instance.returnItemToPool (child.gameObject);
		}

		NewBestObject.SetActive (false);
		TotalScoreText.text = "-";
		BestScoreText.text = "-";
		XPEarnedText.text = "-";
		EnemiesDestroyedText.text = "-";
		cg.interactable = false;
	}
}
