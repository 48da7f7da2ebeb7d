// Stand-in for UnityEngine (Unity engine): Object (name, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType, null checks) and ScriptableObject.
using System;
using System.Runtime.CompilerServices;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        // Set at the end of the frame of a Destroy (or by a scene load / Engine.Reset): the object then compares equal to null.
        internal bool destroyed;
        internal bool destroyQueued;

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Assets.InstantiateObject(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Assets.InstantiateObject(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Assets.InstantiateObject(original, null, position);

        /// <summary>Destroyed at the end of the frame (OnDestroy, children first).</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.destroyQueued) return;
            obj.destroyQueued = true;
            Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        /// <summary>The first component of type T on an active object of the scene, in hierarchy order.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject root in Engine.RootObjects)
            {
                T found = root.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
