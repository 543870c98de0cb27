/*
 * Registers the planetary scenes and prefabs, each with a builder method that creates it in code.
 * Every builder makes a root object and adds the script that drives it. It then fills that
 * script's fields with new labels, buttons and children, and wires each button to one of the
 * script's methods. PlanetPrefab joins a planet, its orbit line, its front trigger and its heading
 * under one pivot. The planet panel's action buttons are the ones PlanetUI shows and hides
 * according to the planet's state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The planetary scenes and prefabs: system select, the planetary system with its camera and orbit object,
/// one planet prefab per planet, the planet panel with its stage buttons and capture panel, and the stage
/// play menu.
/// </summary>
public static class PlanetaryLayout
{
    public static void Register()
    {
        // Scene names are the GameLevels enum names, so loading a scene by its enum value finds
        // the matching builder.
        EngineHost.RegisterScene(Constants.GameLevels.Scene_Planetary_System_Select.ToString(), SystemSelect);
        EngineHost.RegisterScene(Constants.GameLevels.Scene_Planetary_System.ToString(), PlanetarySystem);
        // Enum.GetValues lists values in ascending order and Skip(1) drops the first one, so the
        // lowest planet ID gets no prefab; every other ID gets a prefab at "Planet/" followed by
        // its name.
        foreach (MyUniverse.Planets id in Enum.GetValues(typeof(MyUniverse.Planets)).Cast<MyUniverse.Planets>().Skip(1))
        {
            // The foreach variable is new on each pass, so each factory captures its own id rather
            // than the last one.
            Layout.Prefab("Planet/" + id, () => PlanetPrefab(id));
        }
        Layout.Prefab("UI/PlanetCanvas", PlanetCanvas);
        Layout.Prefab("UI/StageButton", StageButton);
        Layout.Prefab("UI/CapturePlanet", CapturePanel);
        Layout.Prefab("UI/PlanetPlayMenu", PlayMenu);
    }

    static void SystemSelect()
    {
        PlanetarySystemSelect select = Layout.Child<PlanetarySystemSelect>(null, "SystemSelectCanvas");
        GameObject canvas = select.gameObject;
        select.SystemNameText = Layout.Label(canvas, "SystemName", string.Empty);
        select.SystemInfoText = Layout.Label(canvas, "SystemInfo", string.Empty);
        Layout.Button(canvas, "PreviousSystemButton", "<", select.Previous);
        Layout.Button(canvas, "NextSystemButton", ">", select.Next);
        select.SelectButton = Layout.Button(canvas, "SelectSystemButton", "Select", select.Select);
        Layout.Button(canvas, "SystemSelectBackButton", "Back", select.Back);
    }

    /// <summary>
    /// The camera looks down on the orbit object; its collider enters a planet front's trigger.
    /// </summary>
    static void PlanetarySystem()
    {
        GameObject cam = Layout.Child<Camera>(null, "MainCamera").gameObject;
        // The tag lets Camera.main find this camera, which PlanetUI.Back depends on.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 60, -60);
        cam.AddComponent<SphereCollider>();
        cam.AddComponent<CamMoveTouch>();
        // TagValues is indexed by the GameTags value, so its entries must stay in the same order
        // as the enum.
        Layout.Child(null, "Sun").tag = Tags.TagValues[(int)Tags.GameTags.OrbitObject];
        PlanetLoader loader = Layout.Child<PlanetLoader>(null, "PlanetLoader");
        Layout.Button(loader.gameObject, "SystemBackButton", "Back", loader.Back);
    }

    /// <summary>
    /// The pooled root is the orbit pivot; the planet spins on a child named by its ID, while its orbit line,
    /// front and heading sit beside it.
    /// </summary>
    static GameObject PlanetPrefab(MyUniverse.Planets id)
    {
        // The root and the spinning child both take the ID as their name, and the root's
        // ObjectData.Unit points at the child, not at the root.
        GameObject root = Layout.Child(null, id.ToString());
        Planet planet = Layout.Child<Planet>(root, id.ToString());
        root.AddComponent<ObjectData>().Unit = planet.gameObject;
        planet.planet = id;
        planet.RotationSpeed = 10;
        planet.gameObject.AddComponent<Rigidbody>();
        // The planet's own solid sphere has radius 5, separate from the front's trigger of radius
        // 3.
        planet.gameObject.AddComponent<SphereCollider>().radius = 5;
        planet.ResourcesParentObj = Layout.Child<GenerateResourcePoints>(planet.gameObject, "Resources").gameObject;
        planet.ScannersParent = Layout.Child(planet.gameObject, "Scanners");
        planet.ScannersParent.SetActive(false);
        planet.ScanModeCollider = Layout.Child<SphereCollider>(planet.gameObject, "ScanCollider");

        OrbitRenderer orbit = Layout.Child<OrbitRenderer>(root, "Orbit");
        orbit.gameObject.AddComponent<LineRenderer>();
        // The ring is drawn in its local x-y plane; turned flat so it lies in the planets' x-z plane.
        orbit.transform.localRotation = Quaternion.Euler(90, 0, 0);
        orbit.OrbitRadius = 40;
        orbit.segments = 36;
        planet.PlanetOrbit = orbit.gameObject;

        PlanetFront front = Layout.Child<PlanetFront>(root, "Front");
        front.transform.localPosition = new Vector3(7, 0, -15);
        // The front's collider is a trigger, so the camera's sphere collider passes through it
        // instead of being blocked.
        SphereCollider trigger = front.gameObject.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 3;
        // Front and planet reference each other, and the front also keeps the orbit object.
        front.PlanetScript = planet;
        front.PlanetOrbit = orbit.gameObject;
        planet.planetFront = front.gameObject;

        GameObject heading = Layout.Child<CanvasGroup>(root, "Heading").gameObject;
        heading.transform.localPosition = new Vector3(0, 8, 0);
        planet.UIHeadingCanvas = heading;
        planet.UIHeadingText = Layout.Label(heading, "HeadingText", string.Empty);
        planet.UIStatusIcon = Layout.Child<Image>(heading, "StatusIcon");
        // The status label is named with the planet ID followed by "Status", so each planet's
        // label has a distinct name.
        planet.UIStatusText = Layout.Label(heading, id + "Status", string.Empty);
        return root;
    }

    static GameObject PlanetCanvas()
    {
        PlanetUI ui = Layout.Child<PlanetUI>(null, "PlanetCanvas");
        GameObject canvas = ui.gameObject;
        ui.PlanetNameText = Layout.Label(canvas, "PlanetNameText", string.Empty);
        ui.StatusText = Layout.Label(canvas, "PlanetStatusText", string.Empty);
        ui.StagesContainer = Layout.Child(canvas, "Stages");
        // PlanetUI shows at most one of these three buttons at a time: Unlock while locked,
        // Capture while unlocked but not captured, and Scan only once captured.
        ui.UnlockButton = Layout.Button(canvas, "UnlockButton", "Unlock", ui.UnlockPlanet);
        ui.CaptureButton = Layout.Button(canvas, "OpenCaptureButton", "Capture", ui.OpenCapture);
        ui.ScanButton = Layout.Button(canvas, "ScanButton", "Scan", ui.ToggleScanMode);
        Layout.Button(canvas, "PlanetBackButton", "Back", ui.Back);
        return canvas;
    }

    static GameObject StageButton()
    {
        Button button = Layout.Child<Button>(null, "StageButton");
        // The Text sits on the button's own object, and PlanetUI reads it with
        // GetComponentInChildren, which also searches that object.
        button.gameObject.AddComponent<Text>();
        return button.gameObject;
    }

    static GameObject CapturePanel()
    {
        CapturePlanet capture = Layout.Child<CapturePlanet>(null, "CapturePlanet");
        capture.InfoText = Layout.Label(capture.gameObject, "CaptureInfo", string.Empty);
        Layout.Button(capture.gameObject, "CaptureButton", "Capture", capture.Capture);
        Layout.Button(capture.gameObject, "CaptureCloseButton", "Close", capture.Close);
        return capture.gameObject;
    }

    static GameObject PlayMenu()
    {
        PlanetPlayMenu menu = Layout.Child<PlanetPlayMenu>(null, "PlanetPlayMenu");
        GameObject panel = menu.gameObject;
        menu.PlanetName = Layout.Label(panel, "PlayMenuPlanet", string.Empty);
        menu.StageName = Layout.Label(panel, "PlayMenuStage", string.Empty);
        menu.Crystals = Layout.Label(panel, "Crystals", string.Empty);
        menu.Power = Layout.Label(panel, "Power", string.Empty);
        menu.MessageText = Layout.Label(panel, "PlayMenuMessage", string.Empty);
        DifficultyChooser chooser = Layout.Child<DifficultyChooser>(panel, "ChooseDifficulty");
        // All difficulty toggles share one ToggleGroup, so turning one on turns the others off.
        ToggleGroup group = chooser.gameObject.AddComponent<ToggleGroup>();
        // Toggles are appended in TagValues order, so index i of difficultyToggles matches entry i
        // of TagValues.
        foreach (string difficulty in DifficultyLevel.TagValues)
        {
            chooser.difficultyToggles.Add(Layout.Toggle(chooser.gameObject, difficulty + "Toggle", difficulty, group));
        }
        menu.ChooseDifficultyGO = chooser.gameObject;
        menu.RewardScroller = Layout.Child<ScrollRect>(panel, "RewardScroller");
        menu.RewardsContainer = Layout.Child(menu.RewardScroller.gameObject, "Rewards");
        menu.PlayButton = Layout.Button(panel, "PlayStageButton", "Play", menu.PlayButtonClick);
        Layout.Button(panel, "PlayMenuBackButton", "Back", menu.BackButton);
        Layout.Button(panel, "UpgradeButton", "Upgrade", menu.OpenUpgradeMenu);
        return panel;
    }
}
