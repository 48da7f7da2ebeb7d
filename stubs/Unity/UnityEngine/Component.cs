// Stand-in for UnityEngine (Unity engine): Component, Behaviour, MonoBehaviour (messages, coroutines) and Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Component, Behaviour and MonoBehaviour: component lookups forward to the
    /// owning GameObject, and each coroutine runs on a stack of enumerators, so a yielded
    /// IEnumerator runs nested. Unlike Unity, which waits for a yielded Coroutine to end, any
    /// yielded value other than an IEnumerator waits only one frame here, and that includes a
    /// Coroutine from StartCoroutine.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] GameObject m_GameObject;

        public GameObject gameObject { get => m_GameObject; internal set => m_GameObject = value; }
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get => m_GameObject.name;
            set => m_GameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        // Lifecycle state, kept by the engine.
        internal bool awoken, isOn, started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    /// <summary>Awake, OnEnable, Start, Update, OnDisable, OnDestroy and OnApplicationQuit are found by name, any access level.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield now; `yield return null` waits a frame, a yielded IEnumerator runs nested.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            if (co.Step()) Engine.coroutines.Add(co);
            return co;
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Alive => owner != null && owner.gameObject.activeInHierarchy;

        /// <summary>Runs until the next frame wait; false once finished.</summary>
        internal bool Step()
        {
            lastFrame = Time.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    return false;
                }
                if (!more) { stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                return true;
            }
            return false;
        }
    }
}
