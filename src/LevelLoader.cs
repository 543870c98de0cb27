using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The one way between scenes: loads a level, optionally behind the loading screen, and tells who waits
/// once it is loaded.
/// </summary>
public class LevelLoader : Singleton<LevelLoader>
{
    public static event Action<string> afterLevelLoad;

    public bool isLoadComplete;

    private bool loading;

    public void LoadLevel(Constants.GameLevels level, bool showLoading)
    {
        isLoadComplete = false;
        loading = true;
        if (showLoading)
        {
            Singleton<UISystem>.Instance.ShowGenericLoading();
        }
        SceneManager.LoadScene(level.ToString());
    }

    void OnLevelWasLoaded(int level)
    {
        if (!loading)
        {
            return;
        }
        loading = false;
        isLoadComplete = true;
        Singleton<UISystem>.Instance.CloseGenericLoading();
        if (afterLevelLoad != null)
            afterLevelLoad(SceneManager.GetActiveScene().name);
    }
}
