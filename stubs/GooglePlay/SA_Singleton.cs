// Stand-in for the Android / Google Play plug-in (not the real library): SA_Singleton<T>, the plug-in's
// lazily created, scene-independent service object.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T current;

    // The live instance: made on its own kept object when first asked, and again after it was destroyed.
    public static T Instance
    {
        get
        {
            if (current == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                current = go.AddComponent<T>();
            }
            return current;
        }
    }

    public static T instance
    {
        get { return Instance; }
    }

    // True while an instance is alive; lets static getters answer without creating one.
    protected static bool HasInstance
    {
        get { return current != null; }
    }
}
