using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs (asset files in Unity) as builders, registered with the engine by name and by
/// Resources path. The helpers make the few kinds of objects the builders use.
/// </summary>
public static class Layout
{
    public const string BootScene = "Scene_Splash";

    public static void Register()
    {
        EngineHost.RegisterScene(BootScene, SplashLayout.Build);
        EngineHost.RegisterScene(Constants.GameLevels.Scene_Main_Menu.ToString(), MainMenuLayout.Build);
        CommonUILayout.Register();
        PlanetaryLayout.Register();
        StoreLayout.Register();
        LevelLayout.Register();
        SurvivalLayout.Register();
        ProfileLayout.Register();
    }

    public static void Prefab(string path, Func<GameObject> build)
    {
        EngineHost.RegisterPrefab(path, build);
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        if (parent != null)
        {
            child.transform.SetParent(parent.transform, false);
        }
        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    public static Text Label(GameObject parent, string name, string text)
    {
        Text label = Child<Text>(parent, name);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button whose label sits on the button object itself, so it shows under the button's name.
    /// </summary>
    public static Button Button(GameObject parent, string name, string label, UnityAction onClick)
    {
        Button button = Child<Button>(parent, name);
        button.gameObject.AddComponent<Text>().text = label;
        button.onClick.AddListener(onClick);
        return button;
    }

    public static Toggle Toggle(GameObject parent, string name, string label, ToggleGroup group)
    {
        Toggle toggle = Child<Toggle>(parent, name);
        toggle.gameObject.AddComponent<Text>().text = label;
        toggle.group = group;
        return toggle;
    }
}
