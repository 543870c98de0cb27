/*
 * Builds the main menu scene in code. A canvas carries the MainMenu component, and the menu's
 * buttons call that component's methods directly. The canvas also holds a fading cover and an XP
 * button that opens the profile.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu scene: the menu's buttons, its fading cover and the XP button.
/// </summary>
public static class MainMenuLayout
{
    public static void Build()
    {
        GameObject canvas = Layout.Child<Canvas>(null, "MainMenuCanvas").gameObject;
        MainMenu menu = canvas.AddComponent<MainMenu>();
        Layout.Label(canvas, "Title", "Planet Defence");
        Layout.Button(canvas, "PlayButton", "Play", menu.PlayGame);
        // Continue runs the same PlayGame as Play, and only its object is kept on the menu.
        menu.ContinueButton = Layout.Button(canvas, "ContinueButton", "Continue", menu.PlayGame).gameObject;
        Layout.Button(canvas, "SurvivalButton", "Survival", menu.LoadSurvivalMode);
        Layout.Button(canvas, "SettingsButton", "Settings", menu.SettingsMenu);
        // The lambda looks up GameManager.Instance on each click rather than once at build time.
        Layout.Button(canvas, "StoreButton", "Store", () => GameManager.Instance.OpenStoreWithTab(StoreUI.StoreTabs.Store));
        Layout.Button(canvas, "ExitButton", "Exit", menu.ExitApplication);
        menu.FadeInPanelCG = Layout.Child<CanvasGroup>(canvas, "FadeInPanel");

        XPButton xpButton = Layout.Child<XPButton>(canvas, "XPButton");
        xpButton.gameObject.AddComponent<Button>().onClick.AddListener(xpButton.OpenProfileMenu);
        xpButton.LevelText = Layout.Label(xpButton.gameObject, "LevelText", "0");
    }
}
