// Host-facing part of the Unity engine stand-in (not a Unity type): registers the scenes and prefabs (the layout),
// runs frames (Start, FixedUpdate and physics, Update, coroutines, invokes, end of frame, scene loads), delivers the
// lifecycle messages as Unity does, and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every frame advances the clock by exactly this step, unlike Unity, where the frame
        /// length comes from the real time each frame took.
        /// </summary>
        public const float FrameTime = 0.02f;

        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabAssets = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static List<GameObject> objects = new List<GameObject>();
        static List<Component> behaviours = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<GameObject> built = new List<GameObject>();
        static int building;
        static int frame;
        static string pendingScene;

        public static string ActiveScene { get; private set; } = "";
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions the game's code threw inside engine callbacks (logged and carried on, as Unity
        /// does).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static TextWriter Log = Console.Out;

        internal static void Write(string line) { Log.WriteLine(line); }

        // ---------------------------------------------------------------- layout

        public static void RegisterScene(string name, Action build)
        {
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            sceneBuilders[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

        internal static GameObject LoadPrefab(string path)
        {
            GameObject asset;
            if (prefabAssets.TryGetValue(path, out asset)) return asset;
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build)) return null;
            building++;
            int first = objects.Count;
            asset = build();
            building--;
            // The asset copy is kept out of the scene: it gets no messages and is never found.
            foreach (GameObject g in objects.Skip(first).ToList())
            {
                g.isAsset = true;
                objects.Remove(g);
                built.Remove(g);
            }
            behaviours.RemoveAll(c => c.gameObject.isAsset);
            asset.name = Path.GetFileName(path);
            asset.prefabBuilder = build;
            prefabAssets[path] = asset;
            return asset;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject prefab = original as GameObject;
            // Only prefabs loaded through Resources.Load can be copied here, and anything else
            // throws, while Unity's Instantiate also copies scene objects and components.
            if (prefab == null || prefab.prefabBuilder == null)
            {
                throw new NotSupportedException("Only prefabs loaded through Resources.Load can be instantiated here.");
            }
            GameObject copy = Build(() => prefab.prefabBuilder());
            copy.name = prefab.name + "(Clone)";
            return copy;
        }

        /// <summary>Runs a builder, then wakes what it made: objects are complete before Awake and OnEnable run.</summary>
        static T Build<T>(Func<T> builder)
        {
            building++;
            T result;
            try { result = builder(); }
            finally { building--; }
            if (building == 0)
            {
                List<GameObject> made = built;
                built = new List<GameObject>();
                foreach (GameObject g in made) Wake(g);
            }
            return result;
        }

        /// <summary>Every public or [SerializeField] reference the builder left unset gets a blank placeholder: a
        /// child object named after the field, carrying that component type. Unset art gets a blank asset.</summary>
        public static void FillBlanks(Component target)
        {
            // Unity leaves an unassigned serialized or public reference null, so these
            // placeholders have no counterpart there.
            for (Type t = target.GetType(); t != null && t.Assembly == typeof(EngineHost).Assembly && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(GameObject))
                    {
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(target.transform, false);
                        f.SetValue(target, child);
                    }
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        var child = ft == typeof(RectTransform) ? new GameObject(f.Name, ft) : new GameObject(f.Name);
                        child.transform.SetParent(target.transform, false);
                        Component c = typeof(Transform).IsAssignableFrom(ft) ? child.transform : child.AddComponent(ft);
                        f.SetValue(target, c);
                        if (c is MonoBehaviour) FillBlanks(c);
                    }
                    else if ((ft == typeof(Sprite) || ft == typeof(Texture2D) || ft == typeof(AudioClip)))
                    {
                        var blank = (Object)Activator.CreateInstance(ft, true);
                        blank.name = f.Name;
                        f.SetValue(target, blank);
                    }
                }
            }
        }

        // ---------------------------------------------------------------- objects and lifecycle

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            if (building > 0) built.Add(g);
        }

        public static IEnumerable<GameObject> LiveObjects() { return objects.ToArray().Where(g => !g.destroyed); }

        internal static bool NeedsRectTransform(Type t)
        {
            return t.Namespace == "UnityEngine.UI" || t == typeof(Canvas) || t == typeof(CanvasGroup);
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (g.GetComponent(r.type) == null) AddComponent(g, r.type);
            }
            if (NeedsRectTransform(type) && !(g.transform is RectTransform)) MakeRectTransform(g);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = g;
            g.components.Add(c);
            if (c is Behaviour) behaviours.Add(c);
            if (building == 0 && g.activeInHierarchy) Wake(c);
            return c;
        }

        static void MakeRectTransform(GameObject g)
        {
            Transform old = g.transform;
            var rt = new RectTransform { gameObject = g, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.parentTransform = old.parentTransform;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            foreach (Transform child in old.children)
            {
                child.parentTransform = rt;
                rt.children.Add(child);
            }
            g.components[0] = rt;
        }

        static void Wake(GameObject g)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray()) Wake(c);
        }

        static void Wake(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabledFlag && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
            var mb = b as MonoBehaviour;
            if (mb != null) StopAllCoroutines(mb);
        }

        static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
            {
                foreach (GameObject d in Subtree(child.gameObject)) yield return d;
            }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeSelfFlag == value) return;
            List<GameObject> tree = Subtree(g).ToList();
            List<bool> before = tree.Select(o => o.activeInHierarchy).ToList();
            g.activeSelfFlag = value;
            if (building > 0 || g.isAsset) return;
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] == tree[i].activeInHierarchy) continue;
                if (value) Wake(tree[i]);
                else foreach (Behaviour b in tree[i].components.OfType<Behaviour>().ToArray()) Sleep(b);
            }
        }

        internal static void ParentChanged(GameObject g)
        {
            if (building > 0 || g.isAsset) return;
            foreach (GameObject o in Subtree(g))
            {
                if (o.activeInHierarchy) Wake(o);
                else foreach (Behaviour b in o.components.OfType<Behaviour>().ToArray()) Sleep(b);
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            if (building > 0 || !b.gameObject.activeInHierarchy) return;
            if (value) Wake(b);
            else if (b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Destroy(Object obj)
        {
            // The object, its children and their components are destroyed at once, with OnDisable
            // and OnDestroy sent now, while Unity's Destroy waits until the end of the current
            // frame.
            if (obj == null) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (GameObject o in Subtree(go).ToList())
                {
                    foreach (Component c in o.components.ToArray()) DestroyComponent(c);
                    o.destroyed = true;
                    objects.Remove(o);
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null && !b.destroyed)
            {
                Sleep(b);
                if (b.awoken) Send(b, "OnDestroy");
                invokes.RemoveAll(i => i.owner == b);
            }
            c.destroyed = true;
            behaviours.Remove(c);
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m;
            if (messages.TryGetValue((type, name), out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            messages[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message method if the script has one. An exception is logged and the frame goes on,
        /// as in Unity.</summary>
        internal static void Send(Component target, string name, object arg = null)
        {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                var routine = result as IEnumerator;
                if (routine != null) StartCoroutine((MonoBehaviour)target, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every enabled script on an object (physics callbacks).</summary>
        internal static void SendToObject(GameObject g, string name, object arg)
        {
            foreach (Behaviour b in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.enableSent && !b.destroyed) Send(b, name, arg);
            }
        }

        // ---------------------------------------------------------------- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner).ToList()) StopCoroutine(owner, co);
        }

        static void Step(Coroutine co)
        {
            co.lastStepFrame = frame;
            co.waitEndOfFrame = false;
            co.waitingOn = null;
            co.resumeAt = 0;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                }
                if (co.done) return;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        coroutines.Remove(co);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                // A WWW yield resumes the coroutine at once here, whereas Unity holds it until the
                // download is done.
                if (current is WWW) continue;
                if (current is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                else if (current is WaitForEndOfFrame) co.waitEndOfFrame = true;
                else if (current is Coroutine) co.waitingOn = (Coroutine)current;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitEndOfFrame != endOfFrame) continue;
                if (!endOfFrame && co.lastStepFrame == frame) continue;
                if (co.waitingOn != null && !co.waitingOn.done) continue;
                if (Time.time + 1e-4f < co.resumeAt) continue;
                Step(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (Time.time + 1e-4f < i.at || !invokes.Remove(i)) continue;
                if (i.owner != null) Send(i.owner, i.method);
            }
        }

        // ---------------------------------------------------------------- frames and scenes

        /// <summary>Loads a scene now (the host's first scene); the game itself goes through SceneManager.</summary>
        public static void LoadScene(string name)
        {
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder)) throw new ArgumentException("No scene registered as " + name);
            foreach (GameObject g in LiveObjects().Where(o => o.transform.parentTransform == null && !o.keptOnLoad).ToList())
            {
                Destroy(g);
            }
            ActiveScene = name;
            Build(() => { builder(); return 0; });
            int index = sceneOrder.IndexOf(name);
            foreach (Behaviour b in behaviours.OfType<MonoBehaviour>().ToArray())
            {
                if (b.enableSent && !b.destroyed) Send(b, "OnLevelWasLoaded", index);
            }
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>One frame of FrameTime seconds (scaled by Time.timeScale).</summary>
        public static void Frame()
        {
            if (pendingScene != null) LoadPendingScene();
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Behaviour b in Live())
            {
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate and one physics step run exactly once per frame here, while Unity
                // runs as many fixed steps of Time.fixedDeltaTime as the elapsed time covers,
                // which can be none or several in one frame.
                foreach (Behaviour b in Live()) Send(b, "FixedUpdate");
                PhysicsWorld.Step(Time.fixedDeltaTime * Time.timeScale);
            }
            foreach (Behaviour b in Live())
            {
                if (b.started) Send(b, "Update");
            }
            RunCoroutines(false);
            RunInvokes();
            RunCoroutines(true);
            if (pendingScene != null) LoadPendingScene();
        }

        static IEnumerable<Behaviour> Live()
        {
            return behaviours.OfType<MonoBehaviour>().ToArray().Where(b => b.enableSent && !b.destroyed);
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            LoadScene(name);
        }

        /// <summary>Advances time by whole frames; stops early when the game asks to quit.</summary>
        public static void Advance(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds, at most maxSeconds of frames; answers whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Round(maxSeconds / FrameTime);
            for (int i = 0; i < frames && !condition(); i++) Frame();
            return condition();
        }

        /// <summary>Destroys every object, clears every static event in the game's assembly, and starts time and
        /// the preferences again (from GAME_DATA_DIR as it is now).</summary>
        public static void Reset()
        {
            // Scripts' OnDisable may make objects (plug-in singletons) while others go: a second pass takes those.
            for (int pass = 0; pass < 2; pass++) foreach (GameObject g in objects.ToList()) Destroy(g);
            objects = new List<GameObject>();
            behaviours = new List<Component>();
            coroutines = new List<Coroutine>();
            invokes.Clear();
            built = new List<GameObject>();
            building = 0;
            pendingScene = null;
            ActiveScene = "";
            QuitRequested = false;
            Errors.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            PlayerPrefs.Reload();
            foreach (Type t in typeof(EngineHost).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
                }
            }
        }
    }
}
