// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and MonoBehaviour.
// Lifecycle messages are delivered by EngineHost the way Unity delivers them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { EngineHost.Destroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // This marks the root of the object's hierarchy, so passing a child keeps the whole
            // tree alive. Unity applies DontDestroyOnLoad only to root objects and warns when it
            // is given a child.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>Builds a fresh copy of a prefab loaded through Resources.Load.</summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Instantiate(original); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineHost.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().FirstOrDefault(c => c != null);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        internal Func<GameObject> prefabBuilder;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t) || EngineHost.NeedsRectTransform(t));
            Component t0 = rect ? new RectTransform() : new Transform();
            t0.gameObject = this;
            this.components.Add(t0);
            EngineHost.Register(this);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfFlag) return false;
                }
                return !destroyed && !isAsset;
            }
        }

        public void SetActive(bool value) { EngineHost.SetActive(this, value); }
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return EngineHost.AddComponent(this, type); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => (c as Object) != null); }
        public T[] GetComponents<T>() { return components.OfType<T>().Where(c => (c as Object) != null).ToArray(); }
        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null);
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(transform, type, includeInactive, found);
            return found.ToArray();
        }

        static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isAsset) return;
            found.AddRange(t.gameObject.components.Where(c => type.IsInstanceOfType(c) && c != null));
            foreach (Transform child in t.children.ToArray()) Collect(child, type, includeInactive, found);
        }

        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            // Components on inactive parents are included here. Unity's parameterless
            // GetComponentsInParent skips components on inactive objects.
            for (Transform t = transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // This likewise returns a match even from an inactive object, unlike Unity's default.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            // The name is compared as a whole, so a path such as Parent/Child never matches here.
            // Unity's Find treats a name with slashes as a path through the hierarchy.
            return EngineHost.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that was never defined just gives an empty result in this stub. Unity throws
            // for tags that are not defined in the project, and so does its FindGameObjectWithTag.
            return EngineHost.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform { get { return owner.transform; } }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(); }
        public bool CompareTag(string t) { return owner.CompareTag(t); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken;
        internal bool enableSent;
        internal bool started;

        public bool enabled
        {
            get { return enabledFlag; }
            set { EngineHost.SetEnabled(this, value); }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutine(this, routine); }
        public void StopAllCoroutines() { EngineHost.StopAllCoroutines(this); }
        public void Invoke(string methodName, float time) { EngineHost.Invoke(this, methodName, time); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
