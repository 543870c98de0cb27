/*
 * Checks the game's helper code one small case at a time: VELTEREL_Utilities maths and screen
 * placement, ObjectData's script index and lifecycle calls, SpritesManager's choices,
 * UpgradedObject's visibility, timed notifications, pooled loading canvases and PersistentObject
 * across a scene load. The first test runs many helpers in one body, so each step sees the state
 * the earlier steps left, such as the Screen size restored in its finally block. The random
 * helpers are checked over many runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelpersTests : GameTest
{
    /// <summary>
    /// Counts each call so the test can show that ObjectData passed Initialize and PreDeath on to
    /// this script exactly once.
    /// </summary>
    class Initialized : MonoBehaviour, IInitialize, IPreDeath
    {
        public int initialized, preDeaths;
        public void Initialize() { initialized++; }
        public void PreDeath() { preDeaths++; }
    }

    [Fact]
    public void HelpersDoTheirJobs()
    {
        // Utilities: shuffling keeps the items, points lie on the circle, overlay canvases give screen positions.
        List<int> items = Enumerable.Range(0, 10).ToList();
        Assert.Equal(Enumerable.Range(0, 10), VELTEREL_Utilities.ShuffleList(items).OrderBy(i => i));
        List<VELTEREL_Point> points = VELTEREL_Utilities.GetPointsOnACircle(4, 2f);
        // Four points on a circle of radius 2: the first lies at x 2, and the next at y 2, a
        // quarter turn on.
        Assert.Equal(2f, points[0].x, 4);
        Assert.Equal(2f, points[1].y, 4);
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        GameObject child = new GameObject("Child");
        child.transform.SetParent(canvas.transform);
        child.transform.position = new Vector3(30, 40, 0);
        // On a screen-space overlay canvas the world position serves as the screen position, so
        // (30,40) comes back unchanged. The canvas object itself has no parent canvas, hence null.
        Assert.Equal(new Vector2(30, 40), VELTEREL_Utilities.GetScreenPosForObject(child));
        Assert.Null(VELTEREL_Utilities.GetParentCanvas(canvas));

        // ObjectData: scripts indexed by their exact type; Initialize and PreDeath reach the unit.
        GameObject unit = new GameObject("Unit");
        unit.SetActive(false);
        Initialized init = unit.AddComponent<Initialized>();
        ObjectData data = unit.AddComponent<ObjectData>();
        data.Unit = unit;
        unit.SetActive(true);
        // Scripts are looked up by exact type. Initialized is found, but asking for MonoBehaviour
        // gives null even though Initialized derives from it.
        Assert.Same(init, data.GetMonoOfType<Initialized>());
        Assert.Null(data.GetMonosOfType<MonoBehaviour>());
        data.Initialize();
        data.PreDeath();
        Assert.Equal(1, init.initialized);
        Assert.Equal(1, init.preDeaths);

        // SpritesManager: the sprite sheet by screen width, unknown icons fall back to the empty icon, medals.
        try
        {
            Screen.SetResolution(800, 600, true);
            SpritesManager.Instance.Init(() => { });
            Assert.Equal("1x", tk2dSystem.CurrentPlatform);
            Screen.SetResolution(1920, 1080, true);
            SpritesManager.Instance.Init(() => { });
            Assert.Equal("4x", tk2dSystem.CurrentPlatform);
        }
        finally
        {
            Screen.SetResolution(1280, 720, true);
        }
        Assert.Same(GameManager.Instance.GetEmtptyIcon(), SpritesManager.Instance.GetUIIconFor("no_such_icon"));
        Assert.Equal("UIMedalGold", SpritesManager.Instance.GetMedalSpriteForDifficulty(DifficultyLevel.name.Hard).name);
        Assert.Equal("UIMedalInsane", SpritesManager.Instance.GetMedalSpriteForDifficulty(DifficultyLevel.name.Extreme).name);

        // UpgradedObject: shown only at its unit's upgrade level.
        GameObject parentUnit = new GameObject("Laser");
        GameObject level1 = new GameObject("Level1");
        level1.SetActive(false);
        level1.AddComponent<UpgradedObject>().ParentUnit = parentUnit;
        // Level1 keeps belongsToLevel's default and stays shown. Level2 hides itself on activation
        // because the unit is not at that level.
        level1.SetActive(true);
        Assert.True(level1.activeSelf);
        GameObject level2 = new GameObject("Level2");
        level2.SetActive(false);
        UpgradedObject upgraded2 = level2.AddComponent<UpgradedObject>();
        upgraded2.ParentUnit = parentUnit;
        upgraded2.belongsToLevel = UpgradeChain.UnitUpgradeLevel.Level2;
        level2.SetActive(true);
        Assert.False(level2.activeSelf);

        // A notification closes itself after four seconds, or after the time it is given.
        UISystem.Instance.ShowGenericUINotification("Hello", UISystem.NotificationLocation.Top);
        Assert.Contains("Message: Hello", Commands.Texts());
        Wait(4.1f);
        Assert.DoesNotContain("Message: Hello", Commands.Texts());

        // Loading canvases: texts come back to their defaults; cancelling answers the caller and closes.
        GameObject loading = GeneralPool.Instance.getItemFromPool(Tags.GameTags.UI, "LoadingCanvasWithCancel");
        bool cancelled = false;
        // The caption passed in shows on the button. After the click the canvas closes, the pool
        // hands back the same object, and its button shows the default Cancel again.
        loading.GetComponent<UILoadingCanvasWithCancel>().Initialize(() => cancelled = true, "Saving...", "Hide");
        Assert.Contains("CancelLoadingButton: Hide", Commands.Texts());
        Click("CancelLoadingButton");
        Assert.True(cancelled);
        Assert.False(loading.activeSelf);
        Assert.Same(loading, GeneralPool.Instance.getItemFromPool(Tags.GameTags.UI, "LoadingCanvasWithCancel"));
        Assert.Contains("CancelLoadingButton: Cancel", Commands.Texts());
        GameObject generic = GeneralPool.Instance.getItemFromPool(Tags.GameTags.UI, "GenericLoadingCanvas");
        generic.GetComponent<UIGenericLoadingCanvas>().Initialize("Connecting...");
        // Returning the generic canvas to the pool puts its text back to Loading..., dropping the
        // Connecting... it was given.
        GeneralPool.Instance.returnItemToPool(generic);
        Assert.Equal("Loading...", generic.GetComponent<UIGenericLoadingCanvas>().uiText.text);
    }

    [Fact]
    public void RandomPicksAreUniqueAndChancesKeepTheirBounds()
    {
        List<int> pool = Enumerable.Range(0, 5).ToList();
        for (int run = 0; run < 50; run++)
        {
            // Over fifty runs with the same pool of five, each pick list must hold five distinct
            // values, while the call with 6 gets null.
            List<int> picks = VELTEREL_Utilities.GetRandomUniqueValues(0, 5, pool);
            Assert.Equal(5, picks.Distinct().Count());
        }
        Assert.Null(VELTEREL_Utilities.GetRandomUniqueValues(0, 6, pool));
        Assert.All(Enumerable.Range(0, 200), i => Assert.True(VELTEREL_Utilities.GetChance(100)));
        Assert.All(Enumerable.Range(0, 200), i => Assert.False(VELTEREL_Utilities.GetChance(-1)));
    }

    [Fact]
    public void LookAt2DTurnsAnAlreadyTurnedObjectUpTowardsTheTarget()
    {
        GameObject turret = new GameObject("Turret");
        turret.transform.rotation = Quaternion.Euler(0, 0, 30);
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(5, 0, 0);
        bool done = false;
        // The turret starts turned 30 degrees about z and the target lies along +x. Once the 0.5 s
        // turn has ended (checked after 0.6 s), the callback has run and the up vector points
        // along +x.
        VELTEREL_Utilities.LookAt2D(turret, target, 0.5f, () => done = true);
        Wait(0.6f);
        Assert.True(done);
        Assert.Equal(1f, turret.transform.up.x, 3);
    }

    [Fact]
    public void ScaledScreenPositionFollowsTheMatchedSide()
    {
        CanvasScaler scaler = new GameObject("Scaler").AddComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(2560, 2160);
        scaler.matchWidthOrHeight = 0;
        // With the 1280x720 screen, the reference is 2 times as wide and 3 times as tall. Matching
        // width (0) doubles (10,20) to (20,40), matching height (1) triples it to (30,60), and 0.5
        // leaves it unchanged.
        Assert.Equal(new Vector2(20, 40), VELTEREL_Utilities.GetScaledScreenPos(new Vector2(10, 20), scaler));
        scaler.matchWidthOrHeight = 1;
        Assert.Equal(new Vector2(30, 60), VELTEREL_Utilities.GetScaledScreenPos(new Vector2(10, 20), scaler));
        scaler.matchWidthOrHeight = 0.5f;
        Assert.Equal(new Vector2(10, 20), VELTEREL_Utilities.GetScaledScreenPos(new Vector2(10, 20), scaler));
    }

    [Fact]
    public void PersistentObjectKeepsTheFirstCopyAcrossLoads()
    {
        string tag = GameManager.Instance.constants.PersistentObjects;
        GameObject first = new GameObject("Persistent");
        first.tag = tag;
        first.AddComponent<PersistentObject>();
        EngineHost.RegisterScene("Scene_WithPersistentCopy", () =>
        {
            GameObject copy = new GameObject("PersistentCopy");
            copy.tag = tag;
            copy.AddComponent<PersistentObject>();
        });
        // A frame runs before the load is requested. LoadScene takes effect only at the end of a
        // frame, hence the second Frame.
        EngineHost.Frame();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_WithPersistentCopy");
        EngineHost.Frame();
        // The copy built by the new scene is gone. Only the first object remains, and
        // constants.persistentObjects points at it too.
        Assert.Single(GameObject.FindGameObjectsWithTag(tag));
        Assert.Same(first, GameObject.FindWithTag(tag));
        Assert.Same(first, GameManager.Instance.constants.persistentObjects);
    }
}
