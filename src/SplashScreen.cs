using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boot screen: starts every manager that has IInitCallBack in list order, the next one from the previous
/// one's callback, and loads the main menu once every held manager object has unregistered.
/// </summary>
public class SplashScreen : MonoBehaviour
{
    public List<GameObject> managers = new List<GameObject>();

    private static SplashScreen current;
    private readonly HashSet<GameObject> waitingFor = new HashSet<GameObject>();
    private List<IInitCallBack> initQueue = new List<IInitCallBack>();
    private bool initDone;

    void Awake()
    {
        current = this;
        foreach (GameObject manager in managers)
        {
            waitingFor.Add(manager);
            IInitCallBack init = manager.GetComponent<IInitCallBack>();
            if (init != null)
            {
                initQueue.Add(init);
            }
        }
    }

    void Start()
    {
        InitNext(0);
    }

    void InitNext(int index)
    {
        if (index < initQueue.Count)
        {
            initQueue[index].Init(() => InitNext(index + 1));
        }
        else
        {
            initDone = true;
            CheckAllUnregistered();
        }
    }

    public static void UnRegisterSingleton(GameObject manager)
    {
        if (current != null && current.waitingFor.Remove(manager))
        {
            current.CheckAllUnregistered();
        }
    }

    void CheckAllUnregistered()
    {
        if (initDone && waitingFor.Count == 0)
        {
            current = null;
            Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Main_Menu, false);
        }
    }
}
