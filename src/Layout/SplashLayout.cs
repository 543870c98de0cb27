/*
 * Builds the boot scene by making each manager a root object named after its type, through
 * Manager. The managers created first are only instantiated. The ones the splash screen waits for
 * are collected in start order into its managers list, stored as their game objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store.norlavia;

/// <summary>
/// The boot scene: one object per manager, and the splash screen holding those it waits for, in the
/// order it starts them.
/// </summary>
public static class SplashLayout
{
    public static void Build()
    {
        GameManager gameManager = Manager<GameManager>();
        // Resources.Load returns null when no sprite exists at that path, which leaves emptyIcon
        // null.
        gameManager.emptyIcon = Resources.Load<Sprite>("UI/EmptyIcon");
        Manager<GameStatistics>();
        Manager<ProgressionManager>();
        Manager<RewardSystem>();
        Manager<AudioManager>();
        Manager<GeneralPool>();
        Manager<UISystem>();
        Manager<UITutorialSystem>();
        Manager<GameDifficultyManager>();
        Manager<VELTEREL_AdManager>();
        Layout.Child<MyUniverse>(null, "MyUniverse").systems = new List<NORLAVIA_PlanetarySystem>();
        SpritesManager sprites = Manager<SpritesManager>();
        // The sprite manager is given three sprites named after the medals, and the same component
        // is reused in the splash list below instead of being created twice.
        sprites.allSprites = new List<string> { "UIMedalSilver", "UIMedalGold", "UIMedalInsane" }.ConvertAll(n => new Sprite { name = n });

        SplashScreen splash = Layout.Child<SplashScreen>(null, "SplashScreen");
        Layout.Label(splash.gameObject, "Title", "Loading...");
        // ConvertAll replaces each component with its game object, so managers holds objects in
        // the order listed here, which is the order they start in.
        splash.managers = new List<Component>
        {
            Manager<GameDataManager>(),
            Manager<PlanetSystemDetails>(),
            sprites,
            Manager<Store>(),
            Manager<StoreEventsHandler>(),
            Manager<StoreInfoLocal>(),
            Manager<ResourceManager>(),
            Manager<SurvivalModeManager>(),
            Manager<VELTEREL_ObjectivesManager>(),
            Manager<VELTEREL_ChartBoost>(),
            Manager<VELTEREL_GPlayServicesManager>(),
            Manager<VELTEREL_CloudSaveManager>(),
            Manager<VELTEREL_QuestsAndEvents>(),
            Manager<VELTEREL_Leaderboards>(),
            Manager<VELTEREL_Notifications>(),
            Manager<VELTEREL_TwitterManager>(),
            Manager<VELTEREL_IOS_GameCenterManager>()
        }.ConvertAll(c => c.gameObject);
        // Last, so every manager has set up the loaded scene before afterLevelLoad is raised.
        Manager<LevelLoader>();
    }

    static T Manager<T>() where T : Component
    {
        return Layout.Child<T>(null, typeof(T).Name);
    }
}
