using UnityEngine;

/// <summary>
/// The level's pause menu: the game stands still while it is open; resume closes it, quit fails the level.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    void OnEnable()
    {
        Singleton<GameManager>.Instance.PauseGameWithoutMenu();
    }

    public void Resume()
    {
        Singleton<GameManager>.Instance.UnPauseGame();
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
    }

    public void Quit()
    {
        Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
        Singleton<GameManager>.Instance.LevelFailed("Quit");
    }
}
