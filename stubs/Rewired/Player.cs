// Stand-in for Rewired.Player: one player's actions, their state as fed through ReInput, and the input event delegates
// raised from it each frame; its controllers (none connected) and maps (the default keyboard map's keys, from ReInput).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class Player
    {
        private readonly Dictionary<int, float> _values = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _previous = new Dictionary<int, float>();
        private readonly List<KeyValuePair<InputActionEventType, Action<InputActionEventData>>> _delegates = new List<KeyValuePair<InputActionEventType, Action<InputActionEventData>>>();
        private readonly ControllerHelper _controllers = new ControllerHelper();

        public ControllerHelper controllers { get { return _controllers; } }

        public bool GetButton(int actionId) { return Value(actionId) != 0f; }

        public float GetAxis(int actionId) { return Value(actionId); }

        /// <summary>
        /// The update loop is ignored: every delegate is called from the Update phase, where
        /// Rewired would call a FixedUpdate or OnGUI delegate in that loop instead.
        /// </summary>
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType)
        {
            _delegates.Add(new KeyValuePair<InputActionEventType, Action<InputActionEventData>>(eventType, callback));
        }

        internal void SetValue(int actionId, float value) { _values[actionId] = value; }

        internal void Clear()
        {
            _values.Clear();
            _previous.Clear();
            _delegates.Clear();
        }

        internal void RaiseEvents()
        {
            foreach (int action in _values.Keys.Union(_previous.Keys).OrderBy(a => a).ToArray())
            {
                float now = Value(action);
                float before;
                _previous.TryGetValue(action, out before);
                var data = new InputActionEventData(action, now);
                foreach (KeyValuePair<InputActionEventType, Action<InputActionEventData>> entry in _delegates.ToArray())
                {
                    if (Happened(entry.Key, now, before)) entry.Value(data);
                }
            }
            _previous.Clear();
            foreach (KeyValuePair<int, float> entry in _values)
            {
                _previous[entry.Key] = entry.Value;
            }
        }

        private static bool Happened(InputActionEventType type, float now, float before)
        {
            switch (type)
            {
                case InputActionEventType.ButtonJustPressed: return now != 0f && before == 0f;
                case InputActionEventType.ButtonPressed: return now != 0f;
                case InputActionEventType.ButtonJustReleased: return now == 0f && before != 0f;
                // As a released key's axis settles through small values to rest, an axis is active on the frame it returns to 0.
                case InputActionEventType.AxisActive: return now != 0f || before != 0f;
                default: return now != 0f;
            }
        }

        private float Value(int actionId)
        {
            float value;
            return _values.TryGetValue(actionId, out value) ? value : 0f;
        }

        public sealed class ControllerHelper
        {
            private readonly MapHelper _maps = new MapHelper();

            public IList<Joystick> Joysticks { get { return new Joystick[0]; } }

            public MapHelper maps { get { return _maps; } }
        }

        public sealed class MapHelper
        {
            // The default maps are the only maps: there is nothing to reload.
            public void LoadDefaultMaps(ControllerType controllerType) { }

            /// <summary>
            /// Returns no maps for any controller, unlike Rewired, which returns the maps the
            /// player has loaded for it; the keyboard's keys come only through
            /// ButtonMapsWithAction.
            /// </summary>
            public IEnumerable<T> GetMaps<T>(int controllerId) where T : ControllerMap { return new T[0]; }

            public ActionElementMap GetFirstButtonMapWithAction(int actionId, bool skipDisabledMaps)
            {
                return ButtonMapsWithAction(ControllerType.Keyboard, actionId, skipDisabledMaps).FirstOrDefault();
            }

            /// <summary>
            /// skipDisabledMaps is ignored, and the element index is the key's place in the
            /// action's key list, not an element of a real controller as in Rewired.
            /// </summary>
            public IEnumerable<ActionElementMap> ButtonMapsWithAction(ControllerType controllerType, int actionId, bool skipDisabledMaps)
            {
                if (controllerType != ControllerType.Keyboard) return new ActionElementMap[0];
                return ReInput.KeysOf(actionId).Select((key, i) => new ActionElementMap(actionId, ControllerElementType.Button, i, key));
            }

            public IEnumerable<ActionElementMap> AxisMapsWithAction(int actionId, bool skipDisabledMaps) { return new ActionElementMap[0]; }
        }
    }
}
