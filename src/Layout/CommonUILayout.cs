/*
 * Registers a builder for each shared UI prefab path. Each builder creates the root object with
 * its component, adds the child labels, images and buttons, and wires them into the component's
 * fields. The last part of each path matches the names the pool is asked for elsewhere, such as
 * SettingsMenu.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pooled UI prefabs shared by every scene: notifications, pop-ups, loading screens, tutorial panels,
/// texts and reward cards.
/// </summary>
public static class CommonUILayout
{
    public static void Register()
    {
        Layout.Prefab("UI/UINotification", Notification);
        // PopUpInfo and PopUpConfirm share one builder; the flag picks either an OK button or Yes
        // and No buttons.
        Layout.Prefab("UI/PopUpInfo", () => PopUp("PopUpInfo", false));
        Layout.Prefab("UI/PopUpConfirm", () => PopUp("PopUpConfirm", true));
        Layout.Prefab("UI/GenericLoadingCanvas", GenericLoading);
        Layout.Prefab("UI/LoadingCanvasWithCancel", LoadingWithCancel);
        // Tutorial and settings panels share ClosablePanel and differ only in name and text.
        Layout.Prefab("UI/TutorialPanel", () => ClosablePanel("TutorialPanel", "Message"));
        Layout.Prefab("UI/SettingsMenu", () => ClosablePanel("SettingsMenu", "Settings"));
        // The tutorial hand is a bare Image with no component of its own.
        Layout.Prefab("UI/TutorialHandClick", () => Layout.Child<Image>(null, "TutorialHandClick").gameObject);
        Layout.Prefab("UI/UIText", UIText);
        Layout.Prefab("UI/UITextWithIcon", UITextWithIcon);
        Layout.Prefab("UI/RewardCard", RewardCard);
    }

    static GameObject Notification()
    {
        UINotification notification = Layout.Child<UINotification>(null, "UINotification");
        // The notification root gets a CanvasGroup beside the UINotification component.
        notification.gameObject.AddComponent<CanvasGroup>();
        Layout.Child<Image>(notification.gameObject, "Icon");
        Layout.Label(notification.gameObject, "Message", string.Empty);
        return notification.gameObject;
    }

    static GameObject PopUp(string name, bool withCancel)
    {
        // The root takes the name passed in, so each pop-up prefab carries its own name.
        PopUpHelper popUp = Layout.Child<PopUpHelper>(null, name);
        popUp.titleText = Layout.Label(popUp.gameObject, "Title", string.Empty);
        popUp.messageText = Layout.Label(popUp.gameObject, "Message", string.Empty);
        popUp.icon = Layout.Child<Image>(popUp.gameObject, "Icon");
        if (withCancel)
        {
            // Yes and OK both call Confirm, so only the two-button pop-up can Cancel.
            Layout.Button(popUp.gameObject, "ConfirmButton", "Yes", popUp.Confirm);
            Layout.Button(popUp.gameObject, "CancelButton", "No", popUp.Cancel);
        }
        else
        {
            Layout.Button(popUp.gameObject, "OkButton", "OK", popUp.Confirm);
        }
        return popUp.gameObject;
    }

    static GameObject GenericLoading()
    {
        UIGenericLoadingCanvas loading = Layout.Child<UIGenericLoadingCanvas>(null, "GenericLoadingCanvas");
        loading.uiText = Layout.Label(loading.gameObject, "LoadingText", "Loading...");
        return loading.gameObject;
    }

    static GameObject LoadingWithCancel()
    {
        UILoadingCanvasWithCancel loading = Layout.Child<UILoadingCanvasWithCancel>(null, "LoadingCanvasWithCancel");
        loading.UIText = Layout.Label(loading.gameObject, "LoadingText", "Loading...");
        loading.ButtonText = Layout.Button(loading.gameObject, "CancelLoadingButton", "Cancel", loading.Cancel).GetComponent<Text>();
        return loading.gameObject;
    }

    /// <summary>
    /// A panel with a text and a close button that hands it back (GeneralHelperMethods).
    /// </summary>
    static GameObject ClosablePanel(string name, string text)
    {
        GeneralHelperMethods panel = Layout.Child<GeneralHelperMethods>(null, name);
        Layout.Label(panel.gameObject, "PanelText", text);
        Layout.Button(panel.gameObject, "CloseButton", "Close", panel.CloseUIObject);
        return panel.gameObject;
    }

    static GameObject UIText()
    {
        UIText text = Layout.Child<UIText>(null, "UIText");
        // UIText's text is a Text on its own root, not on a child.
        text.text = text.gameObject.AddComponent<Text>();
        return text.gameObject;
    }

    static GameObject UITextWithIcon()
    {
        UITextWithIcon text = Layout.Child<UITextWithIcon>(null, "UITextWithIcon");
        text.Icon = Layout.Child<Image>(text.gameObject, "Icon");
        text.text = Layout.Label(text.gameObject, "Amount", string.Empty);
        text.DescriptionText = Layout.Label(text.gameObject, "Description", string.Empty);
        return text.gameObject;
    }

    static GameObject RewardCard()
    {
        RewardCard card = Layout.Child<RewardCard>(null, "RewardCard");
        card.Icon = Layout.Child<Image>(card.gameObject, "Icon");
        card.AmountText = Layout.Label(card.gameObject, "Amount", string.Empty);
        return card.gameObject;
    }
}
