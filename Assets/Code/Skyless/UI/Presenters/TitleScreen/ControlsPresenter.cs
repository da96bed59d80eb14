/*
 * Runs the controls screen around a Rewired ControlMapper: the player picks one connected
 * controller whose name mentions neither mouse nor keyboard, turns controller use on or off with a
 * toggle, and commits with an Apply button that is enabled only when the choice differs from the
 * saved preference. Init must run first; it stores the back action, registers this presenter with
 * the mapper and the input handler, and fills the list through StoreControllers. The cycler and
 * the toggle both feed CheckForChanges, and ApplyChanges writes the hardware id and assigns or
 * removes player 0's controller. SetUniqueKeybindings replaces automatic navigation with explicit
 * links across the binding grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Rewired;
using Rewired.UI.ControlMapper;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Screen = UnityEngine.Screen;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public class ControlsPresenter : Presenter, IControlsPresenter
    {
        /// <summary>
        /// Receives the back callback and the first-selected object for gamepad focus, and holds a
        /// reference to this presenter until OnDestroy clears it.
        /// </summary>
        [Inject] private Game.Handlers.IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private Game.Services.IGameState _gameState;
        /// <summary>
        /// ControllerHardwareId holds the saved controller choice; in this class an empty string
        /// goes with the toggle being off.
        /// </summary>
        [Inject] private Game.Services.IPreferencesService _preferencesService;
        public ControlMapper ControlMapper;
        public ICyclerField ControllerCyclerField;
        public IToggleField ControllerToggle;
        public IMenuButtonPresenter ApplyChangesButton;
        public HyperText Title;
        public GameObject BackButtonContainer;
        public Button DoneButton;
        public Button RestoreDefaultsButton;

        private Action _backAction;
        /// <summary>
        /// Maps a Rewired hardware identifier to its display name and is rebuilt by
        /// StoreControllers. Lookups go both ways: by key to show the saved choice, and by value to
        /// turn the cycler's shown name back into an id, so two controllers with the same name
        /// resolve to whichever comes first.
        /// </summary>
        private Dictionary<string, string> ConnectedControllers = new Dictionary<string, string>();

        public CustomButton RemoveButton;
        public CustomButton CallibrateButton;
        public GameObject InnerGridGroup;
        public Scrollbar ScrollBar;
        public AspectRatioFitter AspectRatioFitter;
        
        /// <summary>
        /// Subscription to GamepadActive made in Init and disposed in OnDestroy.
        /// </summary>
        private IDisposable _disposable;
        private GameObject _firstKeyboardParent;
        
        Button IControlsPresenter.DoneButton => DoneButton;


        public void Init(string title, Action backFromControls)
        {
            Title.text = title;
            _backAction = backFromControls;

            // Clears the scrollbar's right, up and down targets; its left target and its
            // navigation mode stay as they were.
            SetScrollBarNav();
                        
            // Back input from the runtime handler also closes the ControlMapper before leaving,
            // which the Done button path does not do.
            _runtimeInputHandler.SetBackAction(ControllerBack);
            // Whenever GamepadActive reports true, focus goes back to the cycler's left arrow, so
            // a gamepad that has just been picked up has something selected.
            _disposable = _gameState.GamepadActive.Where(x => x).Subscribe(y =>
            {
                _runtimeInputHandler.SetFirstSelected(ControllerCyclerField.LeftSelectedObject.gameObject);
            });
            ControlMapper.StoreControlsPresenter(this);
            _runtimeInputHandler.StoreControlPresenter(this);

            // With no saved controller the toggle starts off. This runs before ToggleChange is
            // attached below, so this reset cannot reach CheckForChanges through that listener.
            if (string.IsNullOrEmpty(_preferencesService.ControllerHardwareId))
            {
                ControllerToggle.SetToggle(false);
            }
            
            // Apply starts disabled and stays that way until CheckForChanges finds a difference
            // from the saved preference.
            ApplyChangesButton.Button.interactable = false;
            ControllerToggle.ToggleSelectable.onValueChanged.AddListener(ToggleChange);
            
            StoreControllers();

            // A saved controller is dropped if no gamepad is active when the screen opens.
            if (!_gameState.GamepadActive.Value && !string.IsNullOrEmpty(_preferencesService.ControllerHardwareId))
            {
                _preferencesService.ControllerHardwareId = string.Empty;
            }
            _runtimeInputHandler.SetFirstSelected(ControllerCyclerField.LeftSelectedObject.gameObject);
            
            // Screen and fitter ratios are compared after truncating each to two decimals. At
            // 1920x1080 the screen gives 1.777…, truncated to 1.77; an aspectRatio of 1.7778 also
            // becomes 1.77, so the mode is left unchanged. At 2560x1080 the screen gives 2.37,
            // which is wider, so height drives width. A narrower screen such as 1280x1024 gives
            // 1.25, so width drives height.
            float currentRatio = (float)Screen.width / Screen.height;
            float maxRatio = AspectRatioFitter.aspectRatio;
            if ((int) (currentRatio * 100) / 100.0f == (int) (maxRatio * 100) / 100.0f)
                return;
            if (currentRatio > maxRatio)
            {
                AspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
            }
            else
            {
                AspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            }
        }

        /// <summary>
        /// Closes the ControlMapper, then runs the back action that was passed to Init.
        /// </summary>
        private void ControllerBack()
        {
            ControlMapper.Close(true);
            _backAction.Invoke();
        }

        public void BackFromControls()
        {
            _backAction.Invoke();
        }

        /// <summary>
        /// Expects each column parent to hold one child per row. The mouse and controller columns
        /// need at least as many rows as the keyboard column, because their last rows are found
        /// with the keyboard column's child count. Each Navigation below is a struct: every block
        /// copies it, edits the copy and assigns it back, because editing the returned value in
        /// place would change nothing on the selectable.
        /// </summary>
        public void SetUniqueKeybindings(GameObject keyboardParent, GameObject mouseParent, GameObject controllerParent)
        {
            //First button down on Left/Right Keyboard column
            Transform transformKeyboardChildDown = keyboardParent.transform.GetChild(0);
            CustomButton keyboardChildDown = transformKeyboardChildDown.GetComponentInChildren<CustomButton>();
            
            Transform transformControllerChildDown = controllerParent.transform.GetChild(0);
            CustomButton controllerChildDown = transformControllerChildDown.GetComponentInChildren<CustomButton>();

            
            Transform transformControllerRight = controllerParent.transform.GetChild(0);
            CustomButton controllerRight = transformControllerRight.GetComponentInChildren<CustomButton>();

            
            //Set Dropdown custom navigation
            Navigation nDropdownLeft = ControllerCyclerField.LeftSelectedObject.navigation;
            // The header row is linked left to right. The left arrow goes right to the right arrow
            // and down to the first keyboard binding.
            nDropdownLeft.mode = Navigation.Mode.Explicit;
            nDropdownLeft.selectOnRight = ControllerCyclerField.RightSelectedObject;
            nDropdownLeft.selectOnDown = keyboardChildDown;
            ControllerCyclerField.LeftSelectedObject.navigation = nDropdownLeft;
            
            // The right arrow links back left, on to the right to the toggle, and down into the
            // keyboard column.
            Navigation controlsDropdown = ControllerCyclerField.RightSelectedObject.navigation;
            controlsDropdown.mode = Navigation.Mode.Explicit;
            controlsDropdown.selectOnLeft = ControllerCyclerField.LeftSelectedObject;
            controlsDropdown.selectOnRight = ControllerToggle.ToggleSelectable;
            controlsDropdown.selectOnDown = keyboardChildDown;
            ControllerCyclerField.RightSelectedObject.navigation = controlsDropdown;
            
            // The toggle sits between the right arrow and Apply; down from it enters the first row
            // of the controller column.
            Navigation controlsTech = ControllerToggle.ToggleSelectable.navigation;
            controlsTech.mode = Navigation.Mode.Explicit;
            controlsTech.selectOnLeft = ControllerCyclerField.RightSelectedObject;
            controlsTech.selectOnRight = ApplyChangesButton.Button;
            controlsTech.selectOnDown = controllerRight;
            ControllerToggle.ToggleSelectable.navigation = controlsTech;
            
            // Apply links left to the toggle and down into the controller column; its up and right
            // targets keep their previous values.
            Navigation nCycLeft = ApplyChangesButton.Button.navigation;
            nCycLeft.mode = Navigation.Mode.Explicit;
            nCycLeft.selectOnLeft = ControllerToggle.ToggleSelectable;
            nCycLeft.selectOnDown = controllerChildDown;
            ApplyChangesButton.Button.navigation = nCycLeft;
            
            //Set overrides for KeyboardParent object children
            foreach (Transform child in keyboardParent.transform)
            {
                // The first element of each keyboard row loses its left target, so focus cannot
                // move off the left edge of the grid.
                Transform transformChildLeft = child.GetChild(0);

                if (transformChildLeft != null)
                {
                    CustomButton mouseChild0 = transformChildLeft.GetComponent<CustomButton>();
                    if (mouseChild0 != null)
                    {
                        mouseChild0.autoNavLeft = false;
                        Navigation nMouseChild0N = mouseChild0.navigation;
                        nMouseChild0N.mode = Navigation.Mode.Explicit;
                        nMouseChild0N.selectOnLeft = null;
                        mouseChild0.navigation = nMouseChild0N;
                    }
                }
            }
            
            // Marks the first controller row that has a toggle or a button. Rows with neither do
            // not use up the flag, so up from that first real row leads to Apply.
            bool first = true;
            
            //Set overrides for controllerParent object children
            foreach (Transform child in controllerParent.transform)
            {
                CustomToggle controllerToggle = child.GetComponentInChildren<CustomToggle>();
                CustomButton controllerButtonChild = child.GetComponentInChildren<CustomButton>();

                // A row that holds both a toggle and a button is treated only as a toggle, because
                // the toggle is checked first.
                if (controllerToggle != null)
                {
                    // Clearing right stops focus from running off the right edge of the grid.
                    controllerToggle.autoNavRight = false;
                    Navigation nChild2N = controllerToggle.navigation;
                    nChild2N.mode = Navigation.Mode.Explicit;
                    nChild2N.selectOnRight = null;

                    if (first)
                    {
                        controllerToggle.autoNavUp = false;
                        nChild2N.selectOnUp = ApplyChangesButton.Button;
                        first = false;
                    }

                    controllerToggle.navigation = nChild2N;
                }
                else if (controllerButtonChild != null)
                {
                    controllerButtonChild.autoNavRight = false;
                    Navigation nChild3N = controllerButtonChild.navigation;
                    nChild3N.mode = Navigation.Mode.Explicit;
                    nChild3N.selectOnRight = null;

                    if (first)
                    {
                        controllerButtonChild.autoNavUp = false;
                        nChild3N.selectOnUp = ApplyChangesButton.Button;
                        first = false;
                    }

                    controllerButtonChild.navigation = nChild3N;
                }
            }
            
            //Get the last buttons down so we can override them
            List<Transform> transforms = new List<Transform>();
            // Collects the bottom element of every column: both children of the last keyboard row,
            // plus the first child of the last mouse row and the last controller row. Down from
            // each of them leads to Restore Defaults.
            Transform last = keyboardParent.transform.GetChild(keyboardParent.transform.childCount - 1).transform;
            transforms.Add(last.GetChild(0));
            transforms.Add(last.GetChild(1));
            transforms.Add(mouseParent.transform.GetChild(keyboardParent.transform.childCount - 1).transform.GetChild(0));
            transforms.Add(controllerParent.transform.GetChild(keyboardParent.transform.childCount - 1).transform.GetChild(0));
            
            foreach (Transform transform in transforms)
            {
                CustomButton cb = transform.GetComponent<CustomButton>();
                // Transforms without a CustomButton are skipped.
                if (cb != null)
                {
                    cb.autoNavDown = false;
                    Navigation nbDown = cb.navigation;
                    nbDown.mode = Navigation.Mode.Explicit;
                    nbDown.selectOnDown = RestoreDefaultsButton;
                    cb.navigation = nbDown;
                }
            }
            
            // Done loses its left, right and down targets; its up target is kept.
            Navigation nRestoreRight = DoneButton.navigation;
            nRestoreRight.mode = Navigation.Mode.Explicit;
            nRestoreRight.selectOnLeft = null;
            nRestoreRight.selectOnRight = null;
            nRestoreRight.selectOnDown = null;
            DoneButton.navigation = nRestoreRight;
            
            // Restore Defaults loses its left and right targets, so horizontal input does nothing
            // there; up and down stay as they were.
            Navigation nCLeft = RestoreDefaultsButton.navigation;
            nCLeft.mode = Navigation.Mode.Explicit;
            nCLeft.selectOnLeft = null;
            nCLeft.selectOnRight = null;
            RestoreDefaultsButton.navigation = nCLeft;
        }

        /// <summary>
        /// Done button handler. Like BackFromControls, it only runs the back action and does not
        /// close the ControlMapper.
        /// </summary>
        public void OnClickDone()
        {
            _backAction.Invoke();
        }

        /// <summary>
        /// Rebuilds the controller list from Rewired, skipping any device whose name contains
        /// "mouse" or "keyboard" in any letter case. The list is keyed by hardware identifier, so
        /// two devices with the same identifier show up once, under the later name. The cycler
        /// restarts at index 0 and calls CheckForChanges whenever the player cycles.
        /// </summary>
        public void StoreControllers()
        {
            ConnectedControllers = new Dictionary<string, string>();
            foreach (var controller in ReInput.controllers.Controllers
                .Where(x => !x.name.ToLower().Contains("mouse") && !x.name.ToLower().Contains("keyboard")))
            {
                ConnectedControllers[controller.hardwareIdentifier] = controller.name;
            }
            ControllerCyclerField.Init(string.Empty, ConnectedControllers.Values.ToArray(), 0, CheckForChanges);
            // With no usable controllers, the saved choice is forgotten.
            if (ConnectedControllers.Values.Count < 1)
            {
                _preferencesService.ControllerHardwareId = string.Empty;
            }

            if (!string.IsNullOrEmpty(_preferencesService.ControllerHardwareId))
            {
                // Shows the saved controller in the cycler. If that controller is no longer
                // connected, the default pair gives a null name.
                ControllerCyclerField.SetIndexByValue(ConnectedControllers.FirstOrDefault(x => x.Key == _preferencesService.ControllerHardwareId).Value);

                // A saved choice is kept only while a gamepad is active; otherwise it is cleared
                // and the toggle is switched off.
                if (!_gameState.GamepadActive.Value)
                {
                    _preferencesService.ControllerHardwareId = string.Empty;
                    ControllerToggle.SetToggle(false);
                }
            }
            else
            {
                ControllerToggle.SetToggle(false);
            }

            // When this method ends, the toggle is off whenever the list is empty.
            if (ConnectedControllers.Values.Count < 1 && ControllerToggle.ToggleSelectable.isOn)
            {
                ControllerToggle.SetToggle(false);
            }
        }

        /// <summary>
        /// CheckForChanges ignores its index argument, so 0 is passed.
        /// </summary>
        private void ToggleChange(bool toggle)
        {
            CheckForChanges(0);
        }

        /// <summary>
        /// Apply is disabled first, so it stays off until CheckForChanges finds a new difference.
        /// </summary>
        public void ApplyChanges()
        {
            ApplyChangesButton.Button.interactable = false;
            
            if (ControllerToggle.ToggleSelectable.isOn)
            {
                // Turns the cycler's shown name back into a hardware id; if no name matches, the
                // key is null.
                _preferencesService.ControllerHardwareId = ConnectedControllers.FirstOrDefault(x => x.Value == ControllerCyclerField.ReturnTitle()).Key;
            
                if(!string.IsNullOrEmpty(_preferencesService.ControllerHardwareId))
                {
                    // The id must still match a live Rewired controller. If that device is gone,
                    // the preference is cleared instead of assigned.
                    var newController = ReInput.controllers.Controllers.FirstOrDefault(x => x.hardwareIdentifier == _preferencesService.ControllerHardwareId);
                    if (newController != null)
                    {
                        SetupController(newController.id);
                    }
                    else
                    {
                        _preferencesService.ControllerHardwareId = string.Empty;
                    }
                }
            }
            else
            {
                // With the toggle off, the mapper drops the controller, the preference is emptied
                // and the selection is cleared.
                ControlMapper.RemoveController();
                _preferencesService.ControllerHardwareId = string.Empty;
                _runtimeInputHandler.DeselectObjects();
            }
        }

        /// <summary>
        /// Assigns the Rewired controller with this id to player 0 through the mapper, then puts
        /// focus back on the cycler's left arrow.
        /// </summary>
        private void SetupController(int controllerId)
        {
            ControlMapper.CallToAssignController(ReInput.players.GetPlayer(0), controllerId);
            _runtimeInputHandler.SetFirstSelected(ControllerCyclerField.LeftSelectedObject.gameObject);
        }

        /// <summary>
        /// Decides whether Apply is enabled. Toggle off with nothing saved means no change; if no
        /// gamepad is active, Apply is disabled and focus moves to the toggle. Toggle off with a
        /// saved id means turning controllers off, so Apply is enabled and focused. Toggle on:
        /// Apply is enabled when the shown controller's id differs from the saved one, so with A
        /// saved, showing A's name gives false and showing B's gives true. If the shown name maps
        /// to no id, Apply is enabled when any controller is listed.
        /// </summary>
        private void CheckForChanges(int indexOfChange)
        {
            if (!ControllerToggle.ToggleSelectable.isOn)
            {
                if (string.IsNullOrEmpty(_preferencesService.ControllerHardwareId))
                {
                    if (!_gameState.GamepadActive.Value)
                    {
                        ApplyChangesButton.Button.interactable = false;
                        EventSystem.current.SetSelectedGameObject(ControllerToggle.ToggleSelectable.gameObject);
                    }
                    
                    return;
                }

                ApplyChangesButton.Button.interactable = true;
                EventSystem.current.SetSelectedGameObject(ApplyChangesButton.Button.gameObject);
            }
            else
            {
                string hardwareId = ConnectedControllers.FirstOrDefault(x => x.Value == ControllerCyclerField.ReturnTitle()).Key;
                
                if (!string.IsNullOrEmpty(hardwareId))
                {
                    ApplyChangesButton.Button.interactable = hardwareId != _preferencesService.ControllerHardwareId;
                }
                else
                {
                    ApplyChangesButton.Button.interactable = ConnectedControllers.Values.Count > 0;
                }
            }
        }

        private void SetScrollBarNav()
        {
            Navigation scrollbarNav = ScrollBar.navigation;
            scrollbarNav.selectOnRight = null;
            scrollbarNav.selectOnDown = null;
            scrollbarNav.selectOnUp = null;
            ScrollBar.navigation = scrollbarNav;
        }

        /// <summary>
        /// Looks for a grid child named ControllerColumn. In each of its rows, a toggle gets
        /// RemoveButton as its up target, and a toggle or a button loses its right target. The
        /// navigation mode is not changed here, so these targets only take effect on elements that
        /// already use explicit navigation.
        /// </summary>
        private void FindFirstKey()
        {
            foreach (Transform child in InnerGridGroup.transform)
            {
                if (child.gameObject.name == "ControllerColumn")
                {
                    UnityEngine.Debug.Log("Found column");
                    foreach (Transform buttonParent in child.transform)
                    {
                        CustomToggle toggle = buttonParent.GetComponentInChildren<CustomToggle>();
                        CustomButton button = buttonParent.GetComponentInChildren<CustomButton>();
                        if (toggle != null)
                        {
                            Navigation buttonNavigation = toggle.navigation;
                            buttonNavigation.selectOnUp = RemoveButton;
                            buttonNavigation.selectOnRight = null;
                            toggle.navigation = buttonNavigation;
                        }
                        else if(button != null)
                        {
                            Navigation buttonNavigation = button.navigation;
                            buttonNavigation.selectOnRight = null;
                            button.navigation = buttonNavigation;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the children named KeyboardColumn, MouseColumn or ControllerColumn. The
        /// first KeyboardColumn also sets up the side buttons: Remove and Calibrate both go down to
        /// the first keyboard binding and up to Done, and Remove goes right to Calibrate.
        /// </summary>
        private void FindLastInLayoutGroups()
        {
            bool first = true;
            foreach (Transform child in InnerGridGroup.transform)
            {
                if (child.gameObject.name == "KeyboardColumn" || child.gameObject.name == "MouseColumn" || child.gameObject.name == "ControllerColumn") 
                {
                    if (child.gameObject.name == "KeyboardColumn" && first)
                    {
                        CustomButton firstChildOfKBD = child.GetChild(0).GetComponentsInChildren<CustomButton>().FirstOrDefault();
                        //Buttons that use the side nav
                        RemoveButton.autoNavDown = false;
                        Navigation removeNavigation = RemoveButton.navigation;
                        removeNavigation.mode = Navigation.Mode.Explicit;
                        removeNavigation.selectOnDown = firstChildOfKBD;
                        removeNavigation.selectOnUp = DoneButton;
                        removeNavigation.selectOnRight = CallibrateButton;
                        RemoveButton.navigation = removeNavigation;
                        
                        CallibrateButton.autoNavDown = false;
                        Navigation calibrateNavigation = CallibrateButton.navigation;
                        calibrateNavigation.mode = Navigation.Mode.Explicit;
                        calibrateNavigation.selectOnDown = firstChildOfKBD;
                        calibrateNavigation.selectOnUp = DoneButton;
                        // This runs before the new navigation is assigned, so the right target
                        // comes from Calibrate's previous navigation settings.
                        calibrateNavigation.selectOnRight = CallibrateButton.FindSelectableOnRight();
                        CallibrateButton.navigation = calibrateNavigation;
                        first = false;
                    }
                    
                    // Every keyboard row loses its left target, as in SetUniqueKeybindings.
                    if (child.gameObject.name == "KeyboardColumn")
                    {
                        foreach (Transform grandChild in child)
                        {
                            CustomButton parentButton = grandChild.GetChild(0).GetComponent<CustomButton>();

                            if (parentButton != null)
                            {
                                parentButton.autoNavLeft = false;
                                Navigation nChild2 = parentButton.navigation;
                                nChild2.mode = Navigation.Mode.Explicit;
                                nChild2.selectOnLeft = null;
                                parentButton.navigation = nChild2;
                            }
                        }
                    }
                    
                    // In the bottom row of each named column only down is cleared. Left, right and
                    // up are copied from the current navigation, so they stay as they were after
                    // the switch to explicit mode.
                    List<CustomButton> customButtons = child.GetChild(child.childCount - 1).GetComponentsInChildren<CustomButton>().ToList();
                    foreach (CustomButton customButton in customButtons)
                    {
                        customButton.autoNavDown = false;
                        Navigation nChild2 = customButton.navigation;
                        nChild2.mode = Navigation.Mode.Explicit;
                        nChild2.selectOnDown = null;
                        nChild2.selectOnLeft = customButton.navigation.selectOnLeft;
                        nChild2.selectOnRight = customButton.navigation.selectOnRight;
                        nChild2.selectOnUp = customButton.navigation.selectOnUp;
                        customButton.navigation = nChild2;
                    }
                }
            }
        }

        /// <summary>
        /// Removes this presenter from the input handler before the base teardown, then ends the
        /// GamepadActive subscription so its callback stops running.
        /// </summary>
        public override void OnDestroy()
        {     
            _runtimeInputHandler.StoreControlPresenter(null);
            base.OnDestroy();
            _disposable.Dispose();
        }


        public override string PrefabPath => "Prefabs/UI/Views/Main Menu/Controls/SkylessControlMapper";
    }

}
