/*
 * Routes player input to whichever UI panel currently holds focus and switches focus between a
 * main-area panel and a side panel. Panels register through StorePanel with activate and
 * deactivate callbacks, and bindings then attach key and axis actions to them.
 * InitControllerService subscribes to the input streams, which feed OptionPressed,
 * AxisOptionPressed, InputUpdate and SwitchCalledFromFire, and these invoke the actions of the
 * first panel found with its Active flag set. Traversal bindings live in a separate map and run
 * only while no panel is stored. InitControllerService must run before panels are stored, since
 * StorePanel and RemovePanel call the tutorial service it supplies, and ClearDown empties all
 * state when returning to the title screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class ControllerService : IControllerService
    {
        /// <summary>
        /// Filled by Zenject injection, so these are only usable after injection and before
        /// InitControllerService subscribes to them.
        /// </summary>
        [Inject] private IPlayerInput _playerInput;
        [Inject] private IGameState _gameState;
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;
        
        /// <summary>
        /// Set in InitControllerService. Each use checks both null and Equals(null), which also
        /// catches a destroyed Unity object behind the interface.
        /// </summary>
        private IStoryletController _storyletController;
        private IHoldController _holdController;
        
        /// <summary>
        /// Holds every stored panel, not only visible ones; the Active flag on each entry marks
        /// which one receives input. Lookups take the first active entry, so if several were active
        /// only the first enumerated would get input.
        /// </summary>
        private Dictionary<PanelType, PanelActivation> _activePanels = new Dictionary<PanelType, PanelActivation>();

        /// <summary>
        /// Horizontal axis values from -0.25 to 0.25 are ignored in InputUpdate.
        /// </summary>
        private const float Deadzone = 0.25f;
        
        private IIndexController _indexController;

        /// <summary>
        /// Actions run by OptionPressed only when no panel is stored at all, kept apart from the
        /// per-panel KeyActions.
        /// </summary>
        private Dictionary<ControlOption, List<Action>> _traversalActions = new Dictionary<ControlOption, List<Action>>();

        /// <summary>
        /// Input subscriptions made in InitControllerService; ClearDown disposes them.
        /// </summary>
        private IList<IDisposable> _disposables = new List<IDisposable>();
        private ITutorialService _tutorialService;
        /// <summary>
        /// Re-applied as the runtime back action whenever SwitchPanels brings the Traversal panel
        /// back into focus.
        /// </summary>
        private Action _storyletBackAction;

        /// <summary>
        /// Each subscription filters the shared key-down stream to one ControlOption and forwards
        /// it, so an option not listed here never reaches OptionPressed from input.
        /// </summary>
        public void InitControllerService(IStoryletController storyController, IHoldController holdController, ITutorialService tutorialService)
        {
            _tutorialService = tutorialService;
            _storyletController = storyController;
            _holdController = holdController;
            
            _disposables = new List<IDisposable>();
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UISubmit).Subscribe(y =>
            {
                OptionPressed(ControlOption.UISubmit);
            }));
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Scout).Subscribe(y =>
            {
                OptionPressed(ControlOption.Scout);
            }));            
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Interact).Subscribe(y =>
            {
                OptionPressed(ControlOption.Interact);
            }));            
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UITabLeft).Subscribe(y =>
            {
                OptionPressed(ControlOption.UITabLeft);
            }));
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UITabRight).Subscribe(y =>
            {
                OptionPressed(ControlOption.UITabRight);
            }));
            
            // Fire1 is not dispatched to panel bindings; it switches focus between stored panels
            // instead.
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Fire1).Subscribe(y =>
            {
                SwitchCalledFromFire();
            }));

            // The update stream carries the analog axis value, which InputUpdate compares against
            // Deadzone.
            _disposables.Add(_playerInput.WhenUpdate.Where(x => x.Option == ControlOption.UINavigationHorizontal).Subscribe(InputUpdate));
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UINavigationHorizontal).Subscribe(HorizontalDown));
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Cruise).Subscribe(y =>
            {
                OptionPressed(ControlOption.Cruise);
            }));
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.LightToggle).Subscribe(y =>
            {
                OptionPressed(ControlOption.LightToggle);
            }));
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Explore).Subscribe(y =>
            {
                OptionPressed(ControlOption.Explore);
            }));
            
            // Registers this service with the runtime input handler.
            _runtimeInputHandler.StoreControllerService(this);

            // ClearDown is bound to the return-to-title signal; after it runs, no input reaches
            // this service until InitControllerService is called again.
            _gameState.ReturningToTitleScreen.BindSingleTrigger(ClearDown);
            
            // Must follow ClearDown being bound, since ClearDown replaces the traversal map and so
            // drops this Explore binding.
            SetupExploreBinding();
        }

        /// <summary>
        /// Only stored here; SwitchPanels hands it to the runtime input handler when Traversal
        /// becomes active.
        /// </summary>
        public void StoryletBackAction(Action backAction)
        {
            _storyletBackAction = backAction;
        }

        public void ClearStoryletBackAction()
        {
            _storyletBackAction = null;
        }

        /// <summary>
        /// Runs the positive actions of the active panel's horizontal axis binding when true, the
        /// negative ones when false.
        /// </summary>
        public void UiNavRight(bool positive)
        {
            AxisOptionPressed(ControlOption.UINavigationHorizontal, positive);
        }
        
        public void UiScroll(bool positive)
        {
            AxisOptionPressed(ControlOption.UIScroll, positive);
        }

        /// <summary>
        /// The stored controller is simply returned by ReturnIndexController; this service does not
        /// call it.
        /// </summary>
        public void StoreIndexController(IIndexController indexController)
        {
            _indexController = indexController;
        }

        public IIndexController ReturnIndexController()
        {
            return _indexController;
        }

        //only call on return to title screen
        private void ClearDown()
        {
            // Maps are replaced with empty ones; the stored panels' deactivate callbacks are not
            // invoked here.
            _activePanels = new Dictionary<PanelType, PanelActivation>();

            _traversalActions = new Dictionary<ControlOption, List<Action>>();
            if (_disposables.Count > 0)
            {
                _disposables.ForEach(x => x.Dispose());
            }
            _disposables = new List<IDisposable>();
        }

        public void HorizontalDown(ControlVelocity controlVelocity)
        {
            switch (controlVelocity.Option)
            {
                case ControlOption.UINavigationHorizontal:
                    break;
            }
        }

        /// <summary>
        /// PlayerInput Update.
        /// </summary>
        public void InputUpdate(ControlVelocity controlVelocity)
        {
            // Analog input is ignored entirely while no stored panel is active.
            if (!_activePanels.Any(x => x.Value.Active))
            {
                return;
            }

            switch (controlVelocity.Option)
            {
                case ControlOption.UINavigationHorizontal:
                    // Example: a value of -0.6 runs the negative actions, 0.6 the positive ones,
                    // 0.2 nothing. Each update event beyond the deadzone runs the actions again.
                    if (controlVelocity.Velocity < -Deadzone)
                    {
                        AxisOptionPressed(ControlOption.UINavigationHorizontal, false);
                    }
                    else if (controlVelocity.Velocity > Deadzone)
                    {
                        AxisOptionPressed(ControlOption.UINavigationHorizontal, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Stores panel and open's panel disabled.
        /// </summary>
        public void StorePanel(PanelType type, Action activate, Action deactivate)
        {
            // A stored panel of the same group (see PanelTypesMatch) but a different type is
            // closed and dropped, so for example storing Journal while Hold is stored replaces
            // Hold.
            if (_activePanels.Any(x => PanelTypesMatch(type, x.Key) && x.Key != type))
            {
                var oldPanel = _activePanels.FirstOrDefault(x => PanelTypesMatch(type, x.Key));
                DeactivatePanel(oldPanel.Key);
                RemovePanel(oldPanel.Key);
            }
            
            // The panel that had focus loses it but stays stored, so SwitchPanels can later return
            // to it.
            if (_activePanels.Count > 0)
            {
                if (_activePanels.Any(x => x.Value.Active))
                {
                    var openPanel = _activePanels.FirstOrDefault(x => x.Value.Active);
                    DeactivatePanel(openPanel.Key);
                }
            }
            
            // Only the Active flag is set; the activate callback is not invoked here. For a type
            // already stored, the callbacks from its first store are kept and the new ones are
            // ignored.
            if (!_activePanels.ContainsKey(type))
            {
                _activePanels.Add(type, new PanelActivation(activate, deactivate));
                _activePanels[type].Active = true;
            }
            else
            {
                _activePanels[type].Active = true;
            }

            // The tutorial service is told after the map has reached its new state.
            _tutorialService.PanelsUpdate(this);
        }

        /// <summary>
        /// Store target GameObject in a PanelActivation class, preferably to MainPanel or SidePanel
        /// </summary>
        public void StoreFirstSelectable(PanelType type, GameObject firstSelectable)
        {
            // A selectable for a panel that is not stored is dropped.
            if (_activePanels.ContainsKey(type))
            {
                _activePanels[type].FirstSelectable = firstSelectable;
            }

            // Applied at once only when this panel is the one with focus; otherwise it waits for a
            // later SetFirstSelectable.
            if (!_gameState.InCharacterProgression.Value && IsActivePanel(type))
            {
                SetFirstSelectable();
            }
            
        }

        /// <summary>
        /// Sets the current open panel's first selectable gameobject in the Event System.
        /// </summary>
        public void SetFirstSelectable()
        {
            if (_gameState.InCharacterProgression.Value || _gameState.InVictoryScreen || _gameState.InModal)
            {
                return;
            }
            
            if (_activePanels.Any(x => x.Value.Active))
            {
                var panelActivation = _activePanels.FirstOrDefault(x => x.Value.Active);
                // True for the main group. A Storylet panel is in neither the main check nor
                // SidePanelActive, so an active Storylet never gets a selection set here.
                var type = IsMainPanelType(panelActivation.Key);

                if ((type && MainPanelActive()) || (!type && SidePanelActive()) )
                {
                    // The second check catches a destroyed GameObject whose reference is still
                    // non-null.
                    if (panelActivation.Value.FirstSelectable != null && !panelActivation.Value.FirstSelectable.Equals(null))
                    {
                        _runtimeInputHandler.DeselectObjects();
                        _runtimeInputHandler.SetFirstSelected(panelActivation.Value.FirstSelectable);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike SetFirstSelectable, this ignores which panel has focus and the modal state, and
        /// passes the stored selectable even when none was set.
        /// </summary>
        public void SetSelectableFor(PanelType type)
        {
            if (_gameState.InVictoryScreen || _gameState.InCharacterProgression.Value)
            {
                return;
            }
            
            if (_activePanels.ContainsKey(type))
            {
                var panel = _activePanels[type];
                _runtimeInputHandler.DeselectObjects();
                _runtimeInputHandler.SetFirstSelected(panel.FirstSelectable);
            }
        }

        /// <summary>
        /// Switches panels when the clicked panel is not the active one.
        /// </summary>
        public void ActivateOnClick(bool mainPanel)
        {
            // Switching needs at least two stored panels; with one or none a click changes
            // nothing.
            if (_activePanels.Count <= 1)
            {
                return;
            }
            
            // Clicking the main area while a side panel has focus, or the side area while it does
            // not, moves focus via SwitchPanels.
            if (mainPanel)
            {
                if (SidePanelActive())
                {
                    SwitchPanels();
                }
            }
            else
            {
                if (!SidePanelActive())
                {
                    SwitchPanels();
                }
            }
        }

        /// <summary>
        /// Deactivate and remove by PanelType from _activePanels.
        /// </summary>
        public void DeactivateAndRemove(PanelType type)
        {
            if (!_activePanels.ContainsKey(type))
            {
                return;
            }
            DeactivatePanel(type);
            RemovePanel(type);

            // Lists the remaining panel types in the log when two or more are still stored.
            if (_activePanels.Count >= 2)
            {
                _activePanels.ForEach(x =>
                {
                    Debug.Log(x.Key);
                });
                
            }
            
            // Unlike StorePanel, this invokes the activate callback when it hands focus to the
            // first remaining panel in enumeration order.
            if (_activePanels.Count > 0)
            {
                var firstPanel = _activePanels.FirstOrDefault();

                if (!firstPanel.Value.Active)
                {
                    firstPanel.Value.Activate();
                    firstPanel.Value.Active = true;
                    // The selection is set only for gamepad play and only when nothing is already
                    // selected in the Event System.
                    if (_gameState.GamepadActive.Value && EventSystem.current.currentSelectedGameObject == null)
                    {
                        SetFirstSelectable();
                    }
                }
            }
            // RemovePanel already cleared the back action when the map emptied; this also sets it
            // to null.
            if (_activePanels.Count <= 0)
            {
                _runtimeInputHandler.ClearBackAction();
                _runtimeInputHandler.SetBackAction(null);
            }
        }

        /// <summary>
        /// Same removal as DeactivateAndRemove but no remaining panel is given focus, so input is
        /// ignored until something else activates a panel.
        /// </summary>
        public void DeactivateAndRemoveForSidePanelNav(PanelType type)
        {
            if (!_activePanels.ContainsKey(type))
            {
                return;
            }
            DeactivatePanel(type);
            RemovePanel(type);

            if (_activePanels.Count >= 2)
            {
                _activePanels.ForEach(x =>
                {
                    Debug.Log(x.Key);
                });
                
            }
            
            if (_activePanels.Count <= 0)
            {
                _runtimeInputHandler.ClearBackAction();
                _runtimeInputHandler.SetBackAction(null);
            }
        }

        /// <summary>
        /// Deactivates an open panel by type.
        /// </summary>
        private void DeactivatePanel(PanelType type)
        {
            // Invokes the panel's deactivate callback, then clears its flag; an unknown type only
            // logs.
            if (_activePanels.ContainsKey(type))
            {
                _activePanels[type].Deactivate();
                _activePanels[type].Active = false;
            }
            else
            {
                Debug.Log("CANT REMOVE, PANEL TYPE NULL");
            }
        }

        /// <summary>
        /// The tutorial service is notified even when the type was not stored.
        /// </summary>
        private void RemovePanel(PanelType type)
        {
            if (_activePanels.ContainsKey(type))
            {
                _activePanels.Remove(type);
            }
            _tutorialService.PanelsUpdate(this);
            
            if (_activePanels.Count <= 0)
            {
                _runtimeInputHandler.ClearBackAction();
            }
        }
        
        /// <summary>
        /// Binds an Action by ControlOption to UI Panel.
        /// </summary>
        public void BindActionToPanel(PanelType type, ControlOption option, Action action)
        {
            // Traversal bindings go to the separate traversal map, so a stored Traversal panel's
            // own KeyActions stay empty from this method and traversal actions run only when no
            // panel is stored.
            if (type == PanelType.Traversal)
            {
                BindTraversalAction(option, action);
                return;
            }
            
            // Bindings for a panel not yet stored are dropped, and removing a panel discards its
            // bindings, so callers bind after StorePanel. The same delegate is not added twice for
            // one option.
            if (_activePanels.ContainsKey(type))
            {
                if (_activePanels[type].KeyActions.ContainsKey(option))
                {
                    if (!_activePanels[type].KeyActions[option].Contains(action))
                    {
                        _activePanels[type].KeyActions[option].Add(action);
                    }
                }
                else
                {
                    _activePanels[type].KeyActions.Add(option, new List<Action>{ action });
                }
            }
        }
        /// <summary>
        /// Unlike key bindings, there is no duplicate check here: binding the same action twice
        /// makes it run twice per axis event.
        /// </summary>
        public void BindAxisActionToPanel(PanelType type, ControlOption option, bool positive, Action action)
        {
            if (_activePanels.ContainsKey(type))
            {
                if (_activePanels[type].AxisActions.ContainsKey(option))
                {
                    if (positive)
                    {
                        _activePanels[type].AxisActions[option].PositiveActions.Add(action);
                    }
                    else
                    {
                        _activePanels[type].AxisActions[option].NegativeActions.Add(action);
                    }
                }
                else
                {
                    // The first binding creates the entry with the other direction empty;
                    // AxisAction skips the null.
                    _activePanels[type].AxisActions.Add(option, new AxisAction(positive ? action : null, positive ? null : action));
                }
            }
        }
        
        private void BindTraversalAction(ControlOption option, Action action)
        {
            // Duplicate delegates are skipped, as in BindActionToPanel.
            if (_traversalActions.ContainsKey(option))
            {
                if (!_traversalActions[option].Contains(action))
                {
                    _traversalActions[option].Add(action);
                }
            } 
            else
            {
                _traversalActions.Add(option, new List<Action>{ action });
            }
        }
        
        /// <summary>
        /// Checks for active side panel types Hold, Journal, Officers, Profile and Possessions
        /// </summary>
        public bool SidePanelActive()
        {
            // Storylet is in neither this side list nor the main list.
            foreach (var keyValuePair in _activePanels.Where(x => x.Value.Active))
            {
                if (keyValuePair.Key == PanelType.Hold || keyValuePair.Key == PanelType.Journal
                    || keyValuePair.Key == PanelType.Officers || keyValuePair.Key == PanelType.Profile
                    || keyValuePair.Key == PanelType.Possessions)
                {
                    return true;
                }
            }

            return false;
        }

        public bool MainPanelActive()
        {
            foreach (var keyValuePair in _activePanels.Where(x => x.Value.Active))
            {
                if (keyValuePair.Key == PanelType.Traversal || keyValuePair.Key == PanelType.Shop
                    || keyValuePair.Key == PanelType.Shipyard || keyValuePair.Key == PanelType.Bazaar
                    || keyValuePair.Key == PanelType.Bank)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The Open variants check stored panels regardless of the Active flag; the Active variants
        /// check only focused ones.
        /// </summary>
        public bool MainPanelOpen()
        {
            foreach (var keyValuePair in _activePanels)
            {
                if (keyValuePair.Key == PanelType.Traversal || keyValuePair.Key == PanelType.Shop
                    || keyValuePair.Key == PanelType.Shipyard || keyValuePair.Key == PanelType.Bazaar
                    || keyValuePair.Key == PanelType.Bank)
                {
                    return true;
                }
            }
            return false;
        }

        public bool SidePanelOpen()
        {
            foreach (var keyValuePair in _activePanels)
            {
                if (keyValuePair.Key == PanelType.Hold || keyValuePair.Key == PanelType.Journal
                    || keyValuePair.Key == PanelType.Officers || keyValuePair.Key == PanelType.Profile
                    || keyValuePair.Key == PanelType.Possessions)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Splits types into two groups: Traversal, Storylet, Shop, Shipyard, Bazaar and Bank on
        /// one side, every other type on the other. Hold and Journal match, Storylet and Shop
        /// match, Hold and Shop do not.
        /// </summary>
        public bool PanelTypesMatch(PanelType type, PanelType typeTwo)
        {
            var one = true;
            var two = true;
            if (type == PanelType.Traversal || type == PanelType.Storylet || type == PanelType.Shop || type == PanelType.Shipyard || type == PanelType.Bazaar || type == PanelType.Bank)
            {
                one = false;
            }
            if (typeTwo == PanelType.Traversal || typeTwo == PanelType.Storylet || typeTwo == PanelType.Shop || typeTwo == PanelType.Shipyard || typeTwo == PanelType.Bazaar || typeTwo == PanelType.Bank)
            {
                two = false;
            }

            return one == two;
        }

        public bool IsMainPanelType(PanelType type)
        {
            if (type == PanelType.Traversal || type == PanelType.Shop || type == PanelType.Shipyard || type == PanelType.Bazaar || type == PanelType.Bank)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares only against the first active entry found.
        /// </summary>
        public bool IsActivePanel(PanelType type)
        {
            if (!_activePanels.Any(x => x.Value.Active))
            {
                return false;
            }

            var active = _activePanels.FirstOrDefault(x => x.Value.Active);
            if (active.Key == type)
            {
                return true;
            }

            return false;
        }
        
        public bool PanelCurrentlyStored(PanelType type)
        {
            return _activePanels.Any(x => x.Key == type);
        }
        
        /// <summary>
        /// Fire1 switches panels only for gamepad play and never while paused.
        /// </summary>
        public void SwitchCalledFromFire()
        {
            if (!_gameState.GamepadActive.Value || _gameState.InPauseMenu.Value)
            {
                return;
            }
            SwitchPanels();
        }
        
        public void SetupExploreBinding()
        {
            BindActionToPanel(PanelType.Traversal, ControlOption.Explore, ExploreDock);
        }

        /// <summary>
        /// Runs as a traversal action, so only while no panel is stored; it does nothing for
        /// gamepad play or when not docked.
        /// </summary>
        private void ExploreDock()
        {
            if (_gameState.GamepadActive.Value || !_gameState.IsDocked.Value)
            {
                return;
            }

            if (!MainPanelOpen() && _storyletController != null && !_storyletController.Equals(null))
            {
                _storyletController.TriggeredPanelOpen();
            }
        }

        /// <summary>
        /// Deactivates all open panels. If no previous panels open, calls storylet controller
        /// </summary>
        public void SwitchPanels()
        {
            if (_gameState.InCharacterProgression.Value || _gameState.CannotChangeStorylet.Value || _gameState.InModal)
            {
                return;
            }

            // With nothing stored, switching opens the storylet panel when docked and does nothing
            // otherwise.
            if (_activePanels.Count <= 0)
            {
                if (_gameState.IsDocked.Value)
                {   
                    if (_storyletController != null && !_storyletController.Equals(null))
                    {
                        _storyletController.TriggeredPanelOpen();
                    }
                    return;
                }

                return;
            }

            // With one stored panel, the condition reduces to docked or a main-group panel being
            // stored. Example: a lone Shop while undocked is closed and the hold is toggled; a
            // lone Hold while undocked is left as is.
            if (_activePanels.Count > 0 && _activePanels.Count < 2)
            {
                if (_gameState.IsDocked.Value || (!_gameState.IsDocked.Value && MainPanelOpen()))
                {
                    // The panel is deactivated but stays stored.
                    var openPanel = _activePanels.FirstOrDefault();

                    openPanel.Value.Deactivate();
                    if (openPanel.Value.Active)
                    {
                        openPanel.Value.Active = false;
                    }

                    // Leaving a main-group panel opens the hold; leaving any other panel opens the
                    // storylet panel.
                    if (_activePanels.FirstOrDefault().Key == PanelType.Bank ||
                        _activePanels.FirstOrDefault().Key == PanelType.Traversal ||
                        _activePanels.FirstOrDefault().Key == PanelType.Bazaar ||
                        _activePanels.FirstOrDefault().Key == PanelType.Shop ||
                        _activePanels.FirstOrDefault().Key == PanelType.Shipyard)
                    {
                        if (_holdController != null && !_holdController.Equals(null))
                        {
                            _holdController.ToggleAndActivate();
                        }
                        return;
                    }
                    if (_storyletController != null && !_storyletController.Equals(null))
                    {
                        _storyletController.TriggeredPanelOpen();
                    }
                }

                return;
            }
            
            
            // StorePanel keeps at most one stored panel per group, so this branch normally sees
            // one focused and one unfocused panel and swaps them. Example: Shop active and Hold
            // inactive leaves Hold active and Shop inactive. Inactive panels are collected first
            // so that every deactivate callback runs before any activate callback.
            var tempDictionary = new Dictionary<PanelType, PanelActivation>();

            foreach (var keyValuePair in _activePanels)
            {
                if (keyValuePair.Value.Active)
                {
                    keyValuePair.Value.Deactivate();
                    if (keyValuePair.Value.Active)
                    {
                        keyValuePair.Value.Active = false;
                    }
                }
                else
                {
                    tempDictionary.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            
            foreach (var keyValuePair in tempDictionary)
            {
                // The flag is set before the callback runs, so code inside the callback already
                // sees this panel as active.
                keyValuePair.Value.Active = true;
                keyValuePair.Value.Activate();

                if (keyValuePair.Key == PanelType.Traversal && _storyletBackAction != null)
                {
                    _runtimeInputHandler.SetBackAction(_storyletBackAction);
                }
            }
        }

        /// <summary>
        /// Accesses key bindings if applicable for panel
        /// </summary>
        public void OptionPressed(ControlOption optionPressed)
        {
            // Key bindings are suppressed in every one of these overlay and menu states.
            if (_gameState.InDebugScreen ||
                _gameState.InPauseMenu.Value || _gameState.FocusedOnTutorial || _gameState.InCharacterProgression.Value || 
                _gameState.InVictoryScreen || _gameState.InChart || _gameState.FocusedOnTutorial || _gameState.InModal)
            {
                return;
            }

            // Traversal actions apply only when no panel is stored; an option with no traversal
            // binding does nothing.
            if (_activePanels.Count <= 0)
            {
                if (!_traversalActions.ContainsKey(optionPressed))
                {
                    return;
                }
                if (_traversalActions[optionPressed] != null)
                {
                    _traversalActions[optionPressed].ForEach(x =>
                    {
                        x.Invoke();
                    });
                }
                return;
            }
            
            // If panels are stored but none is active, the key press is dropped.
            if (_activePanels.Any(x => x.Value.Active))
            {
                var openPanel = _activePanels.FirstOrDefault(x => x.Value.Active);

                if (openPanel.Value.KeyActions.ContainsKey(optionPressed))
                {
                    openPanel.Value.KeyActions[optionPressed].ForEach(x =>
                    {
                        x.Invoke();
                    });
                }
            }
        }

        /// <summary>
        /// Only the chart state blocks axis input here, unlike the longer list in OptionPressed.
        /// </summary>
        private void AxisOptionPressed(ControlOption optionPressed, bool positive)
        {

            if (_gameState.InChart)
            {
                return;
            }
            if (_activePanels.Count <= 0)
            {
                // Navigation and scroll are expected with no panels and are not logged; other
                // options are.
                if (optionPressed != ControlOption.UINavigationHorizontal && optionPressed != ControlOption.UINavigationVertical && optionPressed != ControlOption.UIScroll)
                {
                    Debug.Log("No Active Panels, Action Not Called. Option: " + optionPressed);
                }
                
                return;
            }

            if (_activePanels.Any(x => x.Value.Active))
            {
                var openPanel = _activePanels.FirstOrDefault(x => x.Value.Active);
                if (openPanel.Value.AxisActions.ContainsKey(optionPressed))
                {
                    if (positive)
                    {
                        openPanel.Value.AxisActions[optionPressed].PositiveActions.ForEach(x =>
                        {
                            x.Invoke();
                        });
                    }
                    else
                    {
                        openPanel.Value.AxisActions[optionPressed].NegativeActions.ForEach(x =>
                        {
                            x.Invoke();
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Per-panel record. The service invokes the callbacks and keeps Active in step with them
        /// itself; the callbacks do not touch the flag.
        /// </summary>
        public class PanelActivation
        {
            public bool Active;
            
            public Action Activate;
            public Action Deactivate;

            public GameObject FirstSelectable;

            public Dictionary<ControlOption, List<Action>> KeyActions;
            public Dictionary<ControlOption, AxisAction> AxisActions;
            public PanelActivation(Action activate, Action deactivate)
            {
                Active = false;
                Activate = activate;
                Deactivate = deactivate;
                KeyActions = new Dictionary<ControlOption, List<Action>>();
                AxisActions = new Dictionary<ControlOption, AxisAction>();
            }
        }

        /// <summary>
        /// Actions for one axis binding, split by direction; both lists always exist, so callers
        /// can add to them without null checks.
        /// </summary>
        public class AxisAction
        {
            public List<Action> PositiveActions;
            public List<Action> NegativeActions;

            public AxisAction(Action positiveAction, Action negativeAction)
            {
                PositiveActions = new List<Action>();
                NegativeActions = new List<Action>();
                
                if (positiveAction != null)
                {
                    PositiveActions.Add(positiveAction);
                }

                if (negativeAction != null)
                {
                    NegativeActions.Add(negativeAction);
                }
            }
        }
    }
}
