// Stand-in for the Unity player (the host program): runs the game and takes a person's typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandIn
{
    /// <summary>
    /// The command interpreter of the console player; the tests drive the same class.
    /// Every command but wait and quit runs one frame after it.
    /// </summary>
    public class ConsolePlayer
    {
        public bool Quit => Engine.QuitRequested;

        /// <summary>Loads the first scene, as Unity's player does, and runs its first frame.</summary>
        public void Start(string firstScene = "S_Start")
        {
            Engine.Reset();
            Engine.LoadFirstScene(firstScene);
            Engine.Frame();
        }

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || Quit) return "";
            string[] parts = line.Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "show":
                    string screen = Show();
                    Engine.Frame();
                    return screen;
                case "key":
                    Engine.PressAnyKey();
                    break;
                case "click":
                    return Act(arg, Click);
                case "hover":
                    // Hover and leave call the handlers directly with a blank PointerEventData,
                    // while Unity sends these events as the pointer crosses the object's edge.
                    return Act(arg, o => Send<IPointerEnterHandler>(o, h => h.OnPointerEnter(new PointerEventData())));
                case "leave":
                    return Act(arg, o => Send<IPointerExitHandler>(o, h => h.OnPointerExit(new PointerEventData())));
                case "drag":
                    return Drag(arg);
                case "type":
                    return Type(arg);
                case "slide":
                    return Slide(arg);
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "usage: wait SECONDS\n";
                    Engine.RunSeconds(seconds);
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return "unknown command: " + parts[0] + "\n";
            }
            Engine.Frame();
            return "";
        }

        string Act(string path, Func<GameObject, string> action)
        {
            GameObject obj = Find(path);
            string result = obj == null ? "no such object: " + path + "\n" : action(obj);
            Engine.Frame();
            return result;
        }

        /// <summary>
        /// Unlike a click through Unity's event system, onClick is invoked directly with no
        /// raycast, so a panel lying over the button does not stop it; only the interactable flags
        /// are checked.
        /// </summary>
        static string Click(GameObject obj)
        {
            Button button = obj.GetComponent<Button>();
            if (button == null)
                return Send<IPointerClickHandler>(obj, h => h.OnPointerClick(new PointerEventData()));
            if (!Clickable(button)) return "not clickable: " + obj.name + "\n";
            button.onClick.Invoke();
            return "";
        }

        static string Send<T>(GameObject obj, Action<T> call) where T : class
        {
            T[] handlers = obj.GetComponents<Component>().OfType<T>().ToArray();
            if (handlers.Length == 0) return "nothing to do on " + obj.name + "\n";
            foreach (T handler in handlers) call(handler);
            return "";
        }

        string Drag(string arg)
        {
            string[] a = arg.Split(' ');
            if (a.Length != 2 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)) return "usage: drag PATH DX\n";
            GameObject obj = Find(a[0]);
            if (obj == null) return "no such object: " + a[0] + "\n";
            // The drag is held for one frame, so the hand's Update sees the card where it was moved.
            Send<IBeginDragHandler>(obj, h => h.OnBeginDrag(new PointerEventData()));
            // The whole move comes as one OnDrag that carries only a delta, while Unity sends
            // OnDrag on each frame the pointer moves.
            Send<IDragHandler>(obj, h => h.OnDrag(new PointerEventData { delta = new Vector2(dx, 0) }));
            Engine.Frame();
            Send<IEndDragHandler>(obj, h => h.OnEndDrag(new PointerEventData()));
            Engine.Frame();
            return "";
        }

        string Type(string arg)
        {
            string[] a = arg.Split(' ', 2);
            return Act(a[0], o =>
            {
                TMP_InputField field = o.GetComponent<TMP_InputField>();
                if (field == null) return "no input field: " + o.name + "\n";
                // The text is set whole rather than typed, so no selecting, submitting or leaving
                // the field happens as when a person types in Unity.
                field.text = a.Length > 1 ? a[1] : "";
                return "";
            });
        }

        string Slide(string arg)
        {
            string[] a = arg.Split(' ');
            if (a.Length != 2 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return "usage: slide PATH VALUE\n";
            return Act(a[0], o =>
            {
                Slider slider = o.GetComponent<Slider>();
                if (slider == null) return "no slider: " + o.name + "\n";
                slider.value = value;
                return "";
            });
        }

        /// <summary>A click counts only when the button and every CanvasGroup above it are interactable.</summary>
        static bool Clickable(Button button)
        {
            return button.interactable && button.GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
        }

        #region PATH
        /// <summary>Names joined by '/', each later one somewhere below the one before; the first active match in hierarchy order.</summary>
        public GameObject Find(string path)
        {
            string[] names = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            foreach (GameObject root in Engine.RootObjects)
            {
                GameObject found = Find(root, names, 0);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Find(GameObject obj, string[] names, int index)
        {
            if (!obj.activeInHierarchy) return null;
            if (obj.name == names[index])
            {
                if (index == names.Length - 1) return obj;
                GameObject below = FindBelow(obj, names, index + 1);
                if (below != null) return below;
            }
            return FindBelow(obj, names, index);
        }

        static GameObject FindBelow(GameObject obj, string[] names, int index)
        {
            foreach (Transform child in obj.transform)
            {
                GameObject found = Find(child.gameObject, names, index);
                if (found != null) return found;
            }
            return null;
        }
        #endregion

        #region show
        /// <summary>The active objects under each Canvas that show something, indented.</summary>
        public string Show()
        {
            var screen = new StringBuilder();
            foreach (GameObject root in Engine.RootObjects)
                foreach (Canvas canvas in root.GetComponentsInChildren<Canvas>())
                {
                    screen.Append('[').Append(canvas.name).Append("]\n");
                    foreach (Transform child in canvas.transform) Show(child.gameObject, 1, screen);
                }
            return screen.ToString();
        }

        static bool Visible(GameObject obj)
        {
            Vector3 scale = obj.transform.localScale;
            return obj.activeInHierarchy && scale.x != 0 && scale.y != 0;
        }

        static bool Show(GameObject obj, int depth, StringBuilder screen)
        {
            if (!Visible(obj)) return false;
            string what = Describe(obj, out bool leaf);
            var below = new StringBuilder();
            bool any = false;
            if (!leaf)
                foreach (Transform child in obj.transform) any |= Show(child.gameObject, depth + 1, below);
            if (what == null && !any) return false;
            screen.Append(' ', depth * 2).Append(obj.name);
            if (what != null) screen.Append(' ').Append(what);
            screen.Append('\n').Append(below);
            return true;
        }

        static string Describe(GameObject obj, out bool leaf)
        {
            leaf = false;
            var what = new List<string>();
            Card card = obj.GetComponent<Card>();
            if (card != null)
            {
                // A card shows only while its visual is out; cards on a pile have theirs hidden.
                leaf = true;
                if (card.cardVisual == null || !Visible(card.cardVisual.gameObject)) return null;
                Sprite sprite = card.cardVisual.cardImage != null ? card.cardVisual.cardImage.sprite : null;
                return "[card " + (sprite != null ? sprite.name : "?") + (card.Selected ? ", raised" : "") + "]";
            }
            Button button = obj.GetComponent<Button>();
            if (button != null) what.Add(Clickable(button) ? "[button]" : "[button, not clickable]");
            Slider slider = obj.GetComponent<Slider>();
            if (slider != null) what.Add(string.Format(CultureInfo.InvariantCulture, "[slider {0:0.##} of {1:0.##}..{2:0.##}]", slider.value, slider.minValue, slider.maxValue));
            TMP_InputField input = obj.GetComponent<TMP_InputField>();
            if (input != null) what.Add("[input \"" + input.text + "\"]");
            Image image = obj.GetComponent<Image>();
            if (image != null && image.sprite != null) what.Add("[image " + image.sprite.name + "]");
            TMP_Text text = obj.GetComponent<TMP_Text>();
            if (text != null && !string.IsNullOrEmpty(text.text)) what.Add("\"" + text.text.Replace("\n", " / ") + "\"");
            return what.Count > 0 ? string.Join(" ", what) : null;
        }
        #endregion
    }
}
