/*
 * Drives the planet panel for one entered planet at a time. PlanetEntered reads the unlock and
 * capture state, sets the texts, shows the one action button that fits, and refills the stage
 * buttons from the pool. Unlocking the planet, or a capture made elsewhere, reruns PlanetEntered
 * to refresh the panel. Scan mode is a flag whose changes are broadcast through static events.
 * Back and ResetToDefaults return the panel and its stage buttons to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store.norlavia;

/// <summary>
/// The planet panel ("PlanetCanvas"): the planet's name and stages, unlocking it with coins, capturing it,
/// scan mode, and a stage's play menu.
/// </summary>
public class PlanetUI : MonoBehaviour, IReset
{
    public static event Action<string> enterScanMode;
    public static event Action<string> exitScanMode;
    public static event Action<string> planetUnlocked;

    public Text PlanetNameText;
    public Text StatusText;
    public GameObject StagesContainer;
    public Button UnlockButton;
    public Button CaptureButton;
    public Button ScanButton;

    private Planet planet;
    private bool scanning;
    private readonly List<GameObject> stageButtons = new List<GameObject>();

    void OnEnable()
    {
        // The handler is subscribed only while the panel is enabled, so an inactive pooled panel
        // ignores captures.
        CapturePlanet.planetCaptured += HandleplanetCaptured;
    }

    void OnDisable()
    {
        CapturePlanet.planetCaptured -= HandleplanetCaptured;
    }

    private void HandleplanetCaptured()
    {
        // planet is null after ResetToDefaults, so a capture at that point changes nothing.
        if (planet != null)
        {
            PlanetEntered(planet);
        }
    }

    public void PlanetEntered(Planet enteredPlanet)
    {
        planet = enteredPlanet;
        string id = planet.GetPlanetName();
        bool unlocked = Singleton<GameDataManager>.Instance.GetPlanetUnLockStatus(id);
        bool captured = Singleton<GameDataManager>.Instance.GetPlanetCaptureStatus(id);
        PlanetNameText.text = id;
        // A locked planet shows its cost, so an unlockCost of 500 reads "Unlock for 500 coins"; an
        // unlocked but uncaptured planet asks to be captured, and otherwise the text says it is
        // captured.
        StatusText.text = !unlocked ? "Unlock for " + planet.planetClass.unlockCost + " coins"
            : !captured ? VELTEREL_Strings.Capture_Planet : VELTEREL_Strings.Captured;
        UnlockButton.gameObject.SetActive(!unlocked);
        CaptureButton.gameObject.SetActive(unlocked && !captured);
        ScanButton.gameObject.SetActive(captured && planet.CanScan);
        LoadStages(captured);
    }

    private void LoadStages(bool captured)
    {
        // Old buttons go back to the pool first, so entering the planet again does not stack
        // duplicate buttons.
        ClearStages();
        foreach (NORLAVIA_PlanetStage stage in Singleton<PlanetSystemDetails>.Instance.GetStagesForPlanet(planet.GetPlanetName()))
        {
            GameObject stageButton = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "StageButton");
            stageButton.name = stage.ID;
            stageButton.transform.SetParent(StagesContainer.transform);
            // SetParent keeps world scale by default, which can change local scale, so local scale
            // is reset to one to size the button relative to its container.
            stageButton.transform.localScale = Vector3.one;
            bool locked = Singleton<GameDataManager>.Instance.GetLockStatusOfStage(stage);
            stageButton.GetComponentInChildren<Text>().text = stage.stageName + (locked ? " (Locked)" : string.Empty);
            Button button = stageButton.GetComponent<Button>();
            // A stage can be opened only when the planet is captured and the stage itself is
            // unlocked.
            button.interactable = captured && !locked;
            // A pooled button may still hold listeners from an earlier use, so they are cleared
            // before the new one is added.
            button.onClick.RemoveAllListeners();
            NORLAVIA_PlanetStage chosen = stage;
            button.onClick.AddListener(() => OpenStage(chosen));
            stageButtons.Add(stageButton);
        }
    }

    private void ClearStages()
    {
        foreach (GameObject stageButton in stageButtons)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(stageButton);
        }
        stageButtons.Clear();
    }

    public void OpenStage(NORLAVIA_PlanetStage stage)
    {
        CurrentGame.currentStage = stage;
        GameObject playMenu = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "PlanetPlayMenu");
        playMenu.GetComponent<PlanetPlayMenu>().Initialize(stage);
    }

    public void UnlockPlanet()
    {
        int cost = planet.planetClass.unlockCost;
        // The balance must be at least the cost: with 300 coins and a cost of 500, only the popup
        // appears and nothing is taken.
        if (Singleton<ResourceManager>.Instance.GetSoomlaStoreItemBalance(StoreAssets.COINS_ITEM_ID) < cost)
        {
            Singleton<UISystem>.Instance.OpenPopUpInfo(VELTEREL_Strings.Not_Enough_Coins);
            return;
        }
        Singleton<ResourceManager>.Instance.TakeCoins(cost);
        string id = planet.GetPlanetName();
        Singleton<GameDataManager>.Instance.SetPlanetUnLockStatus(true, id);
        Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_Strings.Planet_Unlocked, UISystem.NotificationLocation.Top);
        if (planetUnlocked != null)
            planetUnlocked(id);
        // Re-reading the state after unlocking hides the Unlock button.
        PlanetEntered(planet);
    }

    public void OpenCapture()
    {
        GameObject capture = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "CapturePlanet");
        capture.GetComponent<CapturePlanet>().Open(planet);
    }

    public void ToggleScanMode()
    {
        scanning = !scanning;
        string id = planet.GetPlanetName();
        if (scanning)
        {
            // The stat is logged only when entering scan mode, whether or not anyone is listening.
            GameStatistics.Instance.LogIncreasingStat(Constants.PlayerStats.STAT_PLANET_SCAN_COUNT.ToString(), 1);
            if (enterScanMode != null)
                enterScanMode(id);
        }
        else if (exitScanMode != null)
        {
            exitScanMode(id);
        }
    }

    public void Back()
    {
        // The panel returns to the pool before the camera moves back, and Camera.main needs a
        // camera tagged MainCamera.
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
        CamMoveTouch cam = Camera.main.GetComponent<CamMoveTouch>();
        cam.MoveBack();
    }

    public void ResetToDefaults()
    {
        if (scanning)
        {
            // Scan mode is turned off while planet is still set, because ToggleScanMode reads the
            // planet's name, and this also makes exitScanMode fire.
            ToggleScanMode();
        }
        ClearStages();
        planet = null;
    }
}
