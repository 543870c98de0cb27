/*
 * A pooled panel that shows one planet with its difficulty and marks that planet captured in the
 * save. Open must run before Capture, because Capture uses the planet Open stored. Capture records
 * the planet, shows a notification, hands the panel back to the pool and then raises
 * planetCaptured. Opening and closing are announced through static events, and closing only for a
 * panel that was opened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The capture panel of an unlocked planet: capturing records the planet captured.
/// </summary>
public class CapturePlanet : MonoBehaviour, IReset
{
    public static event Action capturePlanetOpened;
    public static event Action capturePlanetClosed;
    public static event Action planetCaptured;

    public Text InfoText;

    private Planet planet;

    public void Open(Planet planetToCapture)
    {
        planet = planetToCapture;
        InfoText.text = VELTEREL_Strings.Capture_Planet + " " + planet.GetPlanetName() + " (" + planet.planetClass.difficultyText + ")";
        if (capturePlanetOpened != null)
            capturePlanetOpened();
    }

    public void Capture()
    {
        Singleton<GameDataManager>.Instance.SetPlanetCaptureStatus(true, planet.GetPlanetName());
        Singleton<UISystem>.Instance.ShowGenericUINotification(VELTEREL_Strings.Planet_Captured, UISystem.NotificationLocation.Top);
        Close();
        if (planetCaptured != null)
            planetCaptured();
    }

    public void Close()
    {
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
    }

    public void ResetToDefaults()
    {
        // A panel reset without ever being opened raises no closed event, and clearing planet
        // afterwards keeps a second reset from raising it again.
        if (planet != null && capturePlanetClosed != null)
            capturePlanetClosed();
        planet = null;
    }
}
