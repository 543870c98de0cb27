/*
 * Opens a tutorial panel from the pool at most once per tutorial type, using the type's name as
 * the saved key in GameDataManager. It can also attach a pointing-hand prefab to a target for a
 * few seconds. The panel's text comes from the messages table, with the type name as the fallback.
 * The caller gets the panel back, and this class never returns it to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial panels, each shown once (kept in the save), and the pointing hand.
/// </summary>
public class UITutorialSystem : Singleton<UITutorialSystem>
{
    public enum TutorialType
    {
        BasicTutorial,
        WeaponTutorial,
        ModuleTutorial,
        WeaponSlotTutorial,
        ModuleSlotTutorial,
        MeteorStrikeTutorial,
        PlanetScanTutorial,
        PlanetSelectTutorial,
        PlanetUnlockTutorial,
        StartDefendingTutorial,
        WeaponUpgradeTutorial,
        WeaponChooseCompleteClickDefend,
        CapturePlanetClickStart,
        CapturePlanetGameTutorial,
        ModuleSwipeCollectTutorial,
        QuestsTutorial,
        FirstPlanetScannerTutorial,
        FirstPlanetCompleteTutorial,
        FirstGameInfo,
        SurvivalModeTutorial
    }

    public enum HandType
    {
        Click
    }

    private static readonly Dictionary<TutorialType, string> messages = new Dictionary<TutorialType, string>
    {
        { TutorialType.FirstGameInfo, "Welcome, Commander! Enemy ships are closing in on our planets. Place your weapons, collect crystals and power, and defend every planet of the system." }
    };

    /// <summary>
    /// The panel for that tutorial, or null when it was shown before.
    /// </summary>
    public GameObject ShowTutorial(TutorialType type, GameObject target)
    {
        if (Singleton<GameDataManager>.Instance.IsTutorialShown(type.ToString()))
        {
            return null;
        }
        // The type is marked shown before the panel is built, so a second call returns null even
        // if this one goes no further.
        Singleton<GameDataManager>.Instance.SetTutorialShown(type.ToString());
        GameObject panel = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "TutorialPanel");
        string message;
        panel.GetComponentInChildren<Text>().text = messages.TryGetValue(type, out message) ? message : type.ToString();
        if (target != null)
        {
            // With a target, a click hand is shown on it for three seconds.
            ShowTutorialHand(target, HandType.Click, 3);
        }
        return panel;
    }

    public void ShowTutorialHand(GameObject target, HandType type, float seconds)
    {
        // The prefab name is built from the enum, so HandType.Click looks up TutorialHandClick in
        // the pool.
        GameObject hand = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "TutorialHand" + type);
        // Parenting to the target and zeroing the local position puts the hand on the target's
        // pivot, and the hand then moves with the target.
        hand.transform.SetParent(target.transform);
        hand.transform.localPosition = Vector3.zero;
        hand.transform.localScale = Vector3.one;
        StartCoroutine(HideHand(hand, seconds));
    }

    IEnumerator HideHand(GameObject hand, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Singleton<GeneralPool>.Instance.returnItemToPool(hand);
    }
}
