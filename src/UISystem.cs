/*
 * Takes UI prefabs from GeneralPool by name and fills them. Notifications get text, an optional
 * icon and a timed close. Info and confirm pop-ups go through PopUpHelper. World-space texts are
 * returned to the pool by a coroutine on this object. A single loading canvas is tracked by
 * reference so that it can be closed later.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notifications, pop-ups, floating texts and the loading screen, each on its pooled prefab.
/// </summary>
public class UISystem : Singleton<UISystem>
{
    public enum NotificationLocation
    {
        Top,
        Middle
    }

    private const float defaultNotificationTime = 4f;
    private GameObject genericLoading;

    public void ShowGenericUINotification(string message, NotificationLocation location)
    {
        ShowNotification(message, null, defaultNotificationTime, location);
    }

    public void ShowGenericUINotification(string message, float seconds, NotificationLocation location)
    {
        ShowNotification(message, null, seconds, location);
    }

    public void ShowGenericUINotification(string message, string iconID, NotificationLocation location)
    {
        ShowNotification(message, iconID, defaultNotificationTime, location);
    }

    private void ShowNotification(string message, string iconID, float seconds, NotificationLocation location)
    {
        GameObject notification = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UINotification");
        notification.GetComponentInChildren<Text>().text = message;
        Image icon = notification.GetComponentInChildren<Image>();
        // A null iconID hides the image, but null is still passed on to GetUIIconFor, so the
        // sprite is assigned either way.
        icon.enabled = iconID != null;
        icon.sprite = SpritesManager.Instance.GetUIIconFor(iconID);
        ((RectTransform)notification.transform).anchoredPosition = new Vector2(0, location == NotificationLocation.Top ? 300 : 0);
        notification.GetComponent<UINotification>().CloseNotificationAfterSeconds(seconds);
    }

    public void OpenPopUpInfo(string message)
    {
        GameObject popUp = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "PopUpInfo");
        // The info pop-up passes no callback, unlike the confirm pop-up.
        popUp.GetComponent<PopUpHelper>().Initialize(message, null);
    }

    public void OpenPopUpConfirm(string message, string title, Action<bool> callback, string iconID)
    {
        GameObject popUp = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "PopUpConfirm");
        PopUpHelper helper = popUp.GetComponent<PopUpHelper>();
        helper.Initialize(message, callback);
        helper.titleText.text = title;
        helper.icon.sprite = SpritesManager.Instance.GetUIIconFor(iconID);
    }

    /// <summary>
    /// A text in the world canvas at a world position, gone after the given seconds.
    /// </summary>
    public void ShowFXText3D(string text, Vector3 position, Color color, float seconds, int size)
    {
        GameObject fxText = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIText");
        fxText.GetComponent<UIText>().Initialize(text, size, color, false);
        // Without a world canvas the text stays under whatever parent the pool gave it, but its
        // world position is still set.
        if (GameManager.Instance.worldUICanvas != null)
        {
            fxText.transform.SetParent(GameManager.Instance.worldUICanvas.transform);
        }
        fxText.transform.position = position;
        fxText.transform.localScale = Vector3.one;
        // This object returns the text to the pool after the given seconds, because UIText was
        // initialized with animate false and will not return it itself.
        StartCoroutine(ReturnAfter(fxText, seconds));
    }

    IEnumerator ReturnAfter(GameObject obj, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Singleton<GeneralPool>.Instance.returnItemToPool(obj);
    }

    public void ShowGenericLoading()
    {
        // A canvas is taken from the pool only when none is held or the held one was deactivated,
        // so repeated calls show just one.
        if (genericLoading == null || !genericLoading.activeSelf)
        {
            genericLoading = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "GenericLoadingCanvas");
        }
    }

    public void CloseGenericLoading()
    {
        if (genericLoading != null)
        {
            Singleton<GeneralPool>.Instance.returnItemToPool(genericLoading);
            // Dropping the reference lets the next ShowGenericLoading take a fresh canvas.
            genericLoading = null;
        }
    }

    public void ShowQuestCompleteNotification(string title, string itemID, int amount)
    {
        GameObject notification = Singleton<GeneralPool>.Instance.getItemFromPool(Tags.GameTags.UI, "UIQuestNotification");
        notification.GetComponent<UIQuestNotification>().Initialize(title, itemID, amount);
    }
}
