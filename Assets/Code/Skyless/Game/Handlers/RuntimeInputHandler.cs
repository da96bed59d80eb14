/*
 * Manages UI selection and input modes for gamepad and mouse/keyboard: it tracks what Unity's
 * EventSystem has selected, runs the back, select and submit actions that screens register, and
 * reacts to Rewired controllers connecting or disconnecting. SetupBinding routes player key-down
 * events to CallBack, SelectCallBack and SubmitCallBack, and update events to InputUpdate. The
 * first LateUpdate subscribes to the game state's GamepadActive, so each mode switch clears the
 * selection and, in gamepad mode, reselects the remembered object. SetFirstSelected applies
 * selection after a short unscaled delay through the WaitOnFirstSelected coroutine.
 * AssignRewiredInputModule must run before any gamepad toggle, and SetupBinding before any cancel
 * press, because those paths dereference the module and the UI director.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using Rewired.Integration.UnityUI;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
    public class RuntimeInputHandler : MonoBehaviour, IRuntimeInputHandler
    {
        /// <summary>
        /// Injected by Zenject and read on almost every path for gamepad, pause and screen flags.
        /// </summary>
        [Inject] private IGameState _gameState;
        [Inject] private IPreferencesService _preferencesService;
        
        /// <summary>
        /// Holds the two GamepadActive subscriptions made in LateUpdate.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();
        private ITutorialPopupController _popupController;
        private IUIDirector _uiDirector;
        private RewiredStandaloneInputModule _rewiredModule;
        /// <summary>
        /// Set to DeselectObjects in Awake and handed to the UI director as the fallback when
        /// CallBack asks for the next back action.
        /// </summary>
        private Action _defaultBackMethod;
        /// <summary>
        /// The action the cancel key runs. It is null after ClearBackAction, and CallBack then runs
        /// nothing.
        /// </summary>
        private Action _backMethod;
        /// <summary>
        /// Makes SetupBinding subscribe to player input only once, even when it is called again
        /// with a new director.
        /// </summary>
        private bool _bindingSet;
        private Action _selectMethod;
        private Action _submitMethod;
        private GameObject _leftObj;
        private GameObject _bottomObj;
        private GameObject _rightObj;
        /// <summary>
        /// The object the coroutine will select once its delay ends. SetFirstSelected clears it in
        /// mouse mode, so a mouse user gets no highlighted element.
        /// </summary>
        private GameObject _firstSelectedAwaitingAssignment;
        /// <summary>
        /// The selection that was active before an alert box took focus. While it is non-null,
        /// CallBack ignores cancel.
        /// </summary>
        private GameObject _priorFirstSelectedObject;
        /// <summary>
        /// The fallback that is reselected when the gamepad mode changes, or when keyboard
        /// navigation starts with nothing selected.
        /// </summary>
        private GameObject _firstAvailableSelectableObject;
        private Navigation _bottomNav;
        /// <summary>
        /// Counts unscaled seconds for WaitOnFirstSelected. SetFirstSelected and the end of the
        /// coroutine reset it to zero.
        /// </summary>
        private float _timer;
        private bool BoundTrigger;

        /// <summary>
        /// Axis values between -0.25 and 0.25 are ignored. For example, 0.2 does nothing, while 0.3
        /// or -0.3 counts as a push.
        /// </summary>
        private const float Deadzone = 0.25f;

        /// <summary>
        /// Hooks the static Rewired controller events here, and OnDestroy removes them.
        /// </summary>
        private void Awake()
        {
            _bindingSet = false;
            
            ReInput.ControllerConnectedEvent += OnControllerConnected;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
            ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
                
            _defaultBackMethod = DeselectObjects;
            _backMethod = _defaultBackMethod;
            
            BoundTrigger = false;
        }

        /// Hacky way to get the prefab to listen to it's controller states once the Gui is loaded.
        private void LateUpdate()
        {
            if (!BoundTrigger)
            {
                // Both subscriptions run the same handler, so together they react to either value.
                // ActivateGamepad and DeactivateGamepad use force-notify, so every change they
                // make reaches this handler.
                _disposables.Add((_gameState.GamepadActive.Where(x => x)).Subscribe(y => { FindSelectableObjectForGamepad(); }));
                _disposables.Add((_gameState.GamepadActive.Where(x => !x)).Subscribe(y => { FindSelectableObjectForGamepad(); }));
                BoundTrigger = true;
            }
        }

        public void StorePopupContorller(ITutorialPopupController controller)
        {
            _popupController = controller;
        }

        private IControlsPresenter _controlsPresenter;

        public void StoreControlPresenter(IControlsPresenter pres)
        {
            _controlsPresenter = pres;
        }

        private IControllerService _controllerService;

        public void StoreControllerService(IControllerService controllerService)
        {
            _controllerService = controllerService;
        }

        /// <summary>
        /// Loads the default joystick, keyboard and mouse maps for every Rewired player. When a
        /// user data store exists, it saves once per player inside the loop.
        /// </summary>
        public void ForceControlReset()
        {
            var player = ReInput.players.Players;
            for (int i = 0; i < player.Count; i++)
            {
                var p = player[i];
                p.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
                p.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
                p.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);

                if (ReInput.userDataStore != null)
                {
                    ReInput.userDataStore.Save();
                }
            }
        }

        /// <summary>
        /// Uses unscaled time, so it still completes while timeScale is zero in a pause. At 60 fps,
        /// frames add about 0.0167 s each; after three frames the total is about 0.05 s, which
        /// passes the 0.04 s limit, and the pending object is selected.
        /// </summary>
        public IEnumerator WaitOnFirstSelected()
        {
            while (_timer <= 0.04f)
            {
                _timer += Time.unscaledDeltaTime;
                yield return null;
            }
            
            if (_firstSelectedAwaitingAssignment != null)
                EventSystem.current.SetSelectedGameObject(_firstSelectedAwaitingAssignment);

            _timer = 0.0f;
        }

        
        /// <summary>
        /// Always clears the selection first. In mouse mode it leaves nothing selected; in gamepad
        /// mode it reselects the fallback through the delayed SetFirstSelected path.
        /// </summary>
        private void FindSelectableObjectForGamepad()
        {
            HardDeselect();
            
            if (_gameState.GamepadActive.Value && _firstAvailableSelectableObject != null)
            {
                SetFirstSelected(_firstAvailableSelectableObject);
            }
        }

        /// <summary>
        /// The keyboard path selects immediately, with no coroutine delay.
        /// </summary>
        private void FindSelectableObjectForKeyboard()
        {
            if (_firstAvailableSelectableObject != null)
            {
                SetSelected(_firstAvailableSelectableObject);
            }
        }

        /// <summary>
        /// The default back action. When the game is paused and nothing is selected, it tries to
        /// restore a gamepad selection instead of clearing it.
        /// </summary>
        public void DeselectObjects()
        {
            if (EventSystem.current.currentSelectedGameObject == null && _gameState.GamePaused.Value)
                FindSelectableObjectForGamepad();
            else
            { HardDeselect(); }
        }

        public void HardDeselect()
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

        /// <summary>
        /// Forgets both remembered objects, so a later gamepad toggle or keyboard push does not
        /// reselect a stale footer item.
        /// </summary>
        public void ClearFooterSelection()
        {
            _firstSelectedAwaitingAssignment = null;
            _firstAvailableSelectableObject = null;
            HardDeselect();
        }

        public void AssignRewiredInputModule(RewiredStandaloneInputModule module)
        {
            _rewiredModule = module;
        }

        /// <summary>
        /// Key subscriptions are created on the first call only, but the director is replaced on
        /// every call.
        /// </summary>
        public void SetupBinding(IPlayerInput playerInput, IUIDirector director)
        {
            if (!_bindingSet)
            {
                playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UICancel).Subscribe(y => { CallBack(); });
                playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UISelect).Subscribe(y => { SelectCallBack(); });
                playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UISubmit).Subscribe(y => { SubmitCallBack(); });
                playerInput.WhenUpdate.Subscribe(InputUpdate);
                _bindingSet = true;
            }

            _uiDirector = director;
        }

        /// This takes current player input and resets it back to UI navigation mode if
        /// gamepadActive is false and a normally selectable object is not selected.
        public void InputUpdate(ControlVelocity controlVelocity)
        {
            if (!_gameState.GamepadActive.Value)
            {
                if (controlVelocity.Option == ControlOption.UINavigationHorizontal || controlVelocity.Option == ControlOption.UINavigationVertical)
                {
                    // Example: in mouse mode with nothing selected, a vertical push of 0.5 selects
                    // the fallback object at once, so arrow keys start navigating from it.
                    if (controlVelocity.Velocity < -Deadzone || controlVelocity.Velocity > Deadzone)
                    {
                        if (EventSystem.current.currentSelectedGameObject == null)
                            FindSelectableObjectForKeyboard();
                    }
                }
            }

            // The Equals(null) test catches a destroyed Unity object behind the interface, which a
            // plain null check does not detect.
            if (_controllerService != null && !_controllerService.Equals(null))
            {
                if (controlVelocity.Option == ControlOption.UINavigationHorizontal)
                {
                    // A negative horizontal value reports UiNavRight(false) and a positive one
                    // reports UiNavRight(true). UIScroll below maps the same way.
                    if (controlVelocity.Velocity < -Deadzone)
                        _controllerService.UiNavRight(false);
                    if (controlVelocity.Velocity > Deadzone)
                        _controllerService.UiNavRight(true);
                }

                if (controlVelocity.Option == ControlOption.UIScroll)
                {
                    if (controlVelocity.Velocity < -Deadzone)
                        _controllerService.UiScroll(false);
                    if (controlVelocity.Velocity > Deadzone)
                        _controllerService.UiScroll(true);
                }
            }
        }

        public void SetBackAction(Action back)
        {
            _backMethod = back;
        }

        public Action ReturnBackAction()
        {
            return _backMethod;
        }

        public void SetSelectAction(Action select)
        {
            _selectMethod = select;
        }

        public void SetSubmitAction(Action submit)
        {
            _submitMethod = submit;
        }

            public void ClearSelectAction()
            {
                _selectMethod = null;
            }

            public void ClearSubmitAction()
            {
                _submitMethod = null;
            }

        public void ClearBackAction()
        {
            // During character progression, the current back action is kept, so that screen's
            // cancel handling survives clear requests.
            if (_gameState.InCharacterProgression.Value) return;
            _backMethod = null;
        }

        /// <summary>
        /// The guards run in order: blocked screens first, then an open tutorial popup (which
        /// cancel closes), then an open alert box (which makes cancel do nothing).
        /// </summary>
        public void CallBack()
        {
            if (_gameState.InDebugScreen || _gameState.ShipRenameInterfaceOpen || _gameState.InVictoryScreen || _gameState.PreventBackAction) return;

            if (_popupController != null && !_popupController.Equals(null) && _gameState.FocusedOnTutorial)
            {
                _popupController.CloseButton();
                return;
            }

            if (_priorFirstSelectedObject != null)
                return;

            // The current action is captured before _backMethod is replaced, so replacing it does
            // not lose the action that this press must run.
            Action popedMethod = null;
            
            if (_backMethod != null)
                popedMethod = _backMethod;
                
            // Outside the excluded states, the director supplies the next back action, falling
            // back to DeselectObjects. The director is asked again after the captured action runs,
            // because that action may change UI state; the second answer overrides anything the
            // action set. Inside the excluded states, _backMethod stays the same, so the same
            // action runs on the next press.
            if (!_gameState.InJettisonModal.Value && !_gameState.TitleScreen && !_gameState.CannotChangeStorylet.Value && !_gameState.InCharacterProgression.Value && !_gameState.InPauseMenu.Value)
                _backMethod = _uiDirector.ReturnSecondaryBackAction(_defaultBackMethod);
            
            if (popedMethod != null)
                popedMethod();
            
            if (!_gameState.InJettisonModal.Value && !_gameState.TitleScreen && !_gameState.CannotChangeStorylet.Value && !_gameState.InCharacterProgression.Value && !_gameState.InPauseMenu.Value)
                _backMethod = _uiDirector.ReturnSecondaryBackAction(_defaultBackMethod);
        }

        public void SelectCallBack()
        {

            // The main-panel check applies only when a controller service is stored.
            if (_controllerService != null && !_controllerService.MainPanelActive()) return;
            
            if (_gameState.ViewingCredits) return;
            
            if (_selectMethod == null) return;

            // The select action is one-shot: it runs once and is then cleared, so each select
            // press needs a fresh SetSelectAction.
            Action selectMethod = null;
            
            if (_selectMethod != null)
                selectMethod = _selectMethod;
            
            if (selectMethod != null)
                selectMethod();
            
            ClearSelectAction();
        }

        /// <summary>
        /// Unlike select, the submit action stays in place and runs on every press until
        /// ClearSubmitAction is called.
        /// </summary>
        public void SubmitCallBack()
        {
            Action submitMethod = null;
            
            if(_submitMethod!=null)
                submitMethod = _submitMethod;
            
            if(submitMethod!=null)
                submitMethod();
        }

        public void MapVerticalNavigation(Selectable topSelectable, Selectable bottomSelectable)
        {
            // Navigation is a struct, so each side's navigation is copied, edited and assigned
            // back; editing the copy alone would change nothing. The bottom side is made Explicit,
            // but the top side keeps its mode, and Unity honours selectOnDown only in Explicit
            // mode.
            var bottomNav = bottomSelectable.navigation;
            bottomNav.mode = Navigation.Mode.Explicit;
            bottomNav.selectOnUp = topSelectable;
            bottomSelectable.navigation = bottomNav;

            var topNav = topSelectable.navigation;
            topNav.selectOnDown = bottomSelectable;
            topSelectable.navigation = topNav;
        }
        
        public void MapHorizontalNavigation(Selectable leftSelectable, Selectable rightSelectable)
        {
            // Both sides are made Explicit, so each link takes effect whatever mode the
            // selectables had before.
            var rightNav = rightSelectable.navigation;
            rightNav.mode = Navigation.Mode.Explicit;
            rightNav.selectOnLeft = leftSelectable;
            rightSelectable.navigation = rightNav;
            
            var leftNav = leftSelectable.navigation;
            leftNav.mode = Navigation.Mode.Explicit;
            leftNav.selectOnRight = rightSelectable;
            leftSelectable.navigation = leftNav;
        }
        
        public void MapAllVerticalNavigation(Button topButton, Slider topSlider, Dropdown topDropdown, 
                                             Toggle topToggle, Button bottomButton, Slider bottomSlider, 
                                             Dropdown bottomDropdown, Toggle bottomToggle)
        {
            // Each end uses its button when it is non-null, and its slider otherwise; if both are
            // null on one side, reading slider navigation throws. The top side's mode is left
            // unchanged.
            var topObjectIsButton = topButton != null;
            var bottomObjectIsButton = bottomButton != null;

            var bottomNav = bottomObjectIsButton ? bottomButton.navigation : bottomSlider.navigation;
            bottomNav.mode = Navigation.Mode.Explicit;
            if (topObjectIsButton)      //Set selectOnUp
                bottomNav.selectOnUp = topButton;
            else
                bottomNav.selectOnUp = topSlider;
            
            if (bottomObjectIsButton)   //Apply Selectschange to the bottom Selectable that we are working on.
                bottomButton.navigation = bottomNav;
            else
                bottomSlider.navigation = bottomNav;

            
            var topNav = topObjectIsButton ? topButton.navigation : topSlider.navigation;
            if (bottomObjectIsButton)  //Set selectOnDown
                topNav.selectOnDown = bottomButton;
            else
                topNav.selectOnDown = bottomSlider;
            
            if (topObjectIsButton)     //Apply Selectschange to the top Selectable that we are working on.
                topButton.navigation = topNav;
            else
                topSlider.navigation = topNav;
        }
        
        public void SetFirstSelected(GameObject gObj)
        {
            // Resets the delay, records the object as both fallback and pending, and starts the
            // delayed selection. In mouse mode it then clears the selection and the pending
            // object, so the coroutine selects nothing.
            StopCoroutine(WaitOnFirstSelected());
            
            _timer = 0.0f;
            _firstAvailableSelectableObject = gObj;
            _firstSelectedAwaitingAssignment = gObj;

            StartCoroutine(WaitOnFirstSelected());

            if (!_gameState.GamepadActive.Value)
            {
                HardDeselect();
                _firstSelectedAwaitingAssignment = null;
            }
        }

        public void SetSelected(GameObject gObj)
        {
            EventSystem.current.SetSelectedGameObject(gObj);
        }

        public void AlertBoxSelection(GameObject gObj)
        {
            // Remembers the current selection before the alert box takes focus. While it is
            // remembered, CallBack ignores cancel presses.
            _priorFirstSelectedObject = EventSystem.current.currentSelectedGameObject;
            SetFirstSelected(gObj);
        }

        public void SetPriorToNull()
        {
            _priorFirstSelectedObject = null;
        }

        public void AlertBoxClosed()
        {
            // A remembered object that has since been destroyed (Equals(null) is true) is simply
            // forgotten. A live one is restored through SetFirstSelected, which also makes it the
            // new fallback.
            if (_priorFirstSelectedObject == null || _priorFirstSelectedObject.Equals(null))
            {
                _priorFirstSelectedObject = null;
                return;
            }
            SetFirstSelected(_priorFirstSelectedObject);
            _priorFirstSelectedObject = null;
        }

        public void SetLeftSelected()
        {
            // These three only fill an empty selection, and only when the game is not paused and
            // not in the chart. An existing selection is never overridden.
            if (_leftObj != null && !_gameState.GamePaused.Value && !_gameState.InChart)
                if (EventSystem.current.currentSelectedGameObject==null)
                    SetSelected(_leftObj);
        }

        public void SetBottomSelected()
        {
            if (_bottomObj != null && !_gameState.GamePaused.Value && !_gameState.InChart)
                if (EventSystem.current.currentSelectedGameObject==null)
                    SetSelected(_bottomObj);
        }

        public void SetRightSelected()
        {
            if (_rightObj != null && !_gameState.GamePaused.Value && !_gameState.InChart)
                if (EventSystem.current.currentSelectedGameObject==null)
                    SetSelected(_rightObj);
        }

        public void ActivateGamepad()
        {
            // Returns early when already active. Otherwise it hides the cursor, stops mouse input
            // in the Rewired module, and force-notifies, which triggers the GamepadActive
            // subscription before the fallback is reselected here.
            if (_gameState.GamepadActive.Value) return;
            Cursor.visible = false;
            _rewiredModule.allowMouseInput = false;
            _gameState.GamepadActive.SetValueAndForceNotify(true);

            if (_firstAvailableSelectableObject!=null)
                SetFirstSelected(_firstAvailableSelectableObject);
        }

        public void DeactivateGamepad()
        {
            // Restores the cursor and mouse input. The GamepadActive subscription then clears the
            // selection, and no object is reselected.
            if (!_gameState.GamepadActive.Value) return;
            Cursor.visible = true;
            _rewiredModule.allowMouseInput = true;
            _gameState.GamepadActive.SetValueAndForceNotify(false);
        }

        #region SelectableRelated

        public void SetLeftObj(GameObject gObj)
        {
            _leftObj = gObj;
        }

        public void SetBottomObj(GameObject gObj)
        {
            _bottomObj = gObj;
        }

        public void SetRightObj(GameObject gObj)
        {
            _rightObj = gObj;
        }

        #endregion

        #region Joystick/Controller Assigned Events

        private void OnControllerConnected(ControllerStatusChangedEventArgs args)
        {
            Debug.Log(string.Format("A controller was connected! Name = {0} Id = {1} Type = {2}", args.name, args.controllerId, args.controllerType));
            // Lets the controls presenter refresh its controller list, when one is stored.
            if (_controlsPresenter != null)
            {
                Debug.Log("Notifying Presenter of Connect");
                _controlsPresenter.StoreControllers();
            }
        }

        private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
            Debug.Log(string.Format("A controller was disconnected! Name = {0} Id = {1} Type = {2}", args.name, args.controllerId, args.controllerType));

            if (_controlsPresenter != null)
            {
                Debug.Log("Notifying Presenter Of Disconnect");
                _controlsPresenter.StoreControllers();
            }

            // When a preferred controller's hardware id is stored and a controller with that id is
            // still present, gamepad mode stays on. For example, unplugging a second pad keeps the
            // preferred one active. Otherwise the preference is cleared and mouse mode returns.
            if (!string.IsNullOrEmpty(_preferencesService.ControllerHardwareId))
            {
                var hardwareId = Rewired.ReInput.controllers.Controllers.FirstOrDefault(x=>x.hardwareIdentifier == _preferencesService.ControllerHardwareId);
                if (hardwareId != null) return;
                _preferencesService.ControllerHardwareId = String.Empty;
                DeactivateGamepad();
            }
            else
            {
                DeactivateGamepad();
            }
        }

        private void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
        {
            Debug.Log(string.Format("A controller is being disconnected! Name = {0} Id = {1} Type = {2}", args.name, args.controllerId, args.controllerType));
        }

        /// <summary>
        /// Sets Value directly instead of force-notifying, so subscribers hear of it only if
        /// GamepadActive was true.
        /// </summary>
        public void AllGamepadsUnassigned()
        {
            Debug.Log("All gamepads disconnected - Enabling Mouse");
            Cursor.visible = true;
            _rewiredModule.allowMouseInput = true;
            _gameState.GamepadActive.Value = false;
        }
        
        /// <summary>
        /// The Rewired events are static, so they must be unhooked here or they would keep calling
        /// this destroyed handler.
        /// </summary>
        private void OnDestroy()
        {
            // Unsubscribe from events
            ReInput.ControllerConnectedEvent -= OnControllerConnected;
            ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
            ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
        }
        #endregion
    }
}
