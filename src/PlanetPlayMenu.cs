/*
 * Stage play menu: Initialize sets the names and starts the DifficultyChooser, whose
 * difficultyChanged event drives the rest. Each change stores the difficulty and stage properties
 * in CurrentGame and labels crystal and power amounts by band. It swaps the reward cards for
 * pooled RewardCards built from RewardSystem's rewards for the current level, then sets the
 * message and the play button. ResetToDefaults disables play and returns the cards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlanetPlayMenu : MonoBehaviour,IReset {

	public Text PlanetName,StageName,Crystals,Power;
	public Button PlayButton;
	public GameObject ChooseDifficultyGO;
	public Text MessageText;
	public GameObject RewardsContainer;
	public ScrollRect RewardScroller;

	DifficultyChooser dc;
	string crystalLevel,powerLevel;
	string planetarySystem, planet, stage;

	string verylow = "Very Low";
	string low = "Low";
	string medium = "Medium";
	string high = "High";
	string veryhigh = "Very High";
	string abundant = "Abundant";
	/// <summary>
	/// Pooled reward cards; each goes back to the pool through UnloadRewards before the list is
	/// cleared.
	/// </summary>
	List<GameObject> rewardsList = new List<GameObject>();


	void OnEnable () {
		DifficultyChooser.difficultyChanged += HandledifficultyChanged;
	}

	void OnDisable () {
		DifficultyChooser.difficultyChanged -= HandledifficultyChanged;
	}

	void HandledifficultyChanged (NORLAVIA_PlanetStageProperties stageProps, DifficultyLevel.name selectedDifficulty,bool playable,string messageToBeNotified) {

		// Cards from the previous difficulty are returned first so they don't pile up in the
		// container.
		UnloadRewards();

		CurrentGame.currentDifficultyChosen = selectedDifficulty;
		CurrentGame.currentStageProps = stageProps;

		ProcessResourceText(stageProps.Crystals,stageProps.Power,out crystalLevel,out powerLevel);

		Crystals.text = crystalLevel;
		Power.text = powerLevel;

		List<Soomla.VirtualItemReward> rewards = RewardSystem.Instance.GetRewardsForCurrentLevel();

		if(rewards != null) {
			LoadRewards(rewards);
		}

		MessageText.text = messageToBeNotified;
		PlayButton.interactable = playable;
	}

	void LoadRewards (List<Soomla.VirtualItemReward> rewards) {
		for(int i = 0; i < rewards.Count; i++) {
			// Rewards with an amount of zero or less get no card.
			if(rewards[i].Amount >0) {
				var rewardCard = GeneralPool.Instance.getItemFromPool(Tags.GameTags.UI,"RewardCard");
				rewardCard.transform.SetParent(RewardsContainer.transform);
				rewardCard.transform.localScale = Vector3.one;
				// The double-coins reward is shown from its ID and amount text; other rewards pass
				// the reward object itself.
				if(rewards[i].ID == Soomla.Store.norlavia.StoreAssets.DOUBLE_COINS_ID)  {
					rewardCard.GetComponent<RewardCard>().Initialize(rewards[i].ID,rewards[i].Amount.ToString());
				} else {
					rewardCard.GetComponent<RewardCard>().Initialize(rewards[i]);
				}
				rewardsList.Add(rewardCard);	
			}
		}
		// Scrolls back to the first card.
		RewardScroller.horizontalNormalizedPosition = 0;
	}

	void UnloadRewards () {
		if(rewardsList.Count >0) {
			for(int i = 0; i < rewardsList.Count; i++) {
				GeneralPool.Instance.returnItemToPool(rewardsList[i]);
			}
		}
		rewardsList.Clear();
	}

	void ProcessResourceText (int crystals,int power,out string crystalText,out string powerText) {
		string tempCrystalText, tempPowerText;

		// Integer division picks a band of 20: 0–19 Very Low, 20–39 Low, 40–59 Medium, 60–79 High,
		// 80–99 Very High, 100 and up Abundant. Example: 45/20 = 2, giving "Medium(45)".
		switch (crystals/20) {
		case 0:
			tempCrystalText = verylow+"("+crystals+")";
			break;
		case 1:
			tempCrystalText = low+"("+crystals+")";
			break;
		case 2:
			tempCrystalText = medium+"("+crystals+")";
			break;
		case 3:
			tempCrystalText = high+"("+crystals+")";
			break;
		case 4:
			tempCrystalText = veryhigh+"("+crystals+")";
			break;
		default:
			tempCrystalText = abundant+"("+crystals+")";
			break;
		}
		
		// Power uses the same bands as crystals.
		switch (power/20) {
		case 0:
			tempPowerText = verylow+"("+power+")";
			break;
		case 1:
			tempPowerText = low+"("+power+")";
			break;
		case 2:
			tempPowerText = medium+"("+power+")";
			break;
		case 3:
			tempPowerText = high+"("+power+")";
			break;
		case 4:
			tempPowerText = veryhigh+"("+power+")";
			break;
		default:
			tempPowerText = abundant+"("+power+")";
			break;
		}

		crystalText = tempCrystalText;
		powerText = tempPowerText;
	}

	public void Initialize (NORLAVIA_PlanetStage planetStage) {
		dc = ChooseDifficultyGO.GetComponent <DifficultyChooser> ();
		dc.Initialize(planetStage);
		PlanetName.text = planetStage.planetID;
		StageName.text = planetStage.stageName;
	}

	public void ResetToDefaults () {
		PlayButton.interactable = false;
		dc = null;
		UnloadRewards();
	}

	public void BackButton () {
		GeneralPool.Instance.returnItemToPool(gameObject);
	}
	
	public void PlayButtonClick () {
		Singleton <LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Main_Level,true);
	}

	public void OpenUpgradeMenu () {
		GameManager.Instance.OpenStoreWithTab(StoreUI.StoreTabs.Weapons);
	}
}
