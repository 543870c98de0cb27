using System;
using UnityEngine;

/// <summary>
/// On a UI panel: its close button hands it back to the pool and tells who waits for it. Also where the
/// quests menu is asked for.
/// </summary>
public class GeneralHelperMethods : MonoBehaviour
{
    public static event Action<GameObject> closedUIObject;
    public static event Action openQuestsMenu;

    public void CloseUIObject()
    {
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
        if (closedUIObject != null)
            closedUIObject(gameObject);
    }

    public static void OpenQuestsMenu()
    {
        if (openQuestsMenu != null)
            openQuestsMenu();
    }
}
