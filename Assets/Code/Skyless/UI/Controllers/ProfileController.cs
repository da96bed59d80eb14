/*
 * Builds and manages the character status tab of the right-hand side panel. Show creates a scroll
 * panel, fills a profile presenter with the character's name, avatar and four headline qualities,
 * then adds one collapsible category per major quality group plus a single category for minor
 * ones. It links the category headers for gamepad navigation. Hide tears all of it down, so each
 * Show rebuilds from current character data. _currentlyOpen is the shared flag that Toggle,
 * RedrawProfileIfOpen, PresenterNullCheck and Hide all branch on. ActivatePanel and
 * DeactivatePanel are handed to the controller service as callbacks for when the panel gains or
 * loses focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Priderel.Presentation.Constants;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Presenters.Profile;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class ProfileController : RightHandPanelBaseController, IProfileController
    {
        /// <summary>
        /// Display name of the category that holds every MinorLateral possession. It is also its
        /// key in _toggledGroups.
        /// </summary>
        private static string GeneralCategory = "Peculiarities";
        
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IRightHandFullScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IProfilePresenter> _profilePresenterFactory;
        private readonly IPresenterFactory<IStatusQualityCategoryPresenter> _statusCategoryFactory;
        private readonly IPresenterFactory<IQualityPreviewPresenter> _qualityPreviewFactory;
        private readonly IPresenterFactory<IStatusWithWordsTitle> _statusWithWordsFactory;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterRepository _characterRepository;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IControllerService _controllerService;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IUIRedrawService _redrawService;

        /// <summary>
        /// True between Show and Hide; Hide returns at once while it is false.
        /// </summary>
        private bool _currentlyOpen;
        private IScrollPanelPresenter _scrollPanelPresenter;
        /// <summary>
        /// Expanded state per category name, created once in the constructor and never cleared, so
        /// a group opened by the player stays open across later Show calls and redraws.
        /// </summary>
        private Dictionary<string, bool> _toggledGroups;
        private IProfilePresenter _profilePres;
        /// <summary>
        /// Header button chosen as the gamepad entry point on the last Show that had any category;
        /// it keeps the earlier value when a Show produces none.
        /// </summary>
        private GameObject _firstSelectable;
        
        /// <summary>
        /// Replaced with a fresh list on every Show and filled with that Show's category presenters
        /// in display order.
        /// </summary>
        private List<IStatusQualityCategoryPresenter> _qualityCatPres = new List<IStatusQualityCategoryPresenter>();
        
        public ProfileController(IGameState gameState,
                                ICharacterService characterService,
                                IPresenterFactory<IRightHandFullScrollPanelPresenter> scrollPanelFactory,
                                IPresenterFactory<IProfilePresenter> profilePresenterFactory,
                                IPresenterFactory<IStatusQualityCategoryPresenter> statusCategoryFactory,
                                IPresenterFactory<IQualityPreviewPresenter> qualityPreviewFactory,
                                IPresenterFactory<IStatusWithWordsTitle> statusWithWordsFactory,
                                IWellKnownQualityProvider wellKnownQualityProvider,
                                ICharacterRepository characterRepository,
                                IRuntimeInputHandler runtineInputHandler,
                                IControllerService controllerService,
                                IGamepadNavService gamepadNavService,
                                IUIRedrawService redrawService)
        {
            // tabIndex becomes this tab's key in the header controller's dictionary, so it must
            // differ from every other tab's ID or registration there throws.
            titleBarString = "Status";
            tabIndex = 1;
            _gameState = gameState;
            _characterService = characterService;
            _scrollPanelFactory = scrollPanelFactory;
            _profilePresenterFactory = profilePresenterFactory;
            _statusCategoryFactory = statusCategoryFactory;
            _qualityPreviewFactory = qualityPreviewFactory;
            _statusWithWordsFactory = statusWithWordsFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterRepository = characterRepository;
            _redrawService = redrawService;
            _controllerService = controllerService;
            _toggledGroups = new Dictionary<string, bool>();
            _runtimeInputHandler = runtineInputHandler;
            _gamepadNavService = gamepadNavService;

            // Hands this instance to the redraw service, which can then call RedrawProfileIfOpen.
            _redrawService.AssignProfileController(this);
        }

        /// <summary>
        /// Used by header arrow navigation: focus is only set up when the toggle left the panel
        /// open, not when it closed it.
        /// </summary>
        public void ToggleAndActivate()
        {
            Toggle();
            if (_currentlyOpen)
            { ActivatePanel(); }
        }

        public void ActivatePanel()
        {
            // Registers this panel's activate and deactivate callbacks with the controller service
            // under PanelType.Profile.
            _controllerService.StorePanel(PanelType.Profile, ActivatePanel, DeactivatePanel);
            // Interactability is only switched on for gamepad play; it relies on DeactivatePanel
            // having switched it off under the same condition.
            if (_profilePres != null && _gameState.GamepadActive.Value)
            {
                _profilePres.CanvasGroup.interactable = true;
            }

            if (_firstSelectable != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelectable);
            }
            else
            {
                _runtimeInputHandler.HardDeselect();
            }
            
            if(_gameState.GamepadActive.Value)
            { Director.UpateTips("Profile"); }
            
            // The back input closes the whole tab.
            _runtimeInputHandler.SetBackAction(Hide);
        }

        public void DeactivatePanel()
        {
            if (_profilePres != null && _gameState.GamepadActive.Value)
            { 
                _profilePres.CanvasGroup.interactable = false; 
            }
            
            Director.UpateTips("Default");
        }
        
        public void RemoveAndDeactivatePanel()
        {
            _controllerService.DeactivateAndRemove(PanelType.Profile);
            Director.UpateTips("Default");
        }
        
        public void RemoveAndDeactivatePanelForSidePanelNav()
        {
            _controllerService.DeactivateAndRemoveForSidePanelNav(PanelType.Profile);
            Director.UpateTips("Default");
        }

        /// <summary>
        /// PresenterNullCheck runs first so a panel whose presenter is gone resets _currentlyOpen,
        /// and the toggle then opens a new one instead of trying to close it.
        /// </summary>
        private void Toggle()
        {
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

        /// <summary>
        /// Rebuilds in place by destroying and recreating the panel, so any changed qualities show;
        /// nothing happens when the tab is closed.
        /// </summary>
        public void RedrawProfileIfOpen()
        {
            PresenterNullCheck();
            
            if (_currentlyOpen)
            {
                Hide();
                Show();
            }
        }

        /// <summary>
        /// A reference that is not null yet Equals(null) counts as a presenter that no longer
        /// exists; Hide is then run to reset the open state and unregister the panel.
        /// </summary>
        private void PresenterNullCheck()
        {
            if (_scrollPanelPresenter != null && _scrollPanelPresenter.Equals(null) && _currentlyOpen)
            {
                Hide();
            }
        }
        
        public void Show()
        {
            // Telling the header which tab is current makes it call Hide on every other tab first.
            _rightHandPanelHeaderController.SetTab(this);
            _gameState.GamePaused.SetValueAndForceNotify(true);
            
            _currentlyOpen = true;
            // The scroll panel must exist before the profile presenter, which is created inside
            // its content.
            SetUpScrollPanel();

            _profilePres = null;
            _profilePres = _profilePresenterFactory.Create(_scrollPanelPresenter.GetContent(), String.Empty);
            _profilePres.Init(_characterService.CurrentCharacter.Name,
                              _characterRepository.ReturnAvatarImage(_characterService.CurrentCharacter.LineageFolderName),
                              _characterService.GetQuality(_wellKnownQualityProvider.Iron()),
                              _characterService.GetQuality(_wellKnownQualityProvider.Hearts()),
                              _characterService.GetQuality(_wellKnownQualityProvider.Mirrors()),
                              _characterService.GetQuality(_wellKnownQualityProvider.Veils()));

            Selectable firstSelectable = null;

            // Major possessions are grouped by their lowercased QualityGroup, so "Zee" and "zee"
            // form one category, and categories are sorted by that lowercased key.
            var groupedStatus = _characterService
                .GetPossessionsForCategories(Category.MajorLateral)
                .GroupBy(x => x.QualityGroup.ToLower())
                .OrderBy(y => y.Key);

            IStatusQualityCategoryPresenter last = null;
            IStatusWithWordsTitle lastDisplay = null;
            
            _qualityCatPres = new List<IStatusQualityCategoryPresenter>();
            
            foreach (var group in groupedStatus)
            {
                // The group matching the default tag is shown as "Misc"; any other group takes the
                // original casing of its first member as its name.
                var groupName = group.Key == PresentationConstants.DEFAULT_QUALITY_GROUP_TAG ? "Misc" : group.First().QualityGroup;
                // New category names start collapsed; known ones reuse the state saved by
                // ToggleGroup.
                if (!_toggledGroups.ContainsKey(groupName))
                {
                    _toggledGroups.Add(groupName, false);
                }

                var cat = _statusCategoryFactory.Create(_profilePres.CategoriesContainer, string.Empty);
                cat.Init(groupName, _toggledGroups[groupName]);

                // Navigation is a struct, so it is copied, changed and written back; headers use
                // explicit links so only the chained up/down moves apply.
                var catNav = cat.HeaderButton.navigation;
                catNav.mode = Navigation.Mode.Explicit;
                cat.HeaderButton.navigation = catNav;

                // The first header becomes the entry point; each later one is linked vertically to
                // the header before it, giving a top-to-bottom chain in display order.
                if (last == null)
                {
                    firstSelectable = cat.HeaderButton;
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(last.HeaderButton, cat.HeaderButton);
                }

                var first = true;
                lastDisplay = null;

                // Only qualities with Level above 0 are shown; each gets a compact preview and a
                // full entry in the expanded grid.
                foreach (var m_quality in group.Where(x => x.Level > 0))
                {
                    var preview = _qualityPreviewFactory.Create(cat.PreviewGrid, string.Empty);
                    preview.Init(m_quality, true);
                    var prevNav = preview.Button.navigation;
                    // Previews are taken out of navigation so the gamepad moves only between
                    // headers.
                    prevNav.mode = Navigation.Mode.None;
                    preview.Button.navigation = prevNav;

                    var disp = _statusWithWordsFactory.Create(cat.ExpandedGrid, string.Empty);
                    disp.Setup(m_quality);

                    // The header click handler is wired once, on the first shown quality; a
                    // category whose qualities are all at level 0 gets no click handler.
                    if (first)
                    {
                        cat.OnClickHeader.Subscribe(x => ToggleGroup(cat, disp.Button.gameObject));
                        first = false;
                        cat.StoreCatAndQualityButton(cat.HeaderButton, cat.HeaderButton);
                    }

                    lastDisplay = disp;
                }

                _qualityCatPres.Add(cat);

                last = cat;
            }
            
            // Minor possessions are gathered into one extra category placed after all major
            // groups.
            var peculiarities =  _characterService
                .GetPossessionsForCategories(Category.MinorLateral);

            // Any() counts level-0 possessions too, so this category can appear with an empty
            // grid.
            if (peculiarities.Any())
            {
                if (!_toggledGroups.ContainsKey(GeneralCategory))
                {
                    _toggledGroups.Add(GeneralCategory, false);
                }
                var percCat = _statusCategoryFactory.Create(_profilePres.CategoriesContainer, string.Empty);
                percCat.Init(GeneralCategory, _toggledGroups[GeneralCategory]);

                var catNav = percCat.HeaderButton.navigation;
                catNav.mode = Navigation.Mode.Explicit;
                percCat.HeaderButton.navigation = catNav;

                // Chained below the last major header, or made the entry point when there were no
                // major groups.
                if (last != null)
                {
                    _runtimeInputHandler.MapVerticalNavigation(last.HeaderButton, percCat.HeaderButton);
                }
                else
                {
                    firstSelectable = percCat.HeaderButton;
                }

                var first = true;
                lastDisplay = null;

                foreach (var m_quality in peculiarities.Where(x => x.Level > 0))
                {
                    var preview = _qualityPreviewFactory.Create(percCat.PreviewGrid, string.Empty);
                    preview.Init(m_quality, true);
                    var prevNav = preview.Button.navigation;
                    prevNav.mode = Navigation.Mode.None;
                    preview.Button.navigation = prevNav;

                    var disp = _statusWithWordsFactory.Create(percCat.ExpandedGrid, string.Empty);
                    disp.Setup(m_quality, true);

                    if (first)
                    {
                        percCat.OnClickHeader.Subscribe(x => ToggleGroup(percCat, disp.Button.gameObject));
                        first = false;
                        percCat.StoreCatAndQualityButton(percCat.HeaderButton, percCat.HeaderButton);
                    }

                    lastDisplay = disp;
                }

                _qualityCatPres.Add(percCat);
            }

            // Pressing down from the Veils or Hearts icon moves to the first category header.
            if (firstSelectable != null)
            {
                var veilNav = _profilePres.Veils.IconButton.navigation;
                veilNav.selectOnDown = firstSelectable;
                _profilePres.Veils.IconButton.navigation = veilNav;

                var heartNav = _profilePres.Hearts.IconButton.navigation;
                heartNav.selectOnDown = firstSelectable;
                _profilePres.Hearts.IconButton.navigation = heartNav;

                var nav = firstSelectable.navigation;
                firstSelectable.navigation = nav;

                _firstSelectable = firstSelectable.gameObject;
            }

            // Registers gamepad navigation info for the scroll panel's button container.
            _gamepadNavService.CreateGamepadNavInfo(_scrollPanelPresenter.GetButtonContainer(), false, false, true, true,
                false,
                true, false, false);
        }

        /// <summary>
        /// Links the four headline quality icons as a 2x2 grid: Iron and Mirrors on top, Hearts and
        /// Veils below, with explicit left, right, up and down moves between them.
        /// </summary>
        private void SetupHighwayNavigation()
        {
            var nav = _profilePres.Iron.IconButton.navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnRight = _profilePres.Mirrors.IconButton;
            nav.selectOnDown = _profilePres.Hearts.IconButton;
            _profilePres.Iron.IconButton.navigation = nav;

            nav = _profilePres.Mirrors.IconButton.navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnLeft = _profilePres.Iron.IconButton;
            nav.selectOnDown = _profilePres.Veils.IconButton;
            _profilePres.Mirrors.IconButton.navigation = nav;

            nav = _profilePres.Hearts.IconButton.navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnUp = _profilePres.Iron.IconButton;
            nav.selectOnRight = _profilePres.Veils.IconButton;
            _profilePres.Hearts.IconButton.navigation = nav;

            nav = _profilePres.Veils.IconButton.navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnLeft = _profilePres.Hearts.IconButton;
            nav.selectOnUp = _profilePres.Mirrors.IconButton;
            _profilePres.Veils.IconButton.navigation = nav;
        }

        /// <summary>
        /// Flips the category and records its new state under presenter.Name, so a rebuild restores
        /// it only if that name matches the group name passed to Init.
        /// </summary>
        private void ToggleGroup(IStatusQualityCategoryPresenter presenter, GameObject firstSelected)
        {
            presenter.Toggle();
            _toggledGroups[presenter.Name] = presenter.Expanded;
        }

        private void SetUpScrollPanel()
        {
            // Created under the Director's side panel; SetToggleFunctions gives the presenter Show
            // and Hide to call.
            var scrollPanel = _scrollPanelFactory.Create(Director.SidePanel, String.Empty);
            scrollPanel.Init();
            _scrollPanelPresenter = scrollPanel;
            _runtimeInputHandler.SetBackAction(Hide);
            _scrollPanelPresenter.SetToggleFunctions(Show, Hide);
            // Stored as the Director's side panel so Director.PanelsEmpty can report it while it
            // is open.
            Director.StorePanel(_scrollPanelPresenter, PanelOrder.SidePanel);
        }

        public void Hide()
        {
            if (!_currentlyOpen)
            { return; } //fix for toggle but not open states
            // Unregisters from the controller service before the presenter is destroyed.
            _controllerService.DeactivateAndRemove(PanelType.Profile);
            if (!_scrollPanelPresenter.Equals(null))
            {
                Director.ClearPassedPanel(PanelOrder.SidePanel);
            }
            _scrollPanelPresenter.Destroy();
            _currentlyOpen = false;
            // The game is unpaused only when no other Director panel remains open; otherwise it
            // stays paused.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }
    }
}
