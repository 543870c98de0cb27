/*
 * Runs the level-won screen. On enable it fills in the stage name, difficulty and medals, blocks
 * input, and waits for UIAnimator to report that this object has finished animating. GiveRewards
 * then grants the level rewards, lays out one card per positive reward with short delays, records
 * completion and stats, and reopens input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla;

public class LevelWonMenu : MonoBehaviour , IReset
{
    public CanvasGroup cg;
    public GameObject RewardsContainerObject;
    public Text stageDetailsText;
    public Text DifficultyText;
    public List<Image> medalsList;

    private void OnEnable()
    {
        UIAnimator.animComplete += HandleanimComplete;
        ProcessStageDetails();
        cg.interactable = false;
    }

    private void OnDisable()
    {

        UIAnimator.animComplete -= HandleanimComplete;
    }

    /// <summary>
    /// animComplete is shared by all animated UI, so only this object's own event starts the
    /// rewards.
    /// </summary>
    void HandleanimComplete(GameObject obj)
    {
        if (obj == this.gameObject)
        {
            cg.interactable = false;
            StartCoroutine(GiveRewards());
        } 
    }

    IEnumerator GiveRewards()
    {
        yield return new WaitForSeconds(0.25f);

        Singleton<RewardSystem>.Instance.GiveRewardsForCurrentLevel();
        // Rewards are granted before the list is read for display.
        List<VirtualItemReward> virtualRewards = Singleton<RewardSystem>.Instance.GetRewardsForCurrentLevel();
        for (int i = 0; i < virtualRewards.Count; i++)
            {
            // Zero-amount rewards get no card and no 0.2-second pause.
            if (virtualRewards[i].Amount > 0)
            {
                yield return new WaitForSeconds(0.2f);
                GameObject rewardCard = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "RewardCard");
                rewardCard.transform.SetParent(RewardsContainerObject.transform);
                rewardCard.transform.localScale = Vector3.one;
                rewardCard.GetComponent<RewardCard>().Initialize(virtualRewards[i]);
                Singleton<AudioManager>.Instance.PlayAudioClip("generic_bullet", 0.4f);
            }
        }
        Singleton<RewardSystem>.Instance.RetrieveRewardBonuses();
        
        Singleton<GameDataManager>.Instance.SetCurrentLevelComplete();
        Singleton<GameStatistics>.Instance.LogLevelWonStat(CurrentGame.currentDifficultyChosen);
        // Input stays blocked until every card is shown and the win is recorded.
        cg.interactable = true;

        // Reads the win stat after LogLevelWonStat; an even value shows an interstitial ad.
        if (Singleton<GameStatistics>.Instance.GetStatValue("STAT_WIN_NUMBER") % 2 == 0)
        {
            Singleton<VELTEREL_AdManager>.Instance.ShowInterstitialAd();
        }


    }

    private void ProcessStageDetails()
    {
        stageDetailsText.text = CurrentGame.currentStage.planetID + " " +  CurrentGame.currentStage.stageName;
        // The difficulty enum's integer value indexes the tag names.
        DifficultyText.text = "Difficulty: " + DifficultyLevel.TagValues[(int)CurrentGame.currentDifficultyChosen];
        ProcessMedals();
    }

    void ProcessMedals()
    {
        for (int i = 0; i < medalsList.Count; i++)
        {
            medalsList[i].sprite = Singleton<SpritesManager>.Instance.GetMedalSpriteForDifficulty(CurrentGame.currentDifficultyChosen);
        }
    }

    

    public void ResetToDefaults()
    {
        // Cards are found as children of the container rather than through a tracked list.
        foreach (Transform rewardCard in RewardsContainerObject.transform)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(rewardCard.gameObject);
        }
        cg.interactable = false;
    }


}
