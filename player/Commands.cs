using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Rewired;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI.Utility_Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Skyless.Player
{
    // The player's devices and screen: one command a line (frames N, click TEXT, click TEXT N, slide TEXT VALUE, hover TEXT,
    // press ACTION, hold ACTION N, axis ACTION VALUE N, type TEXT, screen, quit). Input commands run a frame after feeding,
    // so the game sees it.
    public class Commands
    {
        private readonly TextWriter _out;
        private HashSet<GameObject> _labels = new HashSet<GameObject>();
        private GameObject _hovered;

        public Commands(TextWriter output)
        {
            _out = output;
        }

        // Runs one command line; false once it is `quit`.
        public bool Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "quit":
                    return false;
                case "frames":
                    EngineLoop.RunFrames(int.Parse(rest));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "slide":
                    Slide(rest.Substring(0, Math.Max(0, rest.LastIndexOf(' '))), float.Parse(args[args.Length - 1], CultureInfo.InvariantCulture));
                    break;
                case "hover":
                    Hover(rest);
                    break;
                case "press":
                    Drive(args[0], 1f, 1, true);
                    break;
                case "hold":
                    Drive(args[0], 1f, int.Parse(args[1]), true);
                    break;
                case "axis":
                    Drive(args[0], float.Parse(args[1], CultureInfo.InvariantCulture), int.Parse(args[2]), false);
                    break;
                case "type":
                    TypeInto(rest);
                    break;
                case "screen":
                    _labels = new HashSet<GameObject>(Roots().SelectMany(Active).Where(go => go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null).Select(LabelObject).Where(l => l != null));
                    foreach (GameObject root in Roots()) Print(root, 0);
                    break;
                default:
                    _out.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        private void Drive(string action, float value, int frames, bool button)
        {
            ControlOption option;
            if (!Enum.TryParse(action, true, out option))
            {
                _out.WriteLine("unknown action: " + action + " (one of " + string.Join(", ", Enum.GetNames(typeof(ControlOption))) + ")");
                return;
            }
            if (button) ReInput.SetButton((int)option, true);
            else ReInput.SetAxis((int)option, value);
            EngineLoop.RunFrames(frames);
            if (button) ReInput.SetButton((int)option, false);
            else ReInput.SetAxis((int)option, 0f);
            EngineLoop.RunFrames(1);
        }

        private void Click(string text)
        {
            GameObject target = Find<IPointerClickHandler>(text, h => !(h is Selectable s) || s.IsInteractable());
            if (target == null)
            {
                _out.WriteLine("nothing to click: " + text);
                return;
            }
            // As a mouse does: the press selects the button, a frame later the release clicks it.
            if (target.GetComponent<Selectable>() != null) EventSystem.current.SetSelectedGameObject(target);
            EngineLoop.RunFrames(1);
            ExecuteEvents.ExecuteHierarchy(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            EngineLoop.RunFrames(1);
        }

        // As a mouse drags a slider's handle: the value set (within its range), its change raised.
        private void Slide(string text, float value)
        {
            GameObject target = Find<Slider>(text, s => s.IsInteractable());
            if (target == null)
            {
                _out.WriteLine("no slider: " + text);
                return;
            }
            target.GetComponent<Slider>().value = value;
            EngineLoop.RunFrames(1);
        }

        // As the mouse moves onto an object: it leaves the one it was over, enters this one (tooltips show).
        private void Hover(string text)
        {
            GameObject target = Find<IPointerEnterHandler>(text, h => true);
            if (target == null)
            {
                _out.WriteLine("nothing to hover: " + text);
                return;
            }
            if (_hovered != null && _hovered.activeInHierarchy) ExecuteEvents.ExecuteHierarchy(_hovered, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
            _hovered = target;
            ExecuteEvents.ExecuteHierarchy(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            EngineLoop.RunFrames(1);
        }

        // The active object with a T that passes `usable`, whose label is TEXT, else whose label or name contains it; with
        // "TEXT N" (when TEXT N itself names none) the Nth of those, counted from 1 in hierarchy order.
        private static GameObject Find<T>(string text, Func<T, bool> usable)
        {
            List<GameObject> candidates = Roots().SelectMany(Active).Where(go => go.GetComponents<T>().Any(usable)).ToList();
            GameObject found = Matching(candidates, text).FirstOrDefault();
            int space = text.LastIndexOf(' ');
            int nth;
            if (found != null || space < 0 || !int.TryParse(text.Substring(space + 1), out nth) || nth < 1) return found;
            return Matching(candidates, text.Substring(0, space)).Skip(nth - 1).FirstOrDefault();
        }

        private static List<GameObject> Matching(List<GameObject> candidates, string text)
        {
            List<GameObject> named = candidates.Where(go => string.Equals(TargetLabel(go), text, StringComparison.OrdinalIgnoreCase)).ToList();
            return named.Count > 0 ? named : candidates.Where(go => Contains(TargetLabel(go), text) || Contains(go.name, text)).ToList();
        }

        private void TypeInto(string text)
        {
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            Component field = Field(selected) ?? Roots().SelectMany(Active).Select(Field).FirstOrDefault(f => f != null);
            if (field is InputField input)
            {
                input.text = text;
                input.onEndEdit.Invoke(text);
            }
            else if (field is TMP_InputField tmp)
            {
                tmp.text = text;
            }
            else
            {
                _out.WriteLine("no input field to type into");
                return;
            }
            EngineLoop.RunFrames(1);
        }

        private static Component Field(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return null;
            return (Component)go.GetComponent<InputField>() ?? go.GetComponent<TMP_InputField>();
        }

        // The screen: each active text, button (with its label), toggle, slider, gauge and input field, indented under the ones above it.
        private void Print(GameObject go, int indent)
        {
            if (!go.activeInHierarchy || FadedOut(go)) return;
            string shown = _labels.Contains(go) && go.GetComponent<Selectable>() == null ? null : Describe(go);
            if (shown != null)
            {
                foreach (string line in shown.Split('\n').Where(l => l.Trim().Length > 0)) _out.WriteLine(new string(' ', indent * 2) + line.Trim());
                if (go.GetComponent<Selectable>() != null) return;
                indent++;
            }
            for (int i = 0; i < go.transform.childCount; i++) Print(go.transform.GetChild(i).gameObject, indent);
        }

        // What the game fades in and out by its animator's "Visible" parameter (the interaction prompt): hidden once set false.
        private static bool FadedOut(GameObject go)
        {
            var animator = go.GetComponent<Animator>();
            return animator != null && animator.parameters.Any(p => p.name == "Visible") && !animator.GetBool("Visible");
        }

        private static string Describe(GameObject go)
        {
            string state = go.GetComponent<Selectable>() is Selectable s && !s.IsInteractable() ? " (disabled)" : "";
            if (go.GetComponent<Button>() != null) return "[" + Label(go) + "]" + state;
            if (go.GetComponent<Toggle>() is Toggle toggle) return (toggle.isOn ? "[x] " : "[ ] ") + Label(go) + state;
            if (go.GetComponent<Slider>() is Slider slider)
            {
                return "<" + go.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + " of "
                    + slider.minValue.ToString(CultureInfo.InvariantCulture) + ".." + slider.maxValue.ToString(CultureInfo.InvariantCulture) + ">" + state;
            }
            if (go.GetComponent<PositionOverPercent>() is PositionOverPercent gauge) return "<" + go.name + ": " + gauge.Percent.ToString("0.##", CultureInfo.InvariantCulture) + ">";
            if (go.GetComponent<InputField>() is InputField input) return "{" + go.name + ": " + input.text + "}" + state;
            if (go.GetComponent<TMP_InputField>() is TMP_InputField tmp) return "{" + go.name + ": " + tmp.text + "}" + state;
            string text = TextOf(go);
            return string.IsNullOrWhiteSpace(text) ? null : text;
        }

        private static string TextOf(GameObject go)
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) return Plain(text.text);
            var tmp = go.GetComponent<TMP_Text>();
            return tmp != null && tmp.enabled ? Plain(tmp.text) : null;
        }

        // What a command finds a target by: a control's label; a panel that takes clicks (no control) by its name alone, as
        // the texts inside it belong to what it holds.
        private static string TargetLabel(GameObject go)
        {
            return go.GetComponent<Selectable>() != null ? Label(go) : go.name;
        }

        // A button's label: the first text inside it, else (as a presenter may hold them side by side) beside it.
        private static string Label(GameObject go)
        {
            GameObject label = LabelObject(go);
            return label == null ? go.name : TextOf(label).Trim();
        }

        private static GameObject LabelObject(GameObject go)
        {
            GameObject own = Active(go).FirstOrDefault(HasText);
            if (own != null || go.transform.parent == null) return own;
            Transform parent = go.transform.parent;
            return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject)
                .FirstOrDefault(g => g.activeInHierarchy && HasText(g) && g.GetComponent<Selectable>() == null);
        }

        private static bool HasText(GameObject go)
        {
            return !string.IsNullOrWhiteSpace(TextOf(go));
        }

        private static string Plain(string rich)
        {
            return Regex.Replace(rich ?? "", "<[^>]*>", "");
        }

        private static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static IEnumerable<GameObject> Roots()
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects()) yield return root;
            }
        }

        // The object and its active descendants, in hierarchy order.
        private static IEnumerable<GameObject> Active(GameObject go)
        {
            if (!go.activeInHierarchy) yield break;
            yield return go;
            for (int i = 0; i < go.transform.childCount; i++)
            {
                foreach (GameObject child in Active(go.transform.GetChild(i).gameObject)) yield return child;
            }
        }
    }
}
