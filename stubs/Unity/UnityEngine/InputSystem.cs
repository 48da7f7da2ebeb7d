// Stand-in for UnityEngine.InputSystem (Unity Input System package): an action asset read from JSON, its maps and actions; a key press performs every enabled action.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>JSON: {"maps":[{"name":"UI","actions":[{"name":"AnyKey"}]}]}</summary>
    public class InputActionAsset : ScriptableObject
    {
        /// <summary>
        /// Imitates Input System actions read from JSON; enabled actions sit in one shared static
        /// list, and FindActionMap and FindAction match names only, never ids.
        /// </summary>
        [SerializeField] List<InputActionMap> maps = new List<InputActionMap>();

        public InputActionMap FindActionMap(string nameOrId) => maps.Find(m => m.name == nameOrId);
    }

    [Serializable]
    public class InputActionMap
    {
        [SerializeField] internal string name;
        [SerializeField] List<InputAction> actions = new List<InputAction>();

        public InputAction FindAction(string nameOrId) => actions.Find(a => a.name == nameOrId);
    }

    [Serializable]
    public class InputAction
    {
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();

        [SerializeField] internal string name;

        public event Action<CallbackContext> performed;

        public bool enabled => enabledActions.Contains(this);

        public void Enable()
        {
            if (!enabled) enabledActions.Add(this);
        }

        public void Disable() => enabledActions.Remove(this);

        internal void Perform() => performed?.Invoke(new CallbackContext(true));

        public readonly struct CallbackContext
        {
            internal CallbackContext(bool performed) { this.performed = performed; }
            public bool performed { get; }
        }
    }
}
