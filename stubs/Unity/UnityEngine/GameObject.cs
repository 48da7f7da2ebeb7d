// Stand-in for UnityEngine (Unity engine): GameObject (components, activation, hierarchy searches, GameObject.Find).
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject. Each object holds its own component list and gets messages only
    /// when built in the scene. Activation, Find and the component searches all walk the transform
    /// tree.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        // In the scene (not a prefab template loaded from Resources): gets messages, found by Find.
        internal bool inScene;
        // Kept by DontDestroyOnLoad.
        internal bool keep;

        public Transform transform { get; private set; }

        /// <summary>A new object at the root of the scene.</summary>
        public GameObject(string name = "New Game Object") : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            // Unlike Unity, which gives a new object a plain Transform, every object here gets a
            // RectTransform.
            transform = new RectTransform();
            Attach(transform);
            if (inScene) Engine.roots.Add(this);
        }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Engine.ActiveChanged(this, was);
        }

        /// <summary>
        /// Only names are compared, so a name containing '/' is not read as a hierarchy path,
        /// unlike Unity's Find.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.RootObjects)
            {
                GameObject found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.activeSelfValue) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindActive(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (inScene) Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>This object and everything below it, depth first; inactive objects only with includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInParent<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>This object and its ancestors, nearest first.</summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                    if (c is T found) list.Add(found);
            }
            return list.ToArray();
        }
    }
}
