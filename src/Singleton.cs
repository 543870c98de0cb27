using UnityEngine;

/// <summary>
/// One live instance per manager type, kept across scene loads. The boot scene holds each manager on its
/// own object; asked before that object exists, the instance is found or made on an object of its own.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        DontDestroyOnLoad(gameObject);
    }
}
