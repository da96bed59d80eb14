/*
 * Adapts Rewired input for player 0 into ControlVelocity values, both pushed and pulled. The
 * constructor registers four Update-loop delegates. Each handler casts the Rewired action id to
 * ControlOption and publishes a reading on one of four UniRx subjects, which the When* properties
 * expose read-only. GetAll and GetInput instead poll the Rewired player when called: buttons
 * report a fixed 0.5 and axes report their raw value. The remaining methods look up or log the
 * controller element names bound to actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UniRx;
using UnityEngine;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
    public class RewiredPlayerInput : IPlayerInput
    {
        private readonly IGameState _gameState;
        private readonly IUnityTime _unityTime;
        private readonly ILogger _logger;

        /// <summary>
        /// Polling reports this fixed value for a held button, because button state is only a bool
        /// there; the event handlers pass Rewired's own GetAxis value instead.
        /// </summary>
        private const float VELOCITY_BUTTON_PRESS = 0.5f;
        /// <summary>
        /// Every query and subscription in this class goes through this single Rewired player.
        /// </summary>
        private const int RE_WIRED_PLAYER_ID = 0;

        private readonly Rewired.Player _player;
        /// <summary>
        /// Each subject is fed by its own Rewired event type: axis active, button held (every frame
        /// it stays down), just pressed and just released. OnNext runs synchronously inside
        /// Rewired's Update callback.
        /// </summary>
        private readonly Subject<ControlVelocity> _whenUpdate;
        private readonly Subject<ControlVelocity> _whenKeyHeldDown;
        private readonly Subject<ControlVelocity> _whenKeyDown;
        private readonly Subject<ControlVelocity> _whenKeyUp;

        public RewiredPlayerInput(IUnityTime unityTime, ILogger logger, IGameState gameState)
        {
            _gameState = gameState;
            _unityTime = unityTime;
            _logger = logger;

            _whenUpdate = new Subject<ControlVelocity>();
            _whenKeyHeldDown = new Subject<ControlVelocity>();
            _whenKeyDown = new Subject<ControlVelocity>();
            _whenKeyUp = new Subject<ControlVelocity>();

            // The player must exist in Rewired when this constructor runs, because the delegates
            // are attached to it immediately.
            _player = ReInput.players.GetPlayer(RE_WIRED_PLAYER_ID);
            _player.AddInputEventDelegate(OnButtonHeld, UpdateLoopType.Update, InputActionEventType.ButtonPressed);
            _player.AddInputEventDelegate(OnButtonPressed, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed);
            _player.AddInputEventDelegate(OnButtonReleased, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased);
            _player.AddInputEventDelegate(OnAxisActive, UpdateLoopType.Update, InputActionEventType.AxisActive);
        }

        /// <summary>
        /// Action ids arrive as ints and are cast directly, so Rewired action ids must equal the
        /// ControlOption values; for example, action 13 becomes Jump.
        /// </summary>
        private void OnAxisActive(InputActionEventData data)
        {
            _whenUpdate.OnNext(new ControlVelocity(data.actionId.ToOption(), data.GetAxis(), _unityTime.DeltaTime()));
        }

        private void OnButtonHeld(InputActionEventData data)
        {
            _whenKeyHeldDown.OnNext(new ControlVelocity(data.actionId.ToOption(), data.GetAxis(), _unityTime.DeltaTime()));
        }

        private void OnButtonPressed(InputActionEventData data)
        {
            _whenKeyDown.OnNext(new ControlVelocity(data.actionId.ToOption(), data.GetAxis(), _unityTime.DeltaTime()));
        }

        private void OnButtonReleased(InputActionEventData data)
        {
            _whenKeyUp.OnNext(new ControlVelocity(data.actionId.ToOption(), data.GetAxis(), _unityTime.DeltaTime()));
        }

        /// <summary>
        /// AsObservable hides the Subject, so subscribers cannot push values into it themselves.
        /// </summary>
        public IObservable<ControlVelocity> WhenUpdate => _whenUpdate.AsObservable();
        public IObservable<ControlVelocity> WhenKeyHeld => _whenKeyHeldDown.AsObservable();
        public IObservable<ControlVelocity> WhenKeyDown => _whenKeyDown.AsObservable();
        public IObservable<ControlVelocity> WhenKeyUp => _whenKeyUp.AsObservable();

        public IEnumerable<ControlVelocity> GetAll()
        {
            // The query is deferred, so every enumeration re-reads input at that moment. Axes
            // report GetAxis, and buttons report 0.5 when held or 0 otherwise. The implicit bool
            // filter then keeps only non-zero readings. Example: with Jump held and Horizontal at
            // -0.3, it yields (Jump, 0.5) and (Horizontal, -0.3) and nothing else.
            return ControlOptionExtensions.AsEnumerable().Select(x => x.IsAxis() ? new ControlVelocity(x, this._player.GetAxis((int)x), _unityTime.DeltaTime()) : new ControlVelocity(x,  this._player.GetButton((int)x) ? VELOCITY_BUTTON_PRESS : 0f, _unityTime.DeltaTime())).Where(x => (bool) x);
        }

        public ControlVelocity GetInput(ControlOption option)
        {
            // The button state is checked first, so an option whose button is held reports 0.5
            // even if it also has an axis value.
            if (_player.GetButton((int) option))
            {
                // Reads UnityEngine Time.deltaTime directly, not the injected time source that the
                // event handlers and GetAll use.
                return new ControlVelocity(option, VELOCITY_BUTTON_PRESS, Time.deltaTime);
            }

            int axisIndex = (int) option;;
            float axis = _player.GetAxis(axisIndex);
            // A reading is returned either way instead of null. Example: Horizontal at 0.8 returns
            // velocity 0.8, while a released input returns 0, which tests false through the
            // implicit bool.
            if (!Mathf.Approximately(axis,0f))
            { 
                return new ControlVelocity(option, axis, Time.deltaTime);
            }
            else
                return new ControlVelocity(option, 0f, Time.deltaTime);
            
        }

        /// <summary>
        /// Returns the Rewired element name of a button bound to the action, or an empty string
        /// when no binding is found.
        /// </summary>
        public string ReturnReadableKeyname(ControlOption key)
        {
            int keyIndex = (int) key;
            
            // The default answer is the first button map holding the action, searched across all
            // of the player's controller maps.
            ActionElementMap id = this._player.controllers.maps.GetFirstButtonMapWithAction(keyIndex, true);

            // While a gamepad is active, joystick bindings replace the default. Each joystick that
            // has a matching map overwrites id, so the last such joystick wins, and id can become
            // null here as well.
            if (_gameState.GamepadActive.Value)
            {
                foreach (Joystick joystick in this._player.controllers.Joysticks)
                {
                    // For each joystick, only the first of its maps that contains the action is
                    // used.
                    JoystickMap joystickMap = _player.controllers.maps.GetMaps<JoystickMap>(joystick.id).FirstOrDefault(x => x.ContainsAction(keyIndex));
                    if (joystickMap != null && !joystickMap.Equals(null))
                    {
                        id = joystickMap.GetFirstButtonMapWithAction(keyIndex);
                    }
                }
            }

            
            if (id == null)
            {
                return string.Empty;
            }
            
            string resKey = id.elementIdentifierName;
            return resKey;
        }



        public string ReturnSecondAxisAsReadableKeyname(ControlOption key)
        {
            int keyIndex = (int) key;
            
            IEnumerable<ActionElementMap> id = this._player.controllers.maps.AxisMapsWithAction(keyIndex, true);

            return string.Empty;
        }

        /// <summary>
        /// Logs the button and axis mappings of every joystick assigned to the player
        /// </summary>
        public List<string> TryControllerMaps()
        {
            List<string> buttonAndAxis = new List<string>();

            foreach (var joystick in this._player.controllers.Joysticks)
            {
                foreach (var controllerMap in this._player.controllers.maps.GetMaps<JoystickMap>(joystick.id))
                {
                    foreach (var actionElement in controllerMap.ButtonMaps)
                    {
                        string resKey = actionElement.elementIdentifierName;
                        Debug.Log("Res: " + resKey);
                        // Strips a trailing direction marker. When the name contains " +", it is
                        // cut at its last "+" and the trailing spaces are trimmed; for example,
                        // "Left Stick X +" becomes "Left Stick X". A "+" with no space before it
                        // is left alone.
                        if (resKey.Contains(" +"))
                        {
                            resKey = resKey.Substring(0, resKey.LastIndexOf("+"));
                        }

                        resKey = resKey.TrimEnd();
                        Debug.Log(resKey + " is assigned to Button " + actionElement.elementIndex + " with the Action " + ReInput.mapping.GetAction(actionElement.actionId).name);
                    }
				
                    foreach (var actionElement in controllerMap.AxisMaps)
                    {
                        string resKey = actionElement.elementIdentifierName;
                        Debug.Log("Res: " + resKey);
                        if (resKey.Contains(" +"))
                        {
                            resKey = resKey.Substring(0, resKey.LastIndexOf("+"));
                        }

                        resKey = resKey.TrimEnd();
                        Debug.Log(resKey + " is assigned to Axis " + actionElement.elementIndex + " with the Action " + ReInput.mapping.GetAction(actionElement.actionId).name);
                    }
				    
                    // AllMaps covers the button and axis maps again, so those elements are logged
                    // a second time, labelled by element type. Other element types are skipped.
                    foreach (var actionElement in controllerMap.AllMaps)
                    {
                        if (actionElement.elementType == ControllerElementType.Axis)
                        {
                            string resKey = actionElement.elementIdentifierName;
                            Debug.Log("Res: " + resKey);
                            if (resKey.Contains(" +"))
                            {
                                resKey = resKey.Substring(0, resKey.LastIndexOf("+"));
                            }
                            resKey = resKey.TrimEnd();
                            Debug.Log(resKey + " is assigned to Axis " + actionElement.elementIndex + " with the Action " + ReInput.mapping.GetAction(actionElement.actionId).name);
                        }
                        else if (actionElement.elementType == ControllerElementType.Button)
                        {
                            string resKey = actionElement.elementIdentifierName;
                            Debug.Log("Res: " + resKey);
                            if (resKey.Contains(" +"))
                            {
                                resKey = resKey.Substring(0, resKey.LastIndexOf("+"));
                            }
						
                            resKey = resKey.TrimEnd();
                            Debug.Log(resKey + " is assigned to Button " + actionElement.elementIndex + " with the Action " + ReInput.mapping.GetAction(actionElement.actionId).name);
                        }
                    }
                }
            }

            return buttonAndAxis;
        }
    }
}
