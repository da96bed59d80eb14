/*
 * Runs the character progression panel: it opens a fullscreen panel, pauses the game, and shows
 * base stats, one slot per level, and the facet branches the character can still pick. Picking an
 * available facet opens a modal of twist branches. Choosing a twist spends one level, applies that
 * branch's quality effects through the storylet service, and rebuilds both rows of the panel.
 * Gamepad navigation between available facets, level slots and the close button is wired
 * explicitly by hand. Show must run before the other members, since it creates the panel
 * presenters they use. Hide restores the back action and pause state that Toggle and Show
 * captured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Game.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Component = UnityEngine.Component;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Toggle is the public entry point. The controller instance is reused between openings, so
    /// Show resets its per-opening state each time.
    /// </summary>
    public class CharacterProgressionController : Controller, ICharacterProgressionController
    {
        /// <summary>
        /// Root event id used for two things: fetching the available facet branches from the event
        /// repository, and applying a chosen facet's effects through the storylet service.
        /// </summary>
        private const int STORYLET_ID = 271312;

        //Character Progression Presenters
        private ICharacterProgressionPresenter _characterProgressPresenter;
        /// <summary>
        /// Level-slot presenters in the chosen-facets row, in creation order: owned facets, then
        /// unlocked empty slots, then locked slots. MapFacetLevels chains left and right navigation
        /// in this order.
        /// </summary>
        private List<ICharacterFacetsPresenter> _facetPresenters = null;
        /// <summary>
        /// Rebuilt in Show and in RecreateAvailableFacets, then handed to the progression presenter
        /// together with MapAvailableFacets.
        /// </summary>
        private List<IAvailableFacetPresenter> _availableFacets = null;

        /// <summary>
        /// True between Show and Hide. Toggle uses it to choose between opening and closing, and
        /// ToggleBackButton does nothing while it is false.
        /// </summary>
        private bool _currentlyDisplayed;
        private IFullscreenPanelPresenter _scrollPanelPresenter;
        /// <summary>
        /// Quality effects with this tag are dropped before effects are shown on twist choices.
        /// </summary>
        private const string FACET_TAG = "Facets";
        private GameObject _firstFacet;
        /// <summary>
        /// Button of the first available facet built. CloseFacetChoice returns selection here, or
        /// to the first level slot when this is null.
        /// </summary>
        private Selectable _firstAvailableFacet;
        private IMenuButtonPresenter _backButton;
        /// <summary>
        /// Modal that is currently open, or null when none is. CloseFacetChoice returns early on
        /// null.
        /// </summary>
        private IFacetChoicePresenter _openFacet;
        private IFooterController _footerController;
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        /// <summary>
        /// Subscription that toggles the tooltip on UISubmit. Show disposes it before subscribing
        /// again and Hide disposes it, so at most one is live.
        /// </summary>
        private IDisposable _disposable;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IPresenterFactory<IFullscreenPanelPresenter> _fullscreenFactory;
        private readonly IPresenterFactory<ICharacterProgressionPresenter> _charProgPresenterFactory;
        private readonly IPresenterFactory<ICharacterFacetsPresenter> _facetPresenterFactory;
        private readonly IPresenterFactory<IAvailableFacetPresenter> _availableFacetPresenterFactory;
        private readonly IPresenterFactory<IFacetTwistPresenter> _twistFacetPresenterFactory;
        private readonly IPresenterFactory<IFacetChoicePresenter> _facetChoicePresenterFactory;
        private readonly IPresenterFactory<IHighwayEffectPresenter> _highwayQualityPresenterFactory;
        private readonly IPresenterFactory<IFacetQualityEffectPresenter> _facetQualityPresenterFactory;

        private readonly IWellKnownSpriteProvider _spriteProvider;
        private readonly IStoryletService _storyletService;
        private readonly IStoryFormatter _formatter;
        private readonly IEventRepository _eventRepository;
        private readonly IConfiguration _config;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly ITooltip _tooltip;
        private readonly IPlayerInput _playerInput;
        /// <summary>
        /// GamePaused as it was before Show forces a pause. Hide leaves the game paused when this
        /// is true.
        /// </summary>
        private bool _wasPaused;
        /// <summary>
        /// Blocks a second twist choice from being processed while the first modal is still fading.
        /// Cleared in DestroyFacetPresenter.
        /// </summary>
        private bool _facetChosen;
        /// <summary>
        /// Back action that was active before the panel opened. Hide reinstates it and then clears
        /// it.
        /// </summary>
        private Action _previousBackAction;
        /// <summary>
        /// Target that level slots move to on Up. MapAvailableFacets sets it to the first available
        /// facet, or to the first button of the lower row when there are several.
        /// </summary>
        private Selectable _facetOnUpSelectable;

        public CharacterProgressionController(IGameState gameState, ICharacterService charService,
            IWellKnownQualityProvider wellKnownQualityProvider, IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            IPresenterFactory<IFullscreenPanelPresenter> fullscreenFactory,
            IPresenterFactory<ICharacterProgressionPresenter> charProgPanelFactory,
            IPresenterFactory<ICharacterFacetsPresenter> facetFactory,
            IPresenterFactory<IAvailableFacetPresenter> availableFacetPresenterFactory,
            IPresenterFactory<IFacetTwistPresenter> twistFacetPresenterFactory,
            IPresenterFactory<IFacetChoicePresenter> facetChoicePresenterFactory, IEventRepository eventRepository,
            IWellKnownSpriteProvider spriteProvider,
            IPresenterFactory<IHighwayEffectPresenter> highwayQualityPresenterFactory,
            IPresenterFactory<IFacetQualityEffectPresenter> facetQualityPresenterFactory, IConfiguration config,
            IStoryFormatter formatter, IStoryletService storyletService, IRuntimeInputHandler runtimeInputHandler,
            IGamepadNavService gamepadNavService, ITooltip tooltip, IPlayerInput playerInput)
        {
            _gameState = gameState;
            _characterService = charService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _buttonFactory = buttonFactory;
            _fullscreenFactory = fullscreenFactory;
            _charProgPresenterFactory = charProgPanelFactory;
            _facetPresenterFactory = facetFactory;
            _availableFacetPresenterFactory = availableFacetPresenterFactory;
            _facetChoicePresenterFactory = facetChoicePresenterFactory;
            _twistFacetPresenterFactory = twistFacetPresenterFactory;
            _highwayQualityPresenterFactory = highwayQualityPresenterFactory;
            _facetQualityPresenterFactory = facetQualityPresenterFactory;
            _storyletService = storyletService;
            _spriteProvider = spriteProvider;
            _formatter = formatter;
            _eventRepository = eventRepository;
            _config = config;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            _tooltip = tooltip;
            _playerInput = playerInput;
            // ToggleBackButton is passed for both triggers. It reads GamepadActive itself, so the
            // same method gives the right visibility on either change.
            _gameState.GamepadActive.BindTriggers(ToggleBackButton, ToggleBackButton);
        }

        /// <summary>
        /// Stores the footer for HideController to use later. Every footer call is
        /// null-conditional, so a null footer is allowed.
        /// </summary>
        public void Toggle(IFooterController footer)
        {
            _footerController = footer;
            if (_currentlyDisplayed)
            {
                Hide();
                footer?.ShowFooterObject();
            }
            else
            {
                // Must be read before Show, because Show forces GamePaused to true.
                _wasPaused = _gameState.GamePaused.Value;
                footer?.SoftHideFooter();
                Show();
            }
        }

        /// <summary>
        /// A value stored here before Show is replaced, because Show reads the current back action
        /// from the input handler.
        /// </summary>
        public void StorePreviousBackAction(Action action)
        {
            _previousBackAction = action;
        }

        /// <summary>
        /// Fade-out close path, used by the Close button and by the back action. Hide runs only
        /// once the fade completes. Toggle calls Hide directly and skips the fade.
        /// </summary>
        private void HideController()
        {
            _footerController?.ShowFooterObject();
            _scrollPanelPresenter.FadeAndDestroy(Hide);
        }

        public void Show()
        {
            // Captured before SetBackAction at the end of this method replaces it, so Hide can put
            // it back.
            _previousBackAction = _runtimeInputHandler.ReturnBackAction();

            // These fields are reset because the controller outlives each opening of the panel.
            _availableFacets = new List<IAvailableFacetPresenter>();
            _runtimeInputHandler.DeselectObjects();
            _firstFacet = null;
            _firstAvailableFacet = null;
            _openFacet = null;

            SkylessCharacter currentCharacter = _characterService.CurrentCharacter;
            _facetPresenters = new List<ICharacterFacetsPresenter>();
            // Forced notify makes subscribers react even when the game is already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyDisplayed = true;
            
            // The panel must exist first, because the progression presenter is created under its
            // transform.
            SetUpScrollPanel();
            int level = currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            // Facets can be picked only while spends are below level. For example, level 3 with 2
            // spends leaves one pick, so the available row is built.
            int levelSpends = currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend());
            
            var presenter =
                _charProgPresenterFactory.Create(_scrollPanelPresenter.Trans, string.Empty);
            _characterProgressPresenter = presenter;
            _characterProgressPresenter.Init(_wellKnownQualityProvider,
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Iron()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Mirrors()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Veils()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hearts()));

            var footerButton =
                _buttonFactory.Create(_characterProgressPresenter.FooterButton, string.Empty);
            // Close goes through HideController, which fades the panel out rather than destroying
            // it at once.
            footerButton.WhenClickButton.Subscribe((x) => { HideController(); });
            footerButton.ButtonText = "Close";
            _backButton = footerButton;
            // The mouse-style Close button is hidden while a gamepad is active. ToggleBackButton
            // keeps it in sync later.
            _backButton.Trans.gameObject.SetActive(!_gameState.GamepadActive.Value);

            // Level slots must exist before SetupAvailableFacets, which may call MapFacetLevels
            // over _facetPresenters.
            SetupOwnedFacets(_characterProgressPresenter, level);

            if (levelSpends < level)
                SetupAvailableFacets(_characterProgressPresenter);
            
            // Drops the subscription from a previous opening, so a single submit press does not
            // toggle the tooltip twice.
            _disposable?.Dispose();
            _disposable = _playerInput.WhenKeyDown
                .Where(x => x.Option == ControlOption.UISubmit)
                .Subscribe((y) =>
                {
                    ToggleTooltip();
                });
            // Gives the presenter the available facets and MapAvailableFacets as the callback that
            // wires their gamepad navigation.
            _characterProgressPresenter.StorePresenters(_availableFacets, MapAvailableFacets);
            _gameState.InCharacterProgression.Value = true;
            // Initial selection is the child at index 1 of the available-facet content.
            _runtimeInputHandler.SetFirstSelected(presenter.AvailableFacetContent.GetChild(1).gameObject);
            _runtimeInputHandler.SetBackAction(HideController);
        }

        private void ToggleTooltip()
        {
            _tooltip.ToggleTooltip();
        }

        /// <summary>
        /// Runs on every GamepadActive trigger, but only touches the Close button while the panel
        /// is shown and the button exists.
        /// </summary>
        private void ToggleBackButton()
        {
            if (_currentlyDisplayed)
                if (_backButton != null)
                    _backButton.Trans.gameObject.SetActive(!_gameState.GamepadActive.Value);
        }

        /// <summary>
        /// Refresh after a facet is chosen. The list is cleared here because RecreateOwnedFacets
        /// appends to it through SetupOwnedFacets.
        /// </summary>
        private void UpdateCharProgPanel()
        {
            _firstAvailableFacet = null;
            _facetPresenters = new List<ICharacterFacetsPresenter>();
            SkylessCharacter currentCharacter = _characterService.CurrentCharacter;
            _characterProgressPresenter.UpdateBaseStats(
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Iron()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Mirrors()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Veils()),
                currentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hearts()));
            RecreateOwnedFacets();
            RecreateAvailableFacets();
            _characterProgressPresenter.StorePresenters(_availableFacets, MapAvailableFacets);
        }

        private void SetUpScrollPanel() =>
            _scrollPanelPresenter = _fullscreenFactory.Create(Director.Creation, string.Empty);

        /// <summary>
        /// Fills the level row. Example with 2 owned facets, currentLevel 4 and MaxPlayerLevel 6:
        /// two owned-facet presenters, unlocked empty slots Init(3, true) and Init(4, true), then
        /// locked slots Init(5, false) and Init(6, false). If owned facets outnumber the level, no
        /// empty slots are made.
        /// </summary>
        private void SetupOwnedFacets(ICharacterProgressionPresenter presenter, int currentLevel)
        {
            List<PossessionPresentation> ownedFacets = _characterService.GetCharacterFacets();
            int ownedFacetCount = 0;
            if (ownedFacets != null)
            {
                foreach (PossessionPresentation possPres in ownedFacets)
                {
                    var facetsPresenter = _facetPresenterFactory.Create(presenter.ChosenFacetsContent, string.Empty);
                    facetsPresenter.Init(possPres);
                    _facetPresenters.Add(facetsPresenter);
                }

                if (ownedFacets.Any())
                    ownedFacetCount = ownedFacets.Count();
            }

            for (int i = ownedFacetCount; i < currentLevel; i++)
            {
                var facetsPresenter = _facetPresenterFactory.Create(presenter.ChosenFacetsContent, string.Empty);
                // Slots are numbered from 1, so loop index i becomes slot i + 1.
                facetsPresenter.Init(i + 1, true);
                _facetPresenters.Add(facetsPresenter);
            }

            // Locked slots run from currentLevel + 1 through MaxPlayerLevel, both ends included.
            for (int i = currentLevel + 1; i < _config.MaxPlayerLevel + 1; i++)
            {
                var facetsPresenter = _facetPresenterFactory.Create(presenter.ChosenFacetsContent, string.Empty);
                facetsPresenter.Init(i, false);
                _facetPresenters.Add(facetsPresenter);
            }
        }

        /// <summary>
        /// Destroys every child of the chosen-facets content, then rebuilds the row for the current
        /// level. The caller must have already cleared _facetPresenters.
        /// </summary>
        private void RecreateOwnedFacets()
        {
            int currentLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            var facetContentChildren = _characterProgressPresenter.ChosenFacetsContent.Cast<Transform>().Select(child => child.gameObject).ToList();
            _characterProgressPresenter.DestroyFacetObjects(facetContentChildren);
            SetupOwnedFacets(_characterProgressPresenter, currentLevel);
        }

        /// <summary>
        /// Only active children of the available-facet content are destroyed. Inactive ones stay in
        /// place.
        /// </summary>
        private void RecreateAvailableFacets()
        {
            _availableFacets = new List<IAvailableFacetPresenter>();
            int currentLevel =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            int levelSpends = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend());
            var facetContentChildren = _characterProgressPresenter.AvailableFacetContent.Cast<Transform>()
                .Select(child => child.gameObject).Where(x=>x.gameObject.activeSelf).ToList();
            _characterProgressPresenter.DestroyFacetObjects(facetContentChildren);

            if (levelSpends < currentLevel)
                SetupAvailableFacets(_characterProgressPresenter);
        }

        /// <summary>
        /// Builds one available-facet presenter per valid branch under the root event. Each shows
        /// the name of the first highway quality effect in the branch's default event, plus two
        /// icon names taken from its twist branches. With branches present but none valid, level
        /// slots are mapped with no Up target. With a null result, nothing is built or mapped.
        /// </summary>
        private void SetupAvailableFacets(ICharacterProgressionPresenter presenter)
        {
            bool isFirst = true;
            IAvailableFacetPresenter previousFacet = null;
            var eventBranches =
                _eventRepository.GetAvailableBranchesGivenCharacterAndRootEventId(STORYLET_ID, _characterService.CurrentCharacter);
            if (eventBranches != null)
            {
                var validBranches = ReturnValidBranches(eventBranches).ToList();
                if (validBranches.Any())
                {
                    foreach (var branch in validBranches)
                    {
                        var availableFacetsPresenter =
                            _availableFacetPresenterFactory.Create(presenter.AvailableFacetContent, string.Empty);
                        var newBranchPres = new BranchPresentation(branch, _characterService.CurrentCharacter, _formatter);
                        var newEventPresentation = new EventPresentation(branch.DefaultEvent,
                            _characterService.CurrentCharacter, _formatter);
                        var levelHighway = newEventPresentation.QualityFacetEffects.FirstOrDefault(x =>
                            _wellKnownQualityProvider.IsHighwayQuality(x.QualityId));
                        string effectName = string.Empty;
                        if (levelHighway != null) effectName = levelHighway.QualityName;
                        List<string> iconNames = FetchHighWayIconNames(newBranchPres, branch);
                        // The lambda captures this branch's presentations, so viewing the facet
                        // opens the modal for that branch.
                        availableFacetsPresenter.ViewFacet.Subscribe(x => { DisplayFacetChoice(newBranchPres, newEventPresentation); });
                        // FetchHighWayIconNames always returns two entries, so indices 0 and 1 are
                        // present even when they are empty strings.
                        availableFacetsPresenter.Init(newBranchPres, effectName, iconNames[0], iconNames[1], _spriteProvider);
                        // The tooltip is bound only if a gamepad is active while the row is being
                        // built.
                        if (_gameState.GamepadActive.Value)
                            _tooltip.Bind(availableFacetsPresenter.Button.gameObject, newBranchPres.Name,
                                newBranchPres.Description);
                        if (isFirst)
                        {
                            _firstAvailableFacet = availableFacetsPresenter.Button;
                            isFirst = false;
                        }
                        _availableFacets.Add(availableFacetsPresenter);
                    }
                }
                else
                {
                    MapFacetLevels(false);
                }
            }
        }

        /// <summary>
        /// Lays the buttons out as a top row and a bottom row. With 4 facets, first is 2: positions
        /// 1 and 2 are on top and move Down to positions 3 and 4. Positions 3 and 4 move Up to 1
        /// and 2, and Down to the first level slot. Position 3 becomes _facetOnUpSelectable.
        /// </summary>
        private void MapAvailableFacets(List<AvailableFacetPresenter> allPresenters)
        {
            int count = allPresenters.Count;
            if (count > 0)
            {
                // A single facet only gets a Down link, to the first level slot when one exists.
                if (count <= 1)
                {
                    Navigation nav = allPresenters[0].Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    if (_facetPresenters.Count > 0)
                    {
                        nav.selectOnDown = _facetPresenters[0].Button;
                    }

                    allPresenters[0].Button.navigation = nav;
                }
                else
                {
                    bool isEven = allPresenters.Count() % 2 == 0;
                    // Odd counts put (count - 1) / 2 buttons on top, then one middle button. With
                    // 5 facets, first is 2: positions 1 and 2 are on top, position 3 is the
                    // middle, and positions 4 and 5 are on the bottom.
                    int first = isEven ? count / 2 : (count - 1) / 2;
                    int index = 0;
                    int position = 1;
                    _facetOnUpSelectable = allPresenters[0].Button;
                    foreach (AvailableFacetPresenter presenter in allPresenters)
                    {
                        // The middle button of an odd count links only Left, to the button before
                        // it. It has no Up, and Down and Right are left as they were.
                        if (!isEven && position == first + 1)
                        {
                            Navigation navMiddle = presenter.Button.navigation;
                            navMiddle.mode = Navigation.Mode.Explicit;
                            navMiddle.selectOnLeft = allPresenters[index - 1].Button;
                            navMiddle.selectOnUp = null;
                            presenter.Button.navigation = navMiddle;
                        }
                        else if (position > first)
                        {
                            Navigation nav = presenter.Button.navigation;
                            nav.mode = Navigation.Mode.Explicit;
                            // Bottom-row Up skips the middle button on odd counts. With 5 facets,
                            // position 4 (index 3) goes up to index 0 and position 5 (index 4)
                            // goes up to index 1.
                            nav.selectOnUp = isEven ? allPresenters[index - first].Button : allPresenters[index - first - 1].Button;
                            // The first bottom button gets no Left link, so Left cannot wrap into
                            // the top row.
                            if ((isEven && position > first + 1) ||
                                (!isEven && position > first + 2))
                            {
                                nav.selectOnLeft = allPresenters[index - 1].Button;
                            }
                            if (isEven && position == first + 1 ||
                                !isEven && position == first + 2)
                            {
                                _facetOnUpSelectable = presenter.Button;
                            }
                            // Every bottom button except the last links Right to the next one.
                            if (position < count)
                            {
                                nav.selectOnRight = allPresenters[index + 1].Button;
                            }
                            if (_facetPresenters.Count > 0)
                            {
                                nav.selectOnDown = _facetPresenters[0].Button;
                            }
                            else
                            {
                                nav.selectOnDown = null;
                            }

                            presenter.Button.navigation = nav;
                        }
                        else
                        {
                            Navigation nav = presenter.Button.navigation;
                            nav.mode = Navigation.Mode.Explicit;
                            nav.selectOnUp = null;
                            // Top-row Down mirrors the bottom-row Up mapping. With 5 facets, index
                            // 0 goes down to index 3 and index 1 goes down to index 4.
                            nav.selectOnDown = isEven ? allPresenters[index + first].Button : allPresenters[index + first + 1].Button;
                            if (index > 0)
                            {
                                nav.selectOnLeft = allPresenters[index - 1].Button;
                            }
                            // The top row links Right up to its last top button. With an odd
                            // count, that last top button links Right into the middle button.
                            if ((!isEven && position < first + 1) ||
                                (isEven && position < first))
                            {
                                nav.selectOnRight = allPresenters[index + 1].Button;
                            }

                            presenter.Button.navigation = nav;
                        }

                        index++;
                        position++;
                    }
                }
            }

            // Runs after any layout, including an empty list, so the level slots always get their
            // Up target.
            MapFacetLevels(true);
        }

        /// <summary>
        /// Chains level slots left to right with null ends, and sends Down to the Close button when
        /// it exists. Up is set only when available facets exist; otherwise the existing Up value
        /// stays.
        /// </summary>
        private void MapFacetLevels(bool availableFacets)
        {
             int index = 0;
             int facetCount = _facetPresenters.Count;
             foreach (ICharacterFacetsPresenter facetPres in _facetPresenters)
             {
                Navigation nav = facetPres.Button.navigation;
                nav.mode = Navigation.Mode.Explicit;
                if (availableFacets)
                {
                    nav.selectOnUp = _facetOnUpSelectable;
                }

                if (index < facetCount - 1)
                {
                    nav.selectOnRight = _facetPresenters[index + 1].Button;
                }
                else
                {
                    nav.selectOnRight = null;
                }

                if (index > 0)
                {
                    nav.selectOnLeft = _facetPresenters[index - 1].Button;
                }
                else
                {
                    nav.selectOnLeft = null;
                }

                // Both a reference check and an Equals(null) check must pass before the Close
                // button becomes the Down target.
                if (_backButton != null && !_backButton.Equals(null))
                {
                    nav.selectOnDown = _backButton.Button;
                }
                else
                {
                    nav.selectOnDown = null;
                }
                facetPres.Button.navigation = nav;
                index++;
             }
        }

        /// <summary>
        /// Drops branches without a default event, because later code builds an EventPresentation
        /// from DefaultEvent. The result is lazy, and callers materialise it with ToList.
        /// </summary>
        public IEnumerable<Branch> ReturnValidBranches(IEnumerable<Branch> eventBranches)
        {
            return eventBranches.Where(x => x.DefaultEvent != null);
        }

        /// <summary>
        /// Serves as the back action while the modal is open. It only closes the modal;
        /// ProcessFacetClose also clears _openFacet afterwards.
        /// </summary>
        private void CloseFacetChoice()
        {
            if (_openFacet == null)
                return;
            _openFacet.FadeAndDestroy(_openFacet.Destroy);
            if (_firstAvailableFacet != null)
                _runtimeInputHandler.SetFirstSelected(_firstAvailableFacet.gameObject);
            else
                _runtimeInputHandler.SetFirstSelected(_facetPresenters[0].Button.gameObject);
            // Back goes back to closing the whole panel.
            _runtimeInputHandler.SetBackAction(HideController);
        }

        private void ProcessFacetClose()
        {
            CloseFacetChoice();
            _openFacet = null;
        }

        /// <summary>
        /// Back is redirected to the modal first, so pressing back closes the modal before the
        /// panel. Each twist branch becomes a choice that calls ProcessFacetChoice with the parent
        /// and twist branch ids. The first choice gets selected and the rest are chained
        /// vertically. The last choice is stored on the modal.
        /// </summary>
        private void DisplayFacetChoice(BranchPresentation branchPres, EventPresentation eventPres)
        {
            _runtimeInputHandler.SetBackAction(CloseFacetChoice);
            var facetChoice = _facetChoicePresenterFactory.Create(
                Director.Modal, string.Empty);
            facetChoice.Initialize(branchPres, eventPres);
            facetChoice.OnCloseClick.Subscribe((x) => { ProcessFacetClose(); });
            _openFacet = facetChoice;

            IEnumerable<Branch> twistBranches =
                _eventRepository.GetFacetTwistBranches(branchPres.RootEventId, branchPres.Id, _characterService.CurrentCharacter);
            bool isFirst = true;
            IFacetTwistPresenter previous = null;
            float height = 0f;
            foreach (var twistBranch in twistBranches)
            {
                var twistBranchPres = new BranchPresentation(twistBranch, _characterService.CurrentCharacter, _formatter);
                var twistChoice =
                    _twistFacetPresenterFactory.Create(facetChoice.BranchesContainer, string.Empty);
                var twistEventQEffects = new EventPresentation(twistBranch.DefaultEvent,
                    _characterService.CurrentCharacter, _formatter).QualityFacetEffects;
                twistChoice.ChooseFacet.Subscribe(x =>
                {
                    ProcessFacetChoice(facetChoice, branchPres.Id, twistBranch.Id);
                });
                // ToList gives each call its own list, so removals inside SetupTwistChoice do not
                // shrink the parent event's effects for the next twist.
                SetupTwistChoice(twistChoice, twistBranchPres, eventPres.QualityFacetEffects.Where(x=>x.Tag!=FACET_TAG).ToList(), twistEventQEffects.Where(x=>x.Tag!=FACET_TAG).ToList());
                height = twistChoice.Trans.rect.height;
                if (isFirst)
                {
                    // Only the mode is set to Explicit, so the first choice starts with no links
                    // until MapVerticalNavigation connects the next one to it.
                    Navigation nav = twistChoice.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    twistChoice.Button.navigation = nav;
                    isFirst = false;
                    _runtimeInputHandler.SetFirstSelected(twistChoice.Button.gameObject);
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(previous.Button, twistChoice.Button);
                }
                previous = twistChoice;
            }
            if (previous != null)
            {
                facetChoice.StorePanel(previous);
            }
        }

        /// <summary>
        /// Merges parent and twist effects that share a quality name into the twist effect, then
        /// shows highway effects and other effects in separate containers. Example: parent Iron +1
        /// and twist Iron +2 leave a single Iron entry at 3. Gamepad tooltips list highway lines
        /// first, then the other effects, then a requirement tooltip.
        /// </summary>
        private void SetupTwistChoice(IFacetTwistPresenter twistChoice, BranchPresentation twistBPres,
            List<QFacetEffectsPresentation> resultEventQEffects, List<QFacetEffectsPresentation> twistResultEventQEffects)
        {
            twistChoice.Initialize(twistBPres);
            string highwayTooltip = string.Empty;
            string qualityTooltip = string.Empty;
            string requirementTooltip = string.Empty;
            bool skipRequirement = false;

            foreach (var qEffect in twistResultEventQEffects)
            {
                var duplicateEffect = resultEventQEffects.FirstOrDefault(x => x.QualityName == qEffect.QualityName);
                if (duplicateEffect != null)
                {
                    // This changes the twist effect object itself. That object is built fresh from
                    // the twist event on each call.
                    qEffect.EffectLevel += duplicateEffect.EffectLevel;
                    resultEventQEffects.Remove(duplicateEffect);
                }
            }

            List<QFacetEffectsPresentation> allResultEffects = new List<QFacetEffectsPresentation>();
            allResultEffects.AddRange(resultEventQEffects);
            allResultEffects.AddRange(twistResultEventQEffects);

            foreach (QFacetEffectsPresentation qEffect in allResultEffects)
            {
                if (_wellKnownQualityProvider.IsHighwayQuality(qEffect.QualityId))
                {
                    var highwayImage =
                        _highwayQualityPresenterFactory.Create(twistChoice.HighwayEffectsContainer, string.Empty);
                    highwayImage.Init(qEffect.QualityName, qEffect.Tooltip, qEffect.EffectLevel, _spriteProvider);
                    highwayTooltip = string.IsNullOrEmpty(highwayTooltip) ? qEffect.QualityName + " +" + qEffect.EffectLevel :
                        highwayTooltip + "\n" + qEffect.QualityName + " +" + qEffect.EffectLevel;
                }
                else
                {
                    var facetEffect =
                        _facetQualityPresenterFactory.Create(twistChoice.RequirementContainer, string.Empty);
                    facetEffect.Init(qEffect.ImageName ,qEffect.QualityName, qEffect.Tooltip, qEffect.EffectLevel, qEffect.SetTo);
                    // Set-to effects show the level with no sign. Other effects get " +" when the
                    // level is positive and " -" otherwise, before the level.
                    string effectVal = qEffect.EffectLevel > 0 ? " +" : " -";
                    if (qEffect.SetTo)
                    {
                        effectVal = " ";
                    }
                    qualityTooltip = string.IsNullOrEmpty(qualityTooltip) ? qEffect.QualityName + effectVal + qEffect.EffectLevel :
                        qualityTooltip + "\n" + qEffect.QualityName + effectVal + qEffect.EffectLevel;
                    // Only the first non-highway effect's Tooltip is kept. A second non-highway
                    // effect clears it, so with two or more the requirement tooltip ends up empty.
                    if (skipRequirement)
                    {
                        requirementTooltip = string.Empty;
                    }

                    if (!skipRequirement)
                    {
                        requirementTooltip = qEffect.Tooltip;
                        skipRequirement = true;
                    }
                }
            }
            // With no highway effects, the tooltip text starts with the blank separator lines.
            if (_gameState.GamepadActive.Value)
                twistChoice.SetupTooltip(highwayTooltip + "\n\n" + qualityTooltip + "\n" + requirementTooltip);


        }

        /// <summary>
        /// Spends one level by adding 1 to the level-spend quality, applies the chosen branch and
        /// twist effects, and rebuilds the panel at once while the modal fades. The guard ignores
        /// further choices until DestroyFacetPresenter clears it.
        /// </summary>
        private void ProcessFacetChoice(IFacetChoicePresenter facetPresenter, int branchId, int twistBranchId)
        {
            if (!_facetChosen)
            {
                _facetChosen = true;
                _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.LevelSpend(), 1);
                _storyletService.ApplyFacetQEffects(STORYLET_ID, branchId, twistBranchId);
                facetPresenter.FadeAndDestroy(() => { DestroyFacetPresenter(facetPresenter); });

                UpdateCharProgPanel();
            }
        }

        /// <summary>
        /// Runs after the modal's fade. It resets selection to child index 1 of the available
        /// content and makes back close the panel again.
        /// </summary>
        private void DestroyFacetPresenter(IFacetChoicePresenter facetChoice)
        {
            facetChoice.Destroy();
            _facetChosen = false;
            _runtimeInputHandler.SetFirstSelected(_characterProgressPresenter.AvailableFacetContent.GetChild(1).gameObject);
            _runtimeInputHandler.SetBackAction(HideController);
        }

        /// <summary>
        /// Order matters: the submit subscription and panel go first, then the previous back action
        /// is reinstated. If the game was paused before opening, it stays paused. Otherwise it
        /// unpauses, unless the character is at an event whose urgency is Must. Every path sets
        /// InCharacterProgression to false with a forced notify.
        /// </summary>
        private void Hide()
        {
            _disposable?.Dispose();
            _scrollPanelPresenter.Destroy();
            _currentlyDisplayed = false;
            if (_previousBackAction != null)
            {
                _runtimeInputHandler.SetBackAction(_previousBackAction);
                _previousBackAction = null;
            }
            if (_wasPaused)
            {
                _gameState.InCharacterProgression.SetValueAndForceNotify(false);
                return;
            }
            else if (_characterService.CurrentCharacter.AtEvent != null)
            {
                if (_characterService.CurrentCharacter.AtEvent.Urgency != Urgency.Must)
                {
                    _gameState.GamePaused.SetValueAndForceNotify(false);
                }
            }
            else
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }

            _gameState.InCharacterProgression.SetValueAndForceNotify(false);
        }

        /// <summary>
        /// Returns exactly two names: the first two highway quality effects found across the twist
        /// branches' default events, in order. Missing slots stay empty. For example, twists giving
        /// highways X and then Y yield [X, Y], and a null twist list yields two empty strings.
        /// </summary>
        private List<string> FetchHighWayIconNames(BranchPresentation newBranchPres, Branch branch)
        {
            IEnumerable<Branch> twistBranches =
                _eventRepository.GetFacetTwistBranches(newBranchPres.RootEventId, newBranchPres.Id, _characterService.CurrentCharacter);
            List<string> highwayEffectNames = new List<string>{string.Empty, string.Empty};
            if (twistBranches == null)
                return highwayEffectNames;
            int i = 0;
            foreach (Branch twistBranch in twistBranches)
            {
                var twistEventQEffects = new EventPresentation(twistBranch.DefaultEvent,
                    _characterService.CurrentCharacter, _formatter).QualityFacetEffects;
                foreach (var twistQuality in twistEventQEffects)
                {
                    if (_wellKnownQualityProvider.IsHighwayQuality(twistQuality.QualityId))
                    {
                        // The third highway effect found ends the search, because only two icon
                        // slots exist.
                        if (i >= 2)
                            return highwayEffectNames;
                        highwayEffectNames[i] = twistQuality.QualityName;
                        i++;
                    }
                }
            }
            return highwayEffectNames;
        }
    }
}
