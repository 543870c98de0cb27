/*
 * Registers the builder for the main level scene and builders for its pooled prefabs. Build
 * creates the camera, the HUD canvas whose LevelUI fields it fills, a SpawnManager with two
 * spawners and a shared warp, and the crystal and power modules. Weapon, enemy and pickup prefabs
 * are registered in loops over the weapon names, the enemy hit point table and the resource types,
 * so adding an entry there adds a prefab. The weapon names also fill the unit select menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store.norlavia;

/// <summary>
/// The main level scene (HUD, weapon slot columns, spawners, resource modules, camera) and its pooled
/// prefabs: slots, unit select menu, pause, module and level won menus, weapons, enemies, meteor, pickups.
/// </summary>
public static class LevelLayout
{
    /// <summary>
    /// These names are both the Weapon/ prefab paths and the unit select menu's list, so a weapon
    /// added here appears in both.
    /// </summary>
    static readonly string[] weapons = { "Laser", "Cannon", "Missile", "Tesla" };

    /// <summary>
    /// Hit points per enemy prefab. The mothership is registered on its own with 60.
    /// </summary>
    static readonly Dictionary<string, int> enemyHitPoints = new Dictionary<string, int>
    {
        { "Scout", 10 }, { "Fighter", 20 }, { "SurvivalNormal", 10 }, { "SurvivalHard", 20 }, { "SurvivalExtreme", 30 }
    };

    public static void Register()
    {
        EngineHost.RegisterScene(Constants.GameLevels.Scene_Main_Level.ToString(), Build);
        Layout.Prefab("UI/UnitSlot", UnitSlot);
        Layout.Prefab("UI/UnitSelectMenu", UnitSelectMenu);
        Layout.Prefab("UI/UnitSelectMenuItem", UnitSelectMenuItem);
        Layout.Prefab("UI/PauseMenu", PauseMenu);
        Layout.Prefab("UI/ModuleMenu", ModuleMenu);
        Layout.Prefab("UI/LevelWonMenu", LevelWonMenu);
        Layout.Prefab("UI/UpgradeMenuItem", UpgradeMenuItem);
        // UpgradeItem has only its component and an Image on its root.
        Layout.Prefab("UpgradeItem/UpgradeItem", () => Layout.Child<UpgradeItem>(null, "UpgradeItem").gameObject.AddComponent<Image>().gameObject);
        Layout.Prefab("FX/Meteor", Meteor);
        Layout.Prefab("Enemy/MotherShip", MotherShip);
        foreach (string weapon in weapons)
        {
            // foreach gives each pass its own variable, so every builder keeps its own weapon
            // name; for example, Weapon/Missile builds an object named Missile.
            Layout.Prefab("Weapon/" + weapon, () => Weapon(weapon));
        }
        foreach (KeyValuePair<string, int> enemy in enemyHitPoints)
        {
            // Each entry becomes Enemy/ plus its key; for example, Enemy/Fighter gets 20 hit
            // points.
            Layout.Prefab("Enemy/" + enemy.Key, () => Enemy(enemy.Key, enemy.Value));
        }
        foreach (ResourceManager.ResourceType type in (ResourceManager.ResourceType[])System.Enum.GetValues(typeof(ResourceManager.ResourceType)))
        {
            // There is one pickup prefab per resource type, with the path ending in the type's
            // name, for example PickUp/PickUpPower.
            Layout.Prefab("PickUp/PickUp" + type, () => PickUp(type));
        }
    }

    static void Build()
    {
        Camera camera = Layout.Child<Camera>(null, "MainCamera");
        camera.tag = "MainCamera";
        // At z -10 the camera sits in front of the objects placed at z 0.
        camera.transform.position = new Vector3(0, 0, -10);

        GameObject canvas = Layout.Child<Canvas>(null, "GameUICanvas").gameObject;
        LevelUI ui = canvas.AddComponent<LevelUI>();
        ui.GameUICanvas = canvas;
        ui.WorldUICanvas = Layout.Child<Canvas>(null, "WorldUICanvas").gameObject;
        // Only the crystal and power counters get a Text, which holds their number; their
        // RectTransforms fill the FX position fields below. Coins and Goods get no Text here.
        ui.crystalText = Counter(canvas, "Crystals", ResourceManager.ResourceType.Crystal).AddComponent<Text>();
        ui.powerText = Counter(canvas, "Power", ResourceManager.ResourceType.Power).AddComponent<Text>();
        Counter(canvas, "Coins", ResourceManager.ResourceType.Coin);
        Counter(canvas, "Goods", ResourceManager.ResourceType.VirtualGood);
        ui.FXTextCrystalPosObj = (RectTransform)ui.crystalText.transform;
        ui.FXTextPowerPosObj = (RectTransform)ui.powerText.transform;
        // The button calls ui.CallMeteorStrike, and its child label MeteorStrikes starts at 0.
        ui.MeteorStrikeObj = Layout.Button(canvas, "MeteorStrikeButton", "Meteor Strike", ui.CallMeteorStrike).gameObject;
        ui.MeteorStrikeText = Layout.Label(ui.MeteorStrikeObj, "MeteorStrikes", "0");
        ui.SlotsLeft = Layout.Child(canvas, "SlotsLeft");
        ui.SlotsRight = Layout.Child(canvas, "SlotsRight");
        ui.ProgressSlider = Layout.Child<Slider>(canvas, "ProgressBar");
        ui.ProgressSliderObj = ui.ProgressSlider.gameObject;
        // The Score and XP labels are both children of SurvivalScore.
        ui.sm_ScoreObj = Layout.Child(canvas, "SurvivalScore");
        ui.sm_ScoreText = Layout.Label(ui.sm_ScoreObj, "Score", "0");
        ui.sm_xpText = Layout.Label(ui.sm_ScoreObj, "XP", "0");
        ui.BonusPenaltyHolder = Layout.Child(canvas, "BonusPenaltyHolder");
        Layout.Button(canvas, "PauseButton", "Pause", ui.OpenPauseMenu);

        SpawnManager spawnManager = Layout.Child<SpawnManager>(null, "SpawnManager");
        WarpJump warp = Layout.Child<WarpJump>(spawnManager.gameObject, "Warp");
        warp.wormholeParticleEffect = warp.gameObject.AddComponent<ParticleSystem>();
        // Two spawners at x -3 and 3, both at y 4, share the one warp and are added to
        // spawnManager.spawners in that order.
        foreach (float x in new[] { -3f, 3f })
        {
            EnemySpawner spawner = Layout.Child<EnemySpawner>(spawnManager.gameObject, "EnemySpawner");
            spawner.transform.position = new Vector3(x, 4, 0);
            spawner.warp = warp;
            spawnManager.spawners.Add(spawner);
        }

        // The crystal module's resource type is left as built; only the power module's type is
        // set.
        Layout.Child<ResourceProductionUnit>(null, "CrystalModule").transform.position = new Vector3(-2, -3, 0);
        ResourceProductionUnit powerModule = Layout.Child<ResourceProductionUnit>(null, "PowerModule");
        powerModule.resourceType = ResourceManager.ResourceType.Power;
        powerModule.transform.position = new Vector3(2, -3, 0);
    }

    static GameObject Counter(GameObject canvas, string name, ResourceManager.ResourceType type)
    {
        UIPickUpHandler counter = Layout.Child<UIPickUpHandler>(canvas, name);
        counter.Type = type;
        return counter.gameObject;
    }

    static GameObject UnitSlot()
    {
        UIUnitSlot slot = Layout.Child<UIUnitSlot>(null, "UnitSlot");
        slot.UnitNameText = slot.gameObject.AddComponent<Text>();
        slot.Icon = Layout.Child<Image>(slot.gameObject, "Icon");
        return slot.gameObject;
    }

    static GameObject UnitSelectMenu()
    {
        UnitSelectMenu menu = Layout.Child<UnitSelectMenu>(null, "UnitSelectMenu");
        menu.weapons = new List<string>(weapons);
        menu.ItemsContainer = Layout.Child(menu.gameObject, "Items");
        menu.FreeSlotsText = Layout.Label(menu.gameObject, "FreeSlots", string.Empty);
        Layout.Button(menu.gameObject, "StartButton", "Start", menu.StartGame);
        return menu.gameObject;
    }

    static GameObject UnitSelectMenuItem()
    {
        UnitSelectMenuItem item = Layout.Child<UnitSelectMenuItem>(null, "UnitSelectMenuItem");
        item.NameText = item.gameObject.AddComponent<Text>();
        item.Icon = Layout.Child<Image>(item.gameObject, "Icon");
        return item.gameObject;
    }

    static GameObject PauseMenu()
    {
        PauseMenu menu = Layout.Child<PauseMenu>(null, "PauseMenu");
        Layout.Label(menu.gameObject, "PausedText", "Paused");
        Layout.Button(menu.gameObject, "ResumeButton", "Resume", menu.Resume);
        Layout.Button(menu.gameObject, "QuitButton", "Quit", menu.Quit);
        return menu.gameObject;
    }

    static GameObject ModuleMenu()
    {
        ModuleMenu menu = Layout.Child<ModuleMenu>(null, "ModuleMenu");
        Layout.Button(menu.gameObject, "SellModule", "Sell", menu.SellModule);
        Layout.Button(menu.gameObject, "CloseMenu", "Close", menu.CloseMenu);
        return menu.gameObject;
    }

    static GameObject LevelWonMenu()
    {
        LevelWonMenu menu = Layout.Child<LevelWonMenu>(null, "LevelWonMenu");
        GameObject panel = menu.gameObject;
        menu.cg = panel.AddComponent<CanvasGroup>();
        panel.AddComponent<UIAnimator>();
        Layout.Label(panel, "LevelWonTitle", "Level Complete!");
        menu.stageDetailsText = Layout.Label(panel, "StageDetails", string.Empty);
        menu.DifficultyText = Layout.Label(panel, "Difficulty", string.Empty);
        menu.medalsList = new List<Image> { Layout.Child<Image>(panel, "Medal") };
        menu.RewardsContainerObject = Layout.Child(panel, "Rewards");
        // The XP bar comes from ProfileLayout, so the won menu and the profile share one bar
        // layout.
        ProfileLayout.XPBar(panel);
        // Continue returns to the planetary system, the same scene LevelFailed loads after a
        // campaign loss.
        Layout.Button(panel, "ContinueButton", "Continue",
            () => Singleton<LevelLoader>.Instance.LoadLevel(Constants.GameLevels.Scene_Planetary_System, true));
        return panel;
    }

    static GameObject UpgradeMenuItem()
    {
        UpgradeMenuItem item = Layout.Child<UpgradeMenuItem>(null, "UpgradeMenuItem");
        item.Icon = Layout.Child<Image>(item.gameObject, "Icon").gameObject;
        item.ItemCount = item.gameObject.AddComponent<Text>();
        item.disabledIndicator = Layout.Child<Image>(item.gameObject, "Locked");
        Layout.Button(item.gameObject, "PowerUpsStoreButton", "+", item.OpenPowerUpsStore);
        return item.gameObject;
    }

    static GameObject Weapon(string name)
    {
        UpgradableUnit unit = Layout.Child<UpgradableUnit>(null, name);
        unit.damage = unit.gameObject.AddComponent<DamageSystem>();
        return unit.gameObject;
    }

    static GameObject Enemy(string name, int hitPoints)
    {
        ObjectData data = Layout.Child<ObjectData>(null, name);
        data.Unit = data.gameObject;
        // A trigger collider, so enemies report overlaps without being pushed by physics.
        data.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        DeathSystem death = data.gameObject.AddComponent<DeathSystem>();
        death.hitPoints = hitPoints;
        // Each normal enemy drops 5 of the DeathSystem's default drop type; the mothership
        // overrides the type, the value and the good.
        death.dropValue = 5;
        return data.gameObject;
    }

    static GameObject MotherShip()
    {
        // Built as an enemy with 60 hit points, then its drop is changed to one DoubleDamageUPG
        // good.
        GameObject ship = Enemy("MotherShip", 60);
        DeathSystem death = ship.GetComponent<DeathSystem>();
        death.dropType = ResourceManager.ResourceType.VirtualGood;
        death.dropValue = 1;
        death.dropGoodName = StoreAssets.NameConstants.DoubleDamageUPG.ToString();
        // The Lights child is a tk2dSprite handed to the MotherShip component.
        ship.AddComponent<MotherShip>().Lights = Layout.Child<tk2dSprite>(ship, "Lights");
        return ship;
    }

    static GameObject Meteor()
    {
        Meteor meteor = Layout.Child<Meteor>(null, "Meteor");
        meteor.gameObject.AddComponent<Rigidbody2D>();
        meteor.gameObject.AddComponent<CircleCollider2D>();
        meteor.gameObject.AddComponent<DeathSystem>();
        meteor.gameObject.AddComponent<DamageSystem>();
        meteor.ps = meteor.gameObject.AddComponent<ParticleSystem>();
        return meteor.gameObject;
    }

    static GameObject PickUp(ResourceManager.ResourceType type)
    {
        PickUp pickUp = Layout.Child<PickUp>(null, "PickUp" + type);
        // typeOfPickup matches the path suffix; for example, PickUpCoin carries ResourceType.Coin.
        pickUp.typeOfPickup = type;
        pickUp.icon = pickUp.gameObject.AddComponent<Image>();
        pickUp.valueText = Layout.Label(pickUp.gameObject, "PickUpValue", "0");
        return pickUp.gameObject;
    }
}
