/*
 * Builds and runs the officers side panel. Show pauses the game and reuses or creates a scroll
 * panel. It adds one category per officer slot quality and one presenter per owned officer, and
 * wires storylet clicks, equip toggling and gamepad navigation between equip buttons laid out in
 * rows of up to three. Toggle, Show and Hide share the _currentlyOpen flag and the scroll panel
 * presenter. ToggleAndActivate also binds gamepad actions and a key subscription. Hide tears the
 * panel down, clears the list and disposes that subscription, unpausing only when no Director
 * panels remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.Enums;
using Skyless.Assets.Code.Skyless.Game.Data.Achievements;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Presenters.Officers;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class OfficersController : RightHandPanelBaseController, IOfficersController
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IRightHandFullScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IOfficerCategoryPresenter> _officersCategoryFactory;
        private readonly IPresenterFactory<IOfficersPresenter> _officersPresenterFactory;
        private readonly IStoryletController _storyletController;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IQualityRepository _qualityRepository;
        private readonly IPresenterFactory<IOfficerPossessionPresenter> _officersPosFactory;
        private readonly IEquipmentService _equipmentService;
        private readonly IOfficerHudController _officerHudController;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IUIRedrawService _redrawService;
        private readonly IControllerService _controllerService;
        private readonly ITooltip _tooltip;
        private readonly IAchievementService _achievementService;
        private readonly IPlayerInput _playerInput;
        /// <summary>
        /// True between Show and Hide; Toggle uses it to choose Show or Hide, and Hide returns
        /// early when it is false.
        /// </summary>
        private bool _currentlyOpen;
        private IScrollPanelPresenter _scrollPanelPresenter;
        private IOfficersPresenter _officersPresenter;
        /// <summary>
        /// Flat list of every officer presenter built by the latest Show, in category order; Hide
        /// clears it.
        /// </summary>
        private List<IOfficerPossessionPresenter> _officers;
        /// <summary>
        /// Storylet id used by the gamepad Scout action; GamepadOpenStorylet ignores values of zero
        /// or below.
        /// </summary>
        private int _selectedOfficerStorylet;
        /// <summary>
        /// Equip button to focus when the panel activates; Hide does not reset it, so a later Show
        /// that finds no officers keeps the old value.
        /// </summary>
        private GameObject _firstSelectable;
        /// <summary>
        /// Quality last toggled while the gamepad was active, used by Show to restore focus to that
        /// officer's button after a rebuild; Hide sets it back to null.
        /// </summary>
        private Quality _equipOfficer;
        /// <summary>
        /// Subscription to UISelect key presses, made in ToggleAndActivate and disposed in Hide or
        /// before resubscribing.
        /// </summary>
        private IDisposable _disposable;

        public OfficersController(IGameState gameState, ICharacterService characterService,
            IPresenterFactory<IRightHandFullScrollPanelPresenter> scrollPanelFactory,
            IPresenterFactory<IOfficerCategoryPresenter> officersCategoryFactory,
            IPresenterFactory<IOfficersPresenter> officersPresenterFactory, IStoryletController storyletController,
            IWellKnownQualityProvider wellKnownQualityProvider, IQualityRepository qualityRepository, 
            IPresenterFactory<IOfficerPossessionPresenter> officersPosFactory, IEquipmentService equipmentService, 
            IOfficerHudController officerHudController, IRuntimeInputHandler runtimeInputHandler, 
            IControllerService controllerService, IGamepadNavService gamepadNavService, IUIRedrawService redrawService,
            ITooltip tooltip, IAchievementService achievementService, IPlayerInput playerInput)
        {
            
            // Tab position and title used by the inherited right-hand panel header.
            tabIndex = 3;
            titleBarString = "Officers";
            _gameState = gameState;
            _characterService = characterService;
            _scrollPanelFactory = scrollPanelFactory;
            _officersCategoryFactory = officersCategoryFactory;
            _officersPresenterFactory = officersPresenterFactory;
            _storyletController = storyletController;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _qualityRepository = qualityRepository;
            _officersPosFactory = officersPosFactory;
            _equipmentService = equipmentService;
            _officerHudController = officerHudController;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            _redrawService = redrawService;
            _controllerService = controllerService;
            _tooltip = tooltip;
            _achievementService = achievementService;
            _playerInput = playerInput;
            
            // Hands this controller to the redraw service as soon as it is constructed.
            _redrawService.AssignOfficersController(this);
        }

        public void ToggleAndActivate()
        {
            // Toggle may open or close the panel, so the bindings below are only made when it
            // ended up open.
            Toggle();
            if (_currentlyOpen)
            {
                ActivatePanel();
                _controllerService.BindActionToPanel(PanelType.Officers, ControlOption.Scout, GamepadOpenStorylet);
                _controllerService.BindActionToPanel(PanelType.Officers, ControlOption.UISubmit,
                    _tooltip.ToggleTooltip);
                // Disposes any earlier subscription first, so repeated opens leave only one
                // UISelect handler.
                if (_disposable != null)
                {
                    _disposable.Dispose();
                    _disposable = null;
                }

                // Each UISelect press only runs the docked-state warning check; equipping itself
                // goes through the equip buttons' onClick listeners.
                _disposable = _playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UISelect)
                    .Subscribe(y =>
                    {
                        ControllerEquipCheck();
                    });
            }
        }

        public void ActivatePanel()
        {
            // Registers its own activate and deactivate callbacks so the controller service can
            // switch this panel on and off later.
            _controllerService.StorePanel(PanelType.Officers, ActivatePanel, DeactivatePanel);
            if (_officersPresenter != null && _gameState.GamepadActive.Value)
            {
                _officersPresenter.CanvasGroup.interactable = true;
            }
            // With no officer button to focus, selection is cleared instead of left on another
            // panel's control.
            if (_firstSelectable != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelectable);
            }
            else
            {
                _runtimeInputHandler.HardDeselect();
            }

            if (_gameState.GamepadActive.Value)
            {
                Director.UpateTips("Officers");
            }

            _runtimeInputHandler.SetBackAction(()=>Hide());
        }

        public void DeactivatePanel()
        {
            // Interactivity is only changed under gamepad input, mirroring ActivatePanel.
            if (_officersPresenter != null && _gameState.GamepadActive.Value)
            {
                _officersPresenter.CanvasGroup.interactable = false;
            }

            Director.UpateTips("Default");
        }

        public void RemoveAndDeactivatePanel()
        {
            _controllerService.DeactivateAndRemove(PanelType.Officers);
            Director.UpateTips("Default");
        }
        
        public void RemoveAndDeactivatePanelForSidePanelNav()
        {
            _controllerService.DeactivateAndRemoveForSidePanelNav(PanelType.Officers);
            Director.UpateTips("Default");
        }

        private void Toggle()
        {
            // If the scroll panel was destroyed while the flag still says open, this hides first,
            // so Toggle then calls Show and rebuilds instead of hiding a dead panel.
            PresenterNullCheck();
            if (_currentlyOpen)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void SetSelectedOfficerStoryletId(int id) => _selectedOfficerStorylet = id;

        /// <summary>
        /// Rebuilds only when open: the old officers presenter is destroyed and Show runs again,
        /// reusing the live scroll panel through SetUpScrollPanel's early return.
        /// </summary>
        public void RedrawOfficersIfOpen()
        {
            PresenterNullCheck();
            if (_currentlyOpen)
            {
                if (_officersPresenter != null)
                {
                    _officersPresenter.Destroy();
                }

                Show();
            }
        }

        private void PresenterNullCheck()
        {
            // The Equals(null) test catches a presenter whose reference is still set but reports
            // itself as null, as a destroyed Unity object would.
            if (_scrollPanelPresenter != null && _scrollPanelPresenter.Equals(null) && _currentlyOpen)
            {
                Hide();
            }
        }

        private void GamepadOpenStorylet()
        {
            if (_selectedOfficerStorylet > 0)
            {
                // Clears the current selection before the storylet opens.
                _runtimeInputHandler.SetFirstSelected(null);
                CloseAndOpenStorylet(_selectedOfficerStorylet);
            }
        }

        public void Show()
        {
            _rightHandPanelHeaderController.SetTab(this);
            // Forced notification makes subscribers react even if the game was already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyOpen = true;
            SetUpScrollPanel();
            _officersPresenter = _officersPresenterFactory.Create(_scrollPanelPresenter.GetContent());
            _officersPresenter.Init(_scrollPanelPresenter.ScrollRect);

            _officers = new List<IOfficerPossessionPresenter>();
            // Rows of equip buttons used only to build vertical gamepad navigation.
            var rows = new List<List<IOfficerPossessionPresenter>>();
            foreach (var qual in _wellKnownQualityProvider.Officers())
            {
                var cat = _officersCategoryFactory.Create(_officersPresenter.Container);
                // Only officers actually held, with Level above zero, are shown; the count passed
                // to the category matches what is listed.
                var possessions = _characterService.GetPossessionsForSlot(qual).Where(x => x.Level > 0).ToList();
                cat.Init(qual.Name, possessions.Count);
                IOfficerPossessionPresenter previousOfficerPresenter = null;
                // Each category starts a fresh row, so rows never span categories, and a category
                // with no officers leaves an empty row.
                rows.Add(new List<IOfficerPossessionPresenter>());
                foreach (var possession in possessions)
                {
                    var officerQual = possession;
                    var pre = _officersPosFactory.Create(cat.ContainerGrid);
                    pre.Init(possession, this, officerQual.UsableStoryId);
                    // Officers marked NeverUsable get no click handler, so clicking them opens no
                    // storylet.
                    if (possession.ItemUseStatus != ItemUseStatus.NeverUsable)
                    {
                        pre.WhenClicked.Subscribe(x => { CloseAndOpenStorylet(officerQual.UsableStoryId); });
                    }

                    var q = _qualityRepository.Get(possession.QualityId);
                    // q and pre are captured per iteration, so each listener equips its own
                    // officer's quality.
                    pre.EquipButton.onClick.AddListener(() => EquipOfficer(q, pre.EquipButton));
                    if (previousOfficerPresenter != null)
                    {
                        // Left and right navigation links neighbours only inside one category,
                        // because previousOfficerPresenter restarts as null for each category.
                        _runtimeInputHandler.MapHorizontalNavigation(previousOfficerPresenter.EquipButton, pre.EquipButton);
                    }
                    
                    _officers.Add(pre);
                    previousOfficerPresenter = pre;

                    // Caps rows at three; seven officers in one category fill rows of 3, 3 and 1.
                    if (rows[rows.Count - 1].Count == 3)
                    {
                        rows.Add(new List<IOfficerPossessionPresenter>());
                    }
                    
                    rows[rows.Count-1].Add(pre);
                }
            }

            // Points each button's down to the first button of the next non-empty row and its up
            // to the first button of the previous non-empty row. For rows [A,B,C], [], [D], the
            // empty row is skipped: A, B and C go down to D, and D goes up to A. The first row
            // gets no up link and the last row no down link.
            for (var i = 0; i < rows.Count;i++)
            {
                if (i < rows.Count - 1)
                {
                    foreach (var officerPresenter in rows[i])
                    {
                        if (rows[i+1].Count>0)
                        {
                            var nav = officerPresenter.EquipButton.navigation;
                            nav.selectOnDown = rows[i + 1][0].EquipButton;
                            officerPresenter.EquipButton.navigation = nav;
                        }
                        else
                        {
                            for (var j = i + 1; j < rows.Count; j++)
                            {
                                if (rows[j].Count > 0)
                                {
                                    var nav = officerPresenter.EquipButton.navigation;
                                    nav.selectOnDown = rows[j][0].EquipButton;
                                    officerPresenter.EquipButton.navigation = nav;
                                    // Setting j past the end stops the search at the first
                                    // non-empty row found.
                                    j = rows.Count;
                                }
                            }
                        }
                    }
                }
            if (i >= 1)
                {
                    foreach (var officerPresenter in rows[i])
                    {
                        if (rows[i-1].Count > 0)
                        {
                            var nav = officerPresenter.EquipButton.navigation;
                            nav.selectOnUp = rows[i - 1][0].EquipButton;
                            officerPresenter.EquipButton.navigation = nav;
                        }
                        else
                        {
                            for (var j = i - 1; j > -1 ; j--)
                            {
                                if (rows[j].Count > 0)
                                {
                                    var nav = officerPresenter.EquipButton.navigation;
                                    nav.selectOnUp = rows[j][0].EquipButton;
                                    officerPresenter.EquipButton.navigation = nav;
                                    // Setting j to -1 stops the backward search at the nearest
                                    // non-empty row.
                                    j = -1;
                                }
                            }
                        }
                    }
                }
            }

            if (_officers.Count() > 0)
            {
                // If the remembered officer is no longer listed, _firstSelectable keeps its
                // previous value rather than falling back to the first officer.
                if (_equipOfficer != null)
                {
                    var officerSelected = _officers.FirstOrDefault(x => x.OfficerId == _equipOfficer.Id);
                    if (officerSelected != null)
                    {
                        _firstSelectable = officerSelected.EquipButton.gameObject;
                    }
                }
                else
                {
                    _firstSelectable = _officers[0].EquipButton.gameObject;
                }
            }

            _gamepadNavService.CreateGamepadNavInfo(_scrollPanelPresenter.GetButtonContainer(), true);
            _gamepadNavService.SetMoreInfoText("Talk");
            _gamepadNavService.SetSelectText("Equip");
            // Stored after the focus choice so the controller service holds the same button
            // ActivatePanel will select.
            _controllerService.StoreFirstSelectable(PanelType.Officers, _firstSelectable);
   
            
            EnsureOfficersSetCorrectly();
        }
        
        private void EnsureOfficersSetCorrectly()
        {
            if (_officers.Count() > 0)
            {
                // Each presenter runs its own AssignCheck after the whole list has been built.
                _officers.ForEach(x => x.AssignCheck());
            }
        }
        
        private void ControllerEquipCheck()
        {
            // Only warns: under gamepad, while not docked, with officers listed, with the side
            // panel active and outside a modal.
            if (_gameState.GamepadActive.Value && !_gameState.IsDocked.Value && _officers.Count() > 0 && 
                _controllerService.SidePanelActive() && !_gameState.InModal)
            {
                Alerter.Basic("Warning!", "Officers and mascots can only be equipped when docked.");
            }
        }
        
        private void EquipOfficer(Quality qual, Button officerButton)
        {
            // Undocked clicks are ignored silently; the gamepad path warns separately through
            // ControllerEquipCheck.
            if (!_gameState.IsDocked.Value)
            {
                return;
            }
            
            if (_gameState.GamepadActive.Value)
            {
                // Remembered only under gamepad, so a rebuild from the redraw can refocus this
                // officer's button.
                _equipOfficer = qual;
            }
            
            // Toggles the officer: equips it if it is not already equipped, otherwise unequips it.
            var equipped = _characterService.CurrentCharacter.EquippedThings.Contains(qual);

            if (!equipped)
            {
                _characterService.CurrentCharacter.EquipThing(qual);
            }
            else
            {
                _characterService.CurrentCharacter.UnequipThing(qual);
            }
            
            _redrawService.UiRedraw();

            
            
            // Checked after every toggle, including unequips; five or more equipped Companion
            // things, such as five officers, sets the achievement.
            if (_characterService.CurrentCharacter.EquippedThings.Count(x => x.Category == Category.Companion) >= 5)
            {
                _achievementService.SetAchievement(StateTriggered.Officer);
            }

            _controllerService.ActivateOnClick(false);
        }

        private void CloseAndOpenStorylet(int storyletId)
        {
            _storyletController.OpenOfficerStorylet(storyletId);
        }

        private void SetUpScrollPanel()
        {
            // Reuses a scroll panel that still exists, so a redraw only replaces its contents.
            if (_scrollPanelPresenter != null && !_scrollPanelPresenter.Equals(null))
            {
                return;
            }

            var scrollPanel = _scrollPanelFactory.Create(Director.SidePanel);
            scrollPanel.Init();
            _scrollPanelPresenter = scrollPanel;

            _runtimeInputHandler.SetBackAction(()=>Hide());
            
            // Lets the scroll panel itself open and close this controller through Show and Hide.
            _scrollPanelPresenter.SetToggleFunctions(Show, Hide);
            Director.StorePanel(_scrollPanelPresenter, PanelOrder.SidePanel);
        }

        public void Hide() {
            // Returns when already closed, so repeated Hide calls and the back action do nothing
            // extra.
            if (!_currentlyOpen)
            {
                return;
            }

            _equipOfficer = null;
            _controllerService.DeactivateAndRemove(PanelType.Officers);
            // The Director panel slot is only cleared while the presenter is still alive; Destroy
            // is called either way.
            if (!_scrollPanelPresenter.Equals(null))
            {
                Director.ClearPassedPanel(PanelOrder.SidePanel);
            }
            _scrollPanelPresenter.Destroy();
            _officers.Clear();
            _currentlyOpen = false;
            // Unpauses only when no other Director panel is left open.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }

            if (_disposable != null)
            {
                _disposable.Dispose();
                _disposable = null;
            }
        }
    }
}
