/*
 * Runs the inventory side panel. Showing it pauses the game, builds a fresh possessions presenter,
 * groups the character's Curiosity possessions into category presenters and chains their header
 * buttons for gamepad navigation. Hiding removes the panel from the controller service and the
 * director, and unpauses only when no panels remain. The expanded or collapsed state of each group
 * is kept in a dictionary, so it survives rebuilds and reopenings. InjectHold must run before the
 * switch button or the Scout action fires, because SwitchToHold calls the hold controller
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Priderel.Presentation.Constants;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.Possessions;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class PossessionsController : RightHandPanelBaseController, IPossessionsController
    {
        private readonly IGameState                                                                    _gameState;
        private readonly ICharacterService                                                             _characterService;
        private readonly IPresenterFactory<IQualityPreviewPresenter>                                   _qualityPreviewFactory;
        private readonly IPresenterFactory<IPossessionsPresenter>                                      _possessionsPresenterFactory;
        private readonly IWellKnownQualityProvider                                                     _wellKnownQualityProvider;
        private readonly IPresenterFactory<IStatusWithWordsTitle>                                  _thingPosFactory;
        private readonly IPresenterFactory<IQualityCategoryPresenter>                                  _qualityCatFactory;
        private readonly IUIRedrawService                                                              _redrawService;
        private readonly IRuntimeInputHandler                                                          _runtimeInputHandler;
        private readonly IGamepadNavService                                                            _gamepadNavService;
        private readonly IControllerService                                                            _controllerService;
        /// <summary>
        /// Set through InjectHold rather than the constructor, so it stays null until that call.
        /// </summary>
        private          IHoldController                                                               _holdController;
        /// <summary>
        /// Guards Hide and RedrawPossessionsIfOpen, and decides which branch Toggle takes.
        /// </summary>
        private          bool                                                                          _currentlyOpen;
        /// <summary>
        /// Replaced on every DisplayPossessions call.
        /// </summary>
        private          IPossessionsPresenter                                                         _posPres;
        private          List<IQualityCategoryPresenter>                                               _qualityCatPres = new ();
        /// <summary>
        /// Keyed by display group name ("Misc" for the default group). It is never cleared, so the
        /// state lasts across openings.
        /// </summary>
        private          Dictionary<string, bool>                                                      _toggledGroups;
        /// <summary>
        /// Header of the first category built. It stays null when there are no groups, and
        /// ActivatePanel then hard-deselects instead.
        /// </summary>
        private          Selectable                                                                    _firstSelectable;
        /// <summary>
        /// Header of the last category built, used to link each new header vertically to the one
        /// before it.
        /// </summary>
        private          Button                                                                        _prevHeaderButton;

        public PossessionsController(IGameState gameState,
                                     ICharacterService characterService,
                                     IPresenterFactory<IQualityPreviewPresenter> qualityPreviewFactory,
                                     IPresenterFactory<IPossessionsPresenter> possessionsPresenterFactory,
                                     IWellKnownQualityProvider wellKnownQualityProvider,
                                     IPresenterFactory<IStatusWithWordsTitle> thingPosFactory,
                                     IPresenterFactory<IQualityCategoryPresenter> qualityCatFactory,
                                     IControllerService controllerService,
                                     IUIRedrawService redrawService,
                                     IRuntimeInputHandler runtimeInputHandler,
                                     IGamepadNavService gamepadNavService)
        {
            titleBarString                  = "Inventory";
            tabIndex                        = -1;
            _gameState                      = gameState;
            _characterService               = characterService;
            _qualityPreviewFactory          = qualityPreviewFactory;
            _possessionsPresenterFactory    = possessionsPresenterFactory;
            _wellKnownQualityProvider       = wellKnownQualityProvider;
            _thingPosFactory                = thingPosFactory;
            _qualityCatFactory              = qualityCatFactory;
            _controllerService              = controllerService;
            _redrawService                  = redrawService;
            // Hands this controller to the redraw service.
            _redrawService.AssignPossessions(this);
            _toggledGroups                  = new Dictionary<string, bool>();
            _runtimeInputHandler            = runtimeInputHandler;
            _gamepadNavService              = gamepadNavService;
        }

        /// <summary>
        /// Flips between Show and Hide. Activation and the Scout binding to SwitchToHold happen
        /// only when the panel ended up open.
        /// </summary>
        public void ToggleAndActivate()
        {
            Toggle();

            if (_currentlyOpen)
            {
                ActivatePanel();
                _controllerService.BindActionToPanel(PanelType.Possessions, ControlOption.Scout, SwitchToHold);
            }
        }

        public void ActivatePanel()
        {
            // Registers its own activate and deactivate callbacks so the controller service can
            // switch focus back to this panel later.
            _controllerService.StorePanel(PanelType.Possessions, ActivatePanel, DeactivatePanel);

            // Canvas interactability is only changed while a gamepad is active.
            if (_posPres != null && _gameState.GamepadActive.Value)
            {
                _posPres.CanvasGroup.interactable = true;
            }

            // Focus goes to the first category header, or nothing is selected when the list was
            // empty.
            if (_firstSelectable != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelectable.gameObject);
            }
            else
            {
                _runtimeInputHandler.HardDeselect();
            }

            _runtimeInputHandler.SetBackAction(Hide);

            if (_gameState.GamepadActive.Value)
            {
                Director.UpateTips("Possessions");
            }
        }

        public void DeactivatePanel()
        {
            // Mirrors ActivatePanel: interactability is switched off only in gamepad mode.
            if (_posPres != null && !((object)_posPres).Equals((object)null) && _gameState.GamepadActive.Value)
            {
                _posPres.CanvasGroup.interactable = false;
            }

            Director.UpateTips("Default");
        }

        /// <summary>
        /// Removes the panel and restores the default tips. The variant below does the same through
        /// the side-panel-navigation removal call.
        /// </summary>
        public void RemoveAndDeactivatePanel()
        {
            _controllerService.DeactivateAndRemove(PanelType.Possessions);
            Director.UpateTips("Default");
        }

        public void RemoveAndDeactivatePanelForSidePanelNav()
        {
            _controllerService.DeactivateAndRemoveForSidePanelNav(PanelType.Possessions);
            Director.UpateTips("Default");
        }

        private void Toggle()
        {
            if (_currentlyOpen)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void Show()
        {
            // Force-notify makes subscribers fire even if the game was already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyOpen = true;

            // Must run before SetToggleFunctions, since it is what creates _posPres.
            DisplayPossessions();

            _runtimeInputHandler.SetBackAction(Hide);
            Director.HeaderExitButton.SetOnClick(() => Hide());
            _posPres.SetToggleFunctions(Show, Hide);
        }

        /// <summary>
        /// Removes the panel, then Hide. Hide's own DeactivateAndRemove call repeats the removal,
        /// and Hide may unpause when no panels remain. The hold panel is toggled last.
        /// </summary>
        private void SwitchToHold()
        {
            _controllerService.DeactivateAndRemove(PanelType.Possessions);
            Hide();
            _holdController.ToggleAndActivate();
        }

        private void DisplayPossessions()
        {
            // A new presenter is created on each display, including redraws.
            _posPres = _possessionsPresenterFactory.Create(Director.SidePanel, string.Empty);
            _posPres.Init();
            Director.StorePanel(_posPres, PanelOrder.SidePanel);

            _posPres.SwitchButton.SetOnClick(SwitchToHold);

            // Group keys are lower-cased, so groups that differ only in letter case merge into
            // one.
            var possessions = _characterService.GetPossessionsForCategories(Category.Curiosity).GroupBy(x => x.QualityGroup.ToLower()).ToList();

            // These names go in the first section. Their listed order is not used, because each
            // section is sorted by key below.
            var groupsAtTop = new List<string>
            {
                "Academe",
                "Bohemia",
                "Establishment",
                "Villainy",
                "Passenger",
                "Lodgings",
                "Your Soul"
            };

            // Both sides are compared in lower case. Each section is sorted alphabetically.
            // Example: keys "villainy", "cargo", "academe" give top = academe, villainy and bottom
            // = cargo.
            var atTop       = possessions.Where(x => groupsAtTop.Any(s => x.Key == s.ToLower())).OrderBy(y => y.Key);
            var atBottom    = possessions.Where(x => groupsAtTop.All(s => x.Key != s.ToLower())).OrderBy(y => y.Key);

            // Reset so the navigation chain and the first selectable start fresh for this build.
            _prevHeaderButton = null;
            _firstSelectable = null;
            _qualityCatPres = new List<IQualityCategoryPresenter>();

            // With no groups at all, the footer selection is cleared.
            if (atTop.ToList().Count == 0 && atBottom.ToList().Count == 0)
            {
                _runtimeInputHandler.ClearFooterSelection();
            }

            if (atTop.Any())
            {
                GroupIteration(atTop);
            }

            if (atBottom.Any())
            {
                GroupIteration(atBottom);
            }

            // Focus moves only when this panel is active, so a redraw does not take focus from
            // another panel.
            if (_firstSelectable != null && _controllerService.IsActivePanel(PanelType.Possessions))
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelectable.gameObject);
            }
        }

        /// <summary>
        /// Called once per section. _prevHeaderButton carries over between calls, so the last top
        /// header links down to the first bottom header.
        /// </summary>
        private void GroupIteration(IEnumerable<IGrouping<string, PossessionPresentation>> groups)
        {
            foreach (var list in groups)
            {
                // The default group tag is shown as "Misc". Otherwise the original-case
                // QualityGroup of the first item is used; a grouping always has at least one item.
                var group = list.Key == PresentationConstants.DEFAULT_QUALITY_GROUP_TAG ? "Misc" : list.FirstOrDefault().QualityGroup;
                // A group seen for the first time starts as false. ToggleGroup later overwrites it
                // with the presenter's Expanded value.
                if (_toggledGroups.ContainsKey(group) == false)
                {
                    _toggledGroups.Add(group, false);
                }

                var cat = _qualityCatFactory.Create(_posPres.CategoryContainer, string.Empty);
                cat.Init(group, _toggledGroups[group]);
                // Navigation is a struct, so it is copied, changed and assigned back; changing the
                // copy alone would have no effect.
                var nav = cat.HeaderButton.navigation;
                nav.mode = Navigation.Mode.Explicit;
                cat.HeaderButton.navigation = nav;

                // The first header built becomes the entry point for gamepad focus. Each later
                // header is mapped below the previous one.
                if (_prevHeaderButton == null)
                {
                    _firstSelectable = cat.HeaderButton;
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(_prevHeaderButton, cat.HeaderButton);
                }

                var first = true;

                // Only possessions with Level above zero get a preview and an expanded entry. A
                // group whose items are all at zero still gets a header, but no click
                // subscription.
                foreach (var poss in list.Where(x => x.Level > 0))
                {
                    var preview = _qualityPreviewFactory.Create(cat.PreviewGrid, string.Empty);
                    preview.Init(poss, true);

                    var disp = _thingPosFactory.Create(cat.ExpandedGrid, string.Empty);
                    disp.Setup(poss, false);
                    // The header click is subscribed once per category, on its first listed item,
                    // to avoid duplicate toggles.
                    if (first)
                    {
                        cat.OnClickHeader.Subscribe(x => { ToggleGroup(cat, disp.Button.gameObject); });
                        first = false;
                    }
                }

                // Remembered so the next category's header can be linked beneath this one.
                _prevHeaderButton = cat.HeaderButton;

                _qualityCatPres.Add(cat);
            }
        }

        /// <summary>
        /// Called through the redraw service. It rebuilds only while open, so closed panels are not
        /// recreated.
        /// </summary>
        public void RedrawPossessionsIfOpen()
        {
            if (_currentlyOpen)
            {
                DisplayPossessions();
            }
        }

        private void ToggleGroup(IQualityCategoryPresenter presenter, GameObject firstSelected)
        {
            presenter.Toggle();

            // Stored under presenter.Name. For the state to carry over, this has to match the
            // group name passed to Init.
            _toggledGroups[presenter.Name] = presenter.Expanded;
        }

        public void Hide()
        {
            // Calling this while closed does nothing, so repeated calls are harmless.
            if (_currentlyOpen == false)
            {
                return;
            }

            _controllerService.DeactivateAndRemove(PanelType.Possessions);
            Director.ClearPassedPanel(PanelOrder.SidePanel);
            _currentlyOpen = false;
            // The game is unpaused only when the director holds no other panels.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }

        /// <summary>
        /// Must be called before SwitchToHold can run.
        /// </summary>
        public void InjectHold(HoldController holdController)
        {
            _holdController = holdController;
        }
    }
}
