/*
 * Drives the in-level HUD. It registers the two canvases with GameManager, builds the weapon slot
 * list, and then reacts to static events from resources, spawners, the store and the survival
 * manager. Story games show an enemy-spawn progress slider with milestone texts. Survival games
 * show a score panel polled each second, plus bonus and penalty pop-ups drained from two buffers.
 * Free weapon slots form a stack in UnitSlotsList: assigning a weapon pops the last slot, and a
 * returned slot is pushed back and re-sorted, so LoadSlots must run in Awake before any assignment
 * or menu opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
 
using static Tags;
using Soomla.Store;
using Soomla.Store.norlavia;


public class LevelUI : MonoBehaviour
{   
    public Text crystalText;
    public Text powerText;

    public Text MeteorStrikeText;

    public GameObject MeteorStrikeObj;

    public GameObject GameUICanvas;
    public GameObject WorldUICanvas;

    public GameObject SlotsLeft;
    public GameObject SlotsRight;

    public Slider ProgressSlider;
    public GameObject ProgressSliderObj;
    /// <summary>
    /// Raised from HandleunitSlotReturnUnit with the name of the unit whose slot was freed again.
    /// </summary>
    public delegate void ReturnSelectedUnit(string unitMenuName);
    public static event ReturnSelectedUnit returnSelectedUnit;

    public GameObject sm_ScoreObj;

    public Text sm_xpText;
    public Text sm_ScoreText;

    public RectTransform FXTextCrystalPosObj, FXTextPowerPosObj;

    public GameObject BonusPenaltyHolder;


    private Button meteorStrikeButton;

    /// <summary>
    /// Free weapon slots used as a stack: the last element is the next slot to be filled, and
    /// filled slots stay out of the list until they are returned.
    /// </summary>
    List<GameObject> UnitSlotsList = new List<GameObject>();

    /// <summary>
    /// Last target totals of crystals and power. Tweens start from these, and each is set to the
    /// new target as soon as a tween begins, not when it ends.
    /// </summary>
    private int currentCP = 0;
    private int currentPP = 0;

    private float updateTime = .5f;

    /// <summary>
    /// LeanTween ids of the running counter tweens, kept so that a new update can cancel the old
    /// tween before starting its own.
    /// </summary>
    private int powerAnimID = 0;
    private int crystalsAnimID = 0;
    private string info = string.Empty;

    /// <summary>
    /// Story-mode progress: the count spawned so far against the planned total, which set the
    /// slider range and the milestone texts.
    /// </summary>
    private int totalEnemiesSpawned;
    private int totalEnemiesToBeSpawned;
    
    void Awake()
    { 
        Singleton<GameManager>.Instance.worldUICanvas = this.WorldUICanvas;
        Singleton<GameManager>.Instance.gameUICanvas = this.GameUICanvas;
        meteorStrikeButton = MeteorStrikeObj.GetComponent<Button>();
        meteorStrikeButton.interactable = true;
        if (CurrentGame.currentGameType == GameManager.GameType.Story)
        {
            sm_ScoreObj.SetActive(false);
            ProgressSliderObj.SetActive(true);
            totalEnemiesSpawned = 0;
            // A stage either fixes its enemy count or has GameDifficultyManager compute it from
            // its spawn cycle count and two count factors.
            if (CurrentGame.currentStageProps.isFixedEnemyCount)
            {
                totalEnemiesToBeSpawned = CurrentGame.currentStageProps.fixedEC;
            }
            else
            {
                totalEnemiesToBeSpawned = Singleton<GameDifficultyManager>.Instance.GetTotalEnemyCountForSpawnCycle(CurrentGame.currentStageProps.MaxSpawnCycles,
             CurrentGame.currentStageProps.EnemyCountFactorA, CurrentGame.currentStageProps.EnemyCountFactorB);
            }
            ProgressSlider.minValue = 0;
            // The extra step keeps the slider short of full after the last spawn. With 30 enemies
            // the max is 31, spawns take the value to 30, and only HandlelevelWon fills it.
            ProgressSlider.maxValue = totalEnemiesToBeSpawned + 1;
        }
        else if (CurrentGame.currentGameType == GameManager.GameType.Survival)
        {
            sm_ScoreObj.SetActive(true);
            ProgressSliderObj.SetActive(false);
        }
        // Runs here so that UnitSlotsList is filled before Start and before any handler subscribed
        // in OnEnable can pop slots from it.
        LoadSlots();
    }


    void OnEnable()
    {
        ResourceManager.updateResources += HandleupdateResources;
        UnitSelectMenuItem.unitSelected += HandleunitSelected;
        UIUnitSlot.unitSlotReturnUnit += HandleunitSlotReturnUnit;

        EnemySpawner.enemySpawned += HandleenemySpawned;
        GameManager.letTheGameBegin += HandleletTheGameBegin;
        GameManager.loadUnitSelectMenu += HandleloadUnitSelectMenu;
        GameManager.assignWeaponsToSlots += HandleassignWeaponsToSlots;

        SpawnManager.levelWon += HandlelevelWon;

        EnemySpawner.motherShipSpawned += HandlemotherShipSpawned;

        StoreEvents.OnGoodBalanceChanged += OnGoodsBalanceChanged;

        SurvivalModeManager.scoreBonus += SurvivalModeManager_scoreBonus;
        SurvivalModeManager.scorePenalty += SurvivalModeManager_scorePenalty;
    }

    void OnDisable()
    {
        ResourceManager.updateResources -= HandleupdateResources;
        UnitSelectMenuItem.unitSelected -= HandleunitSelected;
        UIUnitSlot.unitSlotReturnUnit -= HandleunitSlotReturnUnit;

        EnemySpawner.enemySpawned -= HandleenemySpawned;
        GameManager.letTheGameBegin -= HandleletTheGameBegin;
        GameManager.loadUnitSelectMenu -= HandleloadUnitSelectMenu;
        GameManager.assignWeaponsToSlots -= HandleassignWeaponsToSlots;

        SpawnManager.levelWon -= HandlelevelWon;

        EnemySpawner.motherShipSpawned -= HandlemotherShipSpawned;

        StoreEvents.OnGoodBalanceChanged -= OnGoodsBalanceChanged;

        SurvivalModeManager.scoreBonus -= SurvivalModeManager_scoreBonus;
        SurvivalModeManager.scorePenalty -= SurvivalModeManager_scorePenalty;

        // This handler is subscribed in Start, only for tutorial stages, not in OnEnable. Removing
        // a handler that is not attached does nothing.
        SpawnManager.allEnemiesHaveBeenSpawned -= HandleallEnemiesHaveBeenSpawned;
    }

    /// <summary>
    /// Bonuses and penalties are only accumulated here. SM_ShowBonusPenaltyPeriodically turns the
    /// buffers into pop-ups on its own timer.
    /// </summary>
    private void SurvivalModeManager_scorePenalty(int amt)
    {
        sm_penaltyBuffer += amt;
    }

    private void SurvivalModeManager_scoreBonus(int amt)
    {
        sm_bonusBuffer += amt;   
    }

    private void OnGoodsBalanceChanged(VirtualGood virtualGood, int balance, int amountAdded)
    {
        // Balance changes for other goods are ignored; only the meteor strike count on the button
        // is refreshed.
        if (virtualGood.ItemId.Equals(StoreAssets.METEOR_STRIKE_ID))
        {
            MeteorStrikeText.text = balance.ToString();
        }
    }
    
    /// <summary>
    /// Fills every free slot from weaponNames, which needs at least as many entries as there are
    /// free slots. Each call pops the last slot, so the names go in reverse: with the list holding
    /// slots 2,1,0, weaponNames[2] goes to slot 0, [1] to slot 1 and [0] to slot 2. The loop bound
    /// is read once, so the shrinking list does not cut the loop short, and callback runs once
    /// after all slots are filled.
    /// </summary>
    private void HandleassignWeaponsToSlots(List<string> weaponNames , Action callback)
    {
        for (int i = UnitSlotsList.Count - 1; i >= 0 ; i--)
        {
            AssignSlotWithWeapon(weaponNames[i], (GameObject slot) => { });
        }
        callback();
    }


    private void HandleloadUnitSelectMenu()
    {
        StartCoroutine(OpenUnitSelectMenu());
    }

    void HandlemotherShipSpawned(GameObject arg1, EnemySpawner arg2)
    {
        Singleton<UISystem>.Instance.ShowGenericUINotification("Warning! MotherShip Approaching!",
                               2f, UISystem.NotificationLocation.Top);
    }

    private void HandlelevelWon()
    {
        // Only the win fills the slider, because maxValue is one past the enemy total.
        ProgressSlider.value = ProgressSlider.maxValue;
    }

    private void HandleenemySpawned(GameObject enemy, EnemySpawner es)
    {
        if (CurrentGame.currentGameType == GameManager.GameType.Story)
        {
            totalEnemiesSpawned++;
            ProgressSlider.value = totalEnemiesSpawned;
            // The milestone text is derived from the count just incremented, so the first spawn
            // shows the approach message.
            ShowInfoText();
        }
    }

    private void HandleletTheGameBegin()
    {
        if (CurrentGame.currentGameType == GameManager.GameType.Story)
        {
            // Syncs the slider with the count kept since Awake.
            ProgressSlider.value = totalEnemiesSpawned;
        }
        else if (CurrentGame.currentGameType == GameManager.GameType.Survival)
        {
            StartCoroutine(StartScoreUpdate());
        }
    }

    /// <summary>
    /// A slot that is already in the free list is ignored, so a duplicate return neither duplicates
    /// the slot nor raises returnSelectedUnit. Sorting by name descending (string comparison) puts
    /// the smallest name last again, so the lowest freed slot is reused next. For example, freeing
    /// slot 1 while slot 3 is free gives 3,1, and 1 is popped first.
    /// </summary>
    private void HandleunitSlotReturnUnit(GameObject slot, string unitName)
    {
        if (!UnitSlotsList.Contains(slot))
        {
            UnitSlotsList.Add(slot);
            UnitSlotsList = UnitSlotsList.OrderByDescending(d => d.name).ToList();
            returnSelectedUnit(unitName);
        }
    }

    /// <summary>
    /// A pick from the unit menu fills the next free slot, and the callback receives that slot
    /// before it leaves the free list.
    /// </summary>
    private void HandleunitSelected(GameObject unit, Action<GameObject> callback)
    {
        AssignSlotWithWeapon(unit.name, callback);
    }

    /// <summary>
    /// Reads the new total from ResourceManager and tweens the shown number over updateTime
    /// seconds. The tween starts from the previous target, not from the number on screen. So if 100
    /// goes to 150 and then 150 goes to 120 before the first tween ends, the display jumps to 150
    /// and counts down. Cancelling by id stops the old tween from overwriting the new one.
    /// </summary>
    private void HandleupdateResources(ResourceManager.ResourceType resType)
    {
        if (resType == ResourceManager.ResourceType.Crystal)
        {
            int newCP = Singleton<ResourceManager>.Instance.CP;

            LeanTween.cancel(this.gameObject, crystalsAnimID);
            crystalsAnimID = LeanTween.value(gameObject, UpdateCrystalText, currentCP, newCP, updateTime).id;
            currentCP = newCP;
        }
        else if (resType == ResourceManager.ResourceType.Power)
        {
            int newPP = Singleton<ResourceManager>.Instance.PP;

            LeanTween.cancel(this.gameObject, powerAnimID);
            powerAnimID = LeanTween.value(gameObject, UpdatePowerText, currentPP, newPP, updateTime).id;
            currentPP = newPP;
        }
    }

    /// <summary>
    /// Runs once: it unsubscribes itself first, then uses a three-second LeanTween value as a timer
    /// before it shows the meteor strike button with a click hint.
    /// </summary>
    void HandleallEnemiesHaveBeenSpawned()
    {
        SpawnManager.allEnemiesHaveBeenSpawned -= HandleallEnemiesHaveBeenSpawned;
        LeanTween.value(this.gameObject, 0, 1, 3).setOnComplete(() =>
        {
            MeteorStrikeObj.SetActive(true);
            Singleton<UITutorialSystem>.Instance.ShowTutorialHand(MeteorStrikeObj, UITutorialSystem.HandType.Click, 3);
        });
    }


    // Use this for initialization
    void Start()
    {
        // Clears any tween still attached to this object, then seeds the counters from the current
        // totals so that the first resource update animates from real values.
        LeanTween.cancel(this.gameObject);
        currentPP = Singleton<ResourceManager>.Instance.PP;
        currentCP = Singleton<ResourceManager>.Instance.CP;
        if (CurrentGame.currentGameType == GameManager.GameType.Story)
        {
       
            if (CurrentGame.currentStageProps.isMeteorStrikeAvailable)
            {
                MeteorStrikeObj.SetActive(true);
            }
            else
            {
                MeteorStrikeObj.SetActive(false);
            }


            // Tutorial stages that have a meteor strike hide the button until every enemy has
            // spawned; HandleallEnemiesHaveBeenSpawned then reveals it.
            if (CurrentGame.currentStage.isTutorial && CurrentGame.currentStageProps.isMeteorStrikeAvailable)
            {
                MeteorStrikeObj.SetActive(false);
                SpawnManager.allEnemiesHaveBeenSpawned += HandleallEnemiesHaveBeenSpawned;
            }
        }
        else if (CurrentGame.currentGameType == GameManager.GameType.Survival)
        {
            StartCoroutine(SM_ShowBonusPenaltyPeriodically());
        }
        // Writes the starting totals directly, without animation.
        UpdateCrystalText(currentCP);
        UpdatePowerText(currentPP);
        UpdateMeteorStrikeBalance();
 
    }
    /// <summary>
    /// Pops the last free slot: the slot is initialized with the weapon, passed to the callback and
    /// then removed. Needs at least one free slot, since it indexes Count - 1.
    /// </summary>
    void AssignSlotWithWeapon(string weaponName , Action<GameObject> callback)
    {
        UnitSlotsList[UnitSlotsList.Count - 1].GetComponent<UIUnitSlot>().Initialize(weaponName);
        callback(UnitSlotsList[UnitSlotsList.Count - 1]);
        UnitSlotsList.RemoveAt(UnitSlotsList.Count - 1);


    }

    private void ShowInfoText()
    {

        info = GetFormattedProgressText();
        // Most spawn counts map to no milestone and return an empty string, which shows nothing.
        if (!info.Equals(string.Empty))
        {
            ShowTextFX(info);
        }
       
    }

    /// <summary>
    /// Picks at most one message, checked in this order: the first spawn, none left to spawn, 10 or
    /// 5 left, then any other multiple of 10 left. With 30 planned, 1 spawned gives the approach
    /// text, 20 left gives Another 20, 10 and 5 left give Last, 0 left gives the destroy text, and
    /// 15 left gives nothing.
    /// </summary>
    private string GetFormattedProgressText()
    {
        string formattedString = string.Empty;
        int remainingEnemies = totalEnemiesToBeSpawned - totalEnemiesSpawned;
        if (totalEnemiesSpawned ==  1)
        {
            formattedString = "Enemy Spaceships Approaching!";
        }
        else if (remainingEnemies == 0)
        {
            formattedString = "Destroy the remaining Enemies!";
        }
        else if (remainingEnemies <= 10 && remainingEnemies % 5 == 0)
        {
            formattedString = "Last " + remainingEnemies + " Enemies";
        }
        else if (remainingEnemies % 10 == 0 )
        {
            formattedString = "Another " + remainingEnemies + " Enemies left";
        }
        return formattedString;
    }

    private void ShowTextFX(string info)
    {
        Singleton<UISystem>.Instance.ShowFXText3D(info,
                               Vector3.zero, Color.white,
                               2.5f , 55);
    }

    /// <summary>
    /// Points received but not yet shown. The event handlers add to these buffers and the show
    /// methods take them back out.
    /// </summary>
    private int sm_bonusBuffer = 0;
    private int sm_penaltyBuffer = 0;

    void SM_ShowBonus(int amt)
    {
        // Subtracts the amount just shown rather than zeroing the buffer.
        sm_bonusBuffer -= amt;
       
        // Keeps the buffer from going negative if the amount passed is more than it holds.
        if (sm_bonusBuffer < 0)
        {
            sm_bonusBuffer = 0;
        }

        // Zero means nothing arrived in the last period, so no pop-up is drawn. The local scale
        // and position are reset after SetParent because SetParent keeps the world transform by
        // default.
        if (amt > 0)
        {
            GameObject generalUIText = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIText");
            generalUIText.GetComponent<UIText>().Initialize( "+" + amt, 40, Color.green , true);
            generalUIText.transform.SetParent(BonusPenaltyHolder.transform);

            generalUIText.transform.localScale = Vector3.one;
            generalUIText.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Mirrors SM_ShowBonus, with a red minus pop-up.
    /// </summary>
    void SM_ShowPenalty(int amt)
    {
        sm_penaltyBuffer -= amt;

        if (sm_penaltyBuffer < 0)
        {
            sm_penaltyBuffer = 0;
        }

        if (amt > 0)
        {
            GameObject generalUIText = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIText");
            generalUIText.GetComponent<UIText>().Initialize("-" + amt, 40, Color.red, true);
            generalUIText.transform.SetParent(BonusPenaltyHolder.transform);

            generalUIText.transform.localScale = Vector3.one;
            generalUIText.transform.localPosition = Vector3.zero;

        }
    }

    /// <summary>
    /// Drains the buffers in a loop while this component runs: the bonus after one second, the
    /// penalty half a second later, so one cycle takes 1.5 seconds. Each show takes the whole
    /// buffer, so the points from one cycle appear as a single total.
    /// </summary>
    IEnumerator SM_ShowBonusPenaltyPeriodically()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            SM_ShowBonus(sm_bonusBuffer);

            yield return new WaitForSeconds(0.5f);
            SM_ShowPenalty(sm_penaltyBuffer);
        }
    }

    /// <summary>
    /// Builds the slot stack. The first slots/2 slots go on the left and the rest on the right, so
    /// an odd count puts the extra slot on the right. Names are running indexes, and the final
    /// Reverse makes slot 0 the last element. With 5 slots, the left gets 0,1 and the right gets
    /// 2,3,4; the list becomes 4,3,2,1,0 and slot 0 is filled first.
    /// </summary>
    void LoadSlots()
    {
        int j = 0;

        int slots = 2;
        if (CurrentGame.currentGameType == GameManager.GameType.Story)
        {
            slots = CurrentGame.currentStageProps.MaxWeapons;
        } 
        else
        {
            var p = Singleton<SurvivalModeManager>.Instance.GetParamsForDifficulty(CurrentGame.currentDifficultyChosen);
            slots = p.slotCount;
        }

        for (int i = 0; i < slots / 2; i++)
        {
            GameObject newSlot = Singleton<GeneralPool>.Instance.getItemFromPool(GameTags.UI, "UnitSlot");
            newSlot.transform.SetParent(SlotsLeft.transform);
            newSlot.name = j.ToString();
            newSlot.transform.localScale = Vector3.one;
            UnitSlotsList.Add(newSlot);
            j++;
        }

        // j starts where the left loop stopped, so the names continue across both sides.
        for (int i = j; i < slots; i++)
        {
            GameObject newSlot = Singleton<GeneralPool>.Instance.getItemFromPool(GameTags.UI, "UnitSlot");
            newSlot.transform.SetParent(SlotsRight.transform);
            newSlot.name = j.ToString();
            newSlot.transform.localScale = Vector3.one;
            UnitSlotsList.Add(newSlot);
            j++;
        }

        UnitSlotsList.Reverse();
    }

    IEnumerator OpenUnitSelectMenu()
    {
        // Waits a second, then opens the pooled menu with the number of free slots it can fill.
        yield return new WaitForSeconds(1f);
        GameObject unitSelectMenu = Singleton<GeneralPool>.Instance.getItemFromPool(GameTags.UI, "UnitSelectMenu");
        unitSelectMenu.GetComponent<UnitSelectMenu>().OpenUnitSelectMenu(UnitSlotsList.Count);

        yield return null;
    }

    /// <summary>
    /// Polls the survival manager every second instead of listening for changes. It starts only
    /// when the game begins.
    /// </summary>
    IEnumerator StartScoreUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            sm_ScoreText.text = Singleton<SurvivalModeManager>.Instance.TotalScore.ToString();
            sm_xpText.text = Singleton<SurvivalModeManager>.Instance.XPBuffer.ToString();
        }

    }

    /// <summary>
    /// Rounds tweened values up, so a counter between 149 and 150 shows 150, and the whole float
    /// prints without decimals.
    /// </summary>
    private void UpdateCrystalText(float val)
    {
        val = Mathf.CeilToInt(val);
           crystalText.text = val.ToString();
    }

    private void UpdatePowerText(float val)
    {
        val = Mathf.CeilToInt(val);
        powerText.text = val.ToString();
    }

    //buttons
    public void CallMeteorStrike()
    {
         
        // The game stays paused while the confirm popup is open and is unpaused on either answer.
        // Only a successful strike disables the button, and AutoEnableMeteorStrike re-enables it
        // after ten seconds.
        Singleton<GameManager>.Instance.PauseGameWithoutMenu();
        
        Singleton<UISystem>.Instance.OpenPopUpConfirm("Call Meteor Strike?",
                "Meteor Strike", (bool isConfirm) =>
                {
                    Singleton<GameManager>.Instance.UnPauseGame();
                    if (isConfirm)
                    {
                        Singleton<GameManager>.Instance.CallMeteorStrike((bool isSuccess)=>
                        {
                            if (isSuccess)
                            {
                                meteorStrikeButton.interactable = false;
                                StartCoroutine(AutoEnableMeteorStrike());
                            }
                        });
                    }
                } , "meteor_strike");
    }

    IEnumerator AutoEnableMeteorStrike()
    {
        yield return new WaitForSeconds(10f);
        meteorStrikeButton.interactable = true;
    }
    

    private void UpdateMeteorStrikeBalance()
    {
        // Later changes to this balance arrive through OnGoodsBalanceChanged.
        MeteorStrikeText.text = StoreInventory.GetItemBalance(StoreAssets.METEOR_STRIKE_ID).ToString();
    }

    public void OpenPauseMenu()
    {
        Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "PauseMenu");
    }
}
