// Stand-in for the Unity player loop (Unity engine runtime): frames, MonoBehaviour messages, coroutines, end-of-frame destruction, scene loads and the main-thread SynchronizationContext.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace UnityStandIn
{
    /// <summary>
    /// One frame: time advances; a requested scene load; the task hook (UniTask) and posted continuations;
    /// Start of newly enabled behaviours; Update; coroutines; the tween hook (DOTween); posted continuations;
    /// then the objects destroyed this frame (OnDisable, OnDestroy, children first).
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<UnityEngine.Coroutine> coroutines = new List<UnityEngine.Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(string name, AsyncOperation op)> pendingLoads = new List<(string, AsyncOperation)>();
        internal static string activeScene = "";
        static MainThreadContext context = new MainThreadContext();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised by Reset; the UniTask and DOTween stand-ins drop their pending work.</summary>
        public static event Action Resetting;
        /// <summary>Set by the UniTask stand-in; called at the head of each frame.</summary>
        public static Action TaskStep;
        /// <summary>Set by the DOTween stand-in; called after coroutines with Time.deltaTime.</summary>
        public static Action<float> TweenStep;

        /// <summary>Set by Application.Quit, after OnApplicationQuit.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>The scene's root objects, then the ones kept by DontDestroyOnLoad, each in hierarchy order.</summary>
        public static IReadOnlyList<GameObject> RootObjects
        {
            get
            {
                var list = new List<GameObject>();
                foreach (GameObject r in roots) if (!r.keep && !r.destroyed) list.Add(r);
                foreach (GameObject r in roots) if (r.keep && !r.destroyed) list.Add(r);
                return list;
            }
        }

        /// <summary>Destroys everything (without calling game code) and clears resources, scene, time, Random and input.</summary>
        public static void Reset()
        {
            foreach (GameObject r in roots.ToArray()) MarkDestroyed(r);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            Assets.Reset();
            activeScene = "";
            Time.frameCount = 0;
            Time.time = 0;
            Random.Reset();
            InputAction.enabledActions.Clear();
            QuitRequested = false;
            context = new MainThreadContext();
            Enter();
            Resetting?.Invoke();
        }

        /// <summary>Builds Scenes/&lt;name&gt; now, as the player loads its first scene (Awake and OnEnable at once, Start in the next frame).</summary>
        public static void LoadFirstScene(string name)
        {
            Enter();
            LoadSceneNow(name);
        }

        public static void Frame()
        {
            Enter();
            Time.frameCount++;
            Time.time += Time.deltaTime;

            if (pendingLoads.Count > 0)
            {
                var loads = pendingLoads.ToArray();
                pendingLoads.Clear();
                foreach (var (name, op) in loads)
                {
                    LoadSceneNow(name);
                    op.Complete();
                }
            }

            // Start goes to behaviours enabled since the last frame, not to those that the task
            // step below creates (GamePanel yields one frame before it hands CardList the day).
            Behaviour[] enabledBefore = behaviours.ToArray();
            Hook(TaskStep);
            context.Drain();

            // As in Unity, an object destroyed before its first frame (e.g. from Awake) never starts.
            foreach (Behaviour b in enabledBefore)
                if (!b.started && b.isOn && !b.destroyed && !b.destroyQueued && !b.gameObject.destroyQueued)
                {
                    b.started = true;
                    Send(b, "Start");
                }

            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && b.isOn && !b.destroyed) Send(b, "Update");

            foreach (UnityEngine.Coroutine co in coroutines.ToArray())
            {
                if (co.lastFrame == Time.frameCount) continue; // started this frame: resumes next frame
                if (!co.Alive || !co.Step()) coroutines.Remove(co);
            }

            if (TweenStep != null) Hook(() => TweenStep(Time.deltaTime));
            context.Drain();

            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>ceil(seconds * 60) frames (stops early once quit).</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Any key: performs every enabled input action.</summary>
        public static void PressAnyKey()
        {
            Enter();
            foreach (InputAction action in InputAction.enabledActions.ToArray())
            {
                if (!action.enabled) continue;
                try { action.Perform(); }
                catch (Exception e) { LogException(e); }
            }
        }

        /// <summary>What Debug.LogException does: one line, "[Exception] Type: message (at ...)".</summary>
        public static void LogException(Exception e)
        {
            while (e.InnerException != null && (e is TargetInvocationException || e is AggregateException a && a.InnerExceptions.Count == 1))
                e = e.InnerException;
            string where = e.StackTrace?.Split('\n')[0].Trim();
            Debug.Write("[Exception] ", e.GetType().Name + ": " + e.Message + (string.IsNullOrEmpty(where) ? "" : " (" + where + ")"));
        }

        static void Enter()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        static void Hook(Action hook)
        {
            if (hook == null) return;
            try { hook(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void Post(Action action) => context.Post(_ => action(), null);

        internal static void Quit()
        {
            if (QuitRequested) return;
            foreach (Behaviour b in behaviours.ToArray())
                if (b.awoken && !b.destroyed) Send(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        #region Messages

        static MethodInfo FindMessage(Type type, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                return messages[(type, name)] = m;
            }
        }

        internal static void Send(Behaviour b, string message)
        {
            MethodInfo m = FindMessage(b.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, null);
                if (result is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        /// <summary>Awake (once) and OnEnable for each behaviour of an object that became active, then its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabled && !b.isOn && go.activeInHierarchy && !b.destroyed)
                {
                    b.isOn = true;
                    Send(b, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.isOn)
                {
                    b.isOn = false;
                    Send(b, "OnDisable");
                }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        /// <summary>After SetActive or SetParent: OnEnable/OnDisable (and a first Awake) if activeInHierarchy changed.</summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go.inScene || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == was) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.inScene || !b.awoken || b.destroyed) return;
            if (b.enabled && !b.isOn && b.gameObject.activeInHierarchy)
            {
                b.isOn = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabled && b.isOn)
            {
                b.isOn = false;
                Send(b, "OnDisable");
            }
        }

        /// <summary>AddComponent on a scene object: Awake and OnEnable at once if the object is active.</summary>
        internal static void Added(Component c)
        {
            if (!(c is Behaviour b)) return;
            behaviours.Add(b);
            if (!c.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.isOn && !b.destroyed && c.gameObject.activeInHierarchy)
            {
                b.isOn = true;
                Send(b, "OnEnable");
            }
        }

        /// <summary>A built or copied tree enters the scene (no messages yet).</summary>
        internal static void Register(GameObject go)
        {
            go.inScene = true;
            foreach (Component c in go.components)
                if (c is Behaviour b) behaviours.Add(b);
            foreach (Transform child in go.transform.children) Register(child.gameObject);
        }

        #endregion

        #region Destruction and scenes

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    DestroyTree(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is Behaviour b && c.gameObject.inScene) Ending(b);
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void Ending(Behaviour b)
        {
            if (b.isOn)
            {
                b.isOn = false;
                Send(b, "OnDisable");
            }
            if (b.awoken) Send(b, "OnDestroy");
        }

        /// <summary>Children first: OnDisable and OnDestroy, then the object leaves its parent.</summary>
        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            if (go.inScene)
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed) Ending(b);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            go.transform.Detach();
        }

        internal static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        static void LoadSceneNow(string name)
        {
            foreach (GameObject root in roots.ToArray())
                if (!root.keep) DestroyTree(root);
            activeScene = name;
            List<GameObject> built = Assets.BuildScene(name);
            foreach (GameObject go in built)
            {
                Register(go);
                roots.Add(go);
            }
            foreach (GameObject go in built)
                if (go.activeSelf && !go.destroyed) Activate(go);
        }

        #endregion

        /// <summary>Posts queue up and run inside the frame; exceptions (async void) go to Debug.LogException.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;

            public void Drain()
            {
                while (queue.TryDequeue(out var item))
                {
                    try { item.Item1(item.Item2); }
                    catch (Exception e) { LogException(e); }
                }
            }
        }
    }
}
