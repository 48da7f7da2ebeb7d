// Stand-in for UnityEngine.Events (Unity engine): UnityAction, UnityEvent and UnityEvent<T0> with persistent (editor-made) listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityStandIn;

namespace UnityEngine.Events
{
    /// <summary>
    /// Imitates Unity's UnityEvent types. Invoke calls the persistent (editor-made) listeners
    /// first, then the runtime ones. Each list is walked over a copy, so a listener can add or
    /// remove listeners while the call is running.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A listener as the editor stores it: a target object and a method name, called before the runtime listeners.</summary>
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
        }

        internal readonly List<PersistentCall> persistent = new List<PersistentCall>();

        internal void AddPersistent(Object target, string method) => persistent.Add(new PersistentCall { target = target, method = method });

        /// <summary>A new event of the same type with the persistent listeners only, targets mapped (Instantiate).</summary>
        internal UnityEventBase CopyWith(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall c in persistent) copy.AddPersistent(map(c.target), c.method);
            return copy;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall c in persistent.ToArray())
            {
                if (c.target == null) continue;
                MethodInfo m = FindMethod(c.target.GetType(), c.method, args.Length);
                if (m == null)
                {
                    Debug.LogWarning("Persistent listener not found: " + c.target.GetType().Name + "." + c.method);
                    continue;
                }
                try { m.Invoke(c.target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        /// <summary>
        /// A persistent call here keeps only a target and a method name, not the stored signature
        /// Unity keeps. So, walking the type and then its base types, a parameterless method is
        /// chosen first, else the first one taking as many arguments as the event passes.
        /// </summary>
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo withArgs = null;
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) return m;
                    if (n == argCount && withArgs == null) withArgs = m;
                }
            return withArgs;
        }

        /// <summary>An exception from a listener is logged and ends this Invoke, as Unity's event system does.</summary>
        protected void Run(Action body)
        {
            try { body(); }
            catch (Exception e) { Engine.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke() => Run(() =>
        {
            InvokePersistent(Array.Empty<object>());
            foreach (UnityAction call in calls.ToArray()) call();
        });
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0) => Run(() =>
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        });
    }
}
