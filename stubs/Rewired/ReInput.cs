// Stand-in for Rewired's input manager (namespace Rewired: ReInput, Player, controllers and maps). No device is read:
// the player program (or a test) feeds each action's state through ReInput.SetButton/SetAxis; it holds until set again.
// Once a frame (EngineLoop's Update phase) each player raises its input event delegates from the states, as Rewired does:
// ButtonJustPressed / ButtonPressed / ButtonJustReleased / AxisActive. No joystick is connected. The Input Manager object
// holds the actions and the keyboard keys of their default map (its prefab's data, Resources/Prefabs/InitGame/Rewired Input
// Manager.json) and hands them to ReInput when it wakes; a player's maps then name those keys.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public enum ControllerElementType { Axis, Button }

    public enum UpdateLoopType { Update, FixedUpdate, OnGUI }

    public enum InputActionEventType { ButtonPressed, ButtonJustPressed, ButtonJustReleased, AxisActive }

    public static class ReInput
    {
        private static readonly PlayerHelper s_players = new PlayerHelper();
        private static readonly MappingHelper s_mapping = new MappingHelper();
        private static readonly ControllerHelper s_controllers = new ControllerHelper();
        private static List<InputManager.ActionData> s_actions = new List<InputManager.ActionData>();

        static ReInput()
        {
            EngineLoop.Register(EngineLoop.Phase.Update, () =>
            {
                foreach (Player player in s_players.Players)
                {
                    player.RaiseEvents();
                }
            });
            EngineLoop.Resetting += () =>
            {
                foreach (Player player in s_players.Players)
                {
                    player.Clear();
                }
            };
        }

        public static PlayerHelper players { get { return s_players; } }

        public static MappingHelper mapping { get { return s_mapping; } }

        public static ControllerHelper controllers { get { return s_controllers; } }

        // No user data store is configured: maps are not saved.
        public static UserDataStore userDataStore { get { return null; } }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;

        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        // The player's input: an action held down (value 1) or let go (0), for player 0 unless named.
        public static void SetButton(int actionId, bool pressed, int playerId = 0)
        {
            s_players.GetPlayer(playerId).SetValue(actionId, pressed ? 1f : 0f);
        }

        // The player's input: an axis action's value (-1..1; 0 is at rest).
        public static void SetAxis(int actionId, float value, int playerId = 0)
        {
            s_players.GetPlayer(playerId).SetValue(actionId, value);
        }

        public sealed class PlayerHelper
        {
            private readonly List<Player> _players = new List<Player> { new Player() };

            public IList<Player> Players { get { return _players.AsReadOnly(); } }

            public Player GetPlayer(int playerId)
            {
                return playerId >= 0 && playerId < _players.Count ? _players[playerId] : null;
            }
        }

        internal static void Load(List<InputManager.ActionData> actions) { s_actions = actions; }

        internal static InputManager.ActionData ActionOf(int actionId) { return s_actions.Find(a => a.Id == actionId); }

        // The keys of an action in the default keyboard map (none for an action the map leaves out).
        internal static string[] KeysOf(int actionId)
        {
            InputManager.ActionData action = ActionOf(actionId);
            return action == null ? new string[0] : action.Keys;
        }

        public sealed class MappingHelper
        {
            public IList<InputAction> Actions { get { return s_actions.ConvertAll(a => new InputAction(a.Id)).AsReadOnly(); } }

            public InputAction GetAction(int actionId) { return new InputAction(actionId); }
        }

        public sealed class ControllerHelper
        {
            private readonly List<Controller> _controllers = new List<Controller>();

            public IEnumerable<Controller> Controllers { get { return _controllers.AsReadOnly(); } }
        }
    }

    public abstract class UserDataStore
    {
        public abstract void Save();
    }

    public sealed class InputAction
    {
        private readonly int _id;

        internal InputAction(int id) { _id = id; }

        public int id { get { return _id; } }

        public string name
        {
            get
            {
                InputManager.ActionData action = ReInput.ActionOf(_id);
                return action == null ? "Action " + _id : action.Name;
            }
        }
    }

    public struct InputActionEventData
    {
        private readonly float _value;

        internal InputActionEventData(int actionId, float value)
        {
            this.actionId = actionId;
            _value = value;
        }

        public int actionId { get; private set; }

        public float GetAxis() { return _value; }
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public string name { get; private set; }

        public int controllerId { get; private set; }

        public ControllerType controllerType { get; private set; }
    }

    public class Controller
    {
        public int id { get; private set; }

        public string name { get; private set; }

        public string hardwareIdentifier { get; private set; }
    }

    public class Joystick : Controller { }

    public class ActionElementMap
    {
        internal ActionElementMap(int actionId, ControllerElementType elementType, int elementIndex, string elementIdentifierName)
        {
            this.actionId = actionId;
            this.elementType = elementType;
            this.elementIndex = elementIndex;
            this.elementIdentifierName = elementIdentifierName;
        }

        public int actionId { get; private set; }

        public ControllerElementType elementType { get; private set; }

        public int elementIndex { get; private set; }

        public string elementIdentifierName { get; private set; }
    }

    public class ControllerMap
    {
        private readonly List<ActionElementMap> _maps = new List<ActionElementMap>();

        public IEnumerable<ActionElementMap> AllMaps { get { return _maps.AsReadOnly(); } }

        public IEnumerable<ActionElementMap> ButtonMaps { get { return _maps.FindAll(m => m.elementType == ControllerElementType.Button); } }

        public IEnumerable<ActionElementMap> AxisMaps { get { return _maps.FindAll(m => m.elementType == ControllerElementType.Axis); } }

        public bool ContainsAction(int actionId) { return _maps.Exists(m => m.actionId == actionId); }

        public ActionElementMap GetFirstButtonMapWithAction(int actionId)
        {
            return _maps.Find(m => m.actionId == actionId && m.elementType == ControllerElementType.Button);
        }
    }

    public class JoystickMap : ControllerMap { }

    // Rewired's Input Manager object: its actions, each with its name and the keys of the default keyboard map, handed to
    // ReInput when it wakes.
    public class InputManager : MonoBehaviour
    {
        [Serializable]
        public class ActionData
        {
            public int Id;
            public string Name;
            public string[] Keys;
        }

        public List<ActionData> Actions;

        private void Awake()
        {
            ReInput.Load(Actions);
        }
    }
}
