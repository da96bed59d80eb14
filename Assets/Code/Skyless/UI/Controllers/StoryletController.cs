/*
 * Drives the storylet panel of the game UI. It lists the events open in the current area, shows an
 * event's text and branches, and plays out a chosen branch and its result. It then follows linked
 * events and twists until the player returns to the list or closes the panel. Most flows ask the
 * storylet service to move the character's current event, then rebuild the panel from factory-made
 * presenters, with SwitchContent crossfading between screens. Shared game-state flags coordinate
 * the rest: CannotChangeStorylet locks the player into a must event, PanelCurrentlyLogging blocks
 * the footer while branch and result animations run, and IsEligibleForMustEvent asks for a
 * follow-up must-event check one second after a panel closes. Init must run before
 * DisposePresenterForTitleScreen, since it creates the quality subscription and the notifier that
 * method tears down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Game.Data;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Object = UnityEngine.Object;
using Random = System.Random;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	/// <summary>
	/// Holds the current panel, in-presenters, branch presenters and footer button between calls.
	/// Each screen rebuild replaces these fields, so methods read them as the state of whatever
	/// screen is showing now.
	/// </summary>
	public class StoryletController : Controller, IStoryletController
	{
		private readonly IPresenterFactory<INotifierPresenter> _notificationPresenterFactory;
		private readonly IPresenterFactory<IStoryPanelPresenter> _panelFactory;
		private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
		private readonly IStoryletService _storyletService;
		private readonly IPresenterFactory<IStoryletAvailablePresenter> _storyletAvailableFactory;
		private readonly IPresenterFactory<IEventPreviewPresenter> _eventPreviewFactory;
		private readonly IGameState _gameState;
        private readonly ICharacterObservable _characterObservable;
        private readonly ICharacterService _characterService;
		private readonly IPresenterFactory<IEndGameResultPresenter> _endGamePresenterFactory;
        private readonly IPresenterFactory<IFullscreenPanelPresenter> _fullscreenFactory;
		
		
		private readonly IPresenterFactory<IStoryletEndPresenter> _storyletEndFactory;
		private readonly IPresenterFactory<IStoryletInPresenter> _storyletInFactory;
		private readonly IPresenterFactory<IBranchPresenter> _branchFactory;
        private readonly IPresenterFactory<IFooterButtonPresenter> _buttonFactory;
        private readonly IEventRepository _eventRepository;
        private readonly IUIRedrawService _redrawService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IControllerService _controllerService;
        private readonly ITooltip _tooltip;
        private readonly ICharacterProgressionController _characterProgressionController;
        private readonly IAchievementService _achievementService;
        private GameObject _indexObject;

        private readonly IExoticEffectService _exoticEffectService;

		/// <summary>
		/// Created lazily through the StoryletPanel property and set back to null whenever the main
		/// panel is cleared, so the next access builds a fresh panel.
		/// </summary>
		private IStoryPanelPresenter _storyletPanel;
		/// <summary>
		/// Result presenter from the last result screen. While it is live, the next in-display logs
		/// it and scrolls to the new content, and WaitForLayoutToFinish fades it in after branch
		/// clearing.
		/// </summary>
		private IStoryletEndPresenter _endPresenter;
		private StoryletInPresenter _storyletInPresenter;
        /// <summary>
        /// Earlier in-presenter kept when a twist or linked event replaces the current one. Its
        /// selected branch serves as the scroll anchor, and StopLayoutUpdate finishes its layout
        /// and then clears this field.
        /// </summary>
        private StoryletInPresenter _previousInPresenter;
        private IMenuButtonPresenter _footerButton;

        /// <summary>
        /// Subscriptions to CannotChangeStorylet made by CreatePanel; they are disposed each time a
        /// new panel is created so an older panel's handlers stop reacting.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Branch presenters of the in-presenter on screen, in display order.
        /// ClearBranchesThenGoToBranch swaps in a new list before the chosen branch plays out.
        /// </summary>
        private List<IBranchPresenter> _currentBranches = new List<IBranchPresenter>();
        private IDisposable _storyletCheckDisposable;
        /// <summary>
        /// Set to true only when AvailableStorylets runs while docked. ProcessIndexSwitching does
        /// nothing unless it is set.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Twist link target stored by showStoryletEnd for the gamepad select action, which cannot
        /// take an argument.
        /// </summary>
        private int _linkedEventId;
        private GameObject _firstSelected;
        /// <summary>
        /// Set by ClearBackAction and cleared by SetBackAction. While it is true,
        /// DeactivateThenDispose returns at once, so close and cancel inputs cannot dismiss a
        /// screen that has no back path.
        /// </summary>
        private bool _preventDispose;
        private Action _backAction;
        /// <summary>
        /// Marker searched for inside an event's exotic effects string. When it is present,
        /// showStoryletEnd switches to the victory screen instead of a normal result.
        /// </summary>
        public const string VICTORY = "[VICTORY_EFFECT]";
        private INotifierPresenter _storyletNotification;

        public StoryletController(IStoryletService storyletService,
			IPresenterFactory<IStoryletAvailablePresenter> storyletAvailableFactory,
			IPresenterFactory<IEventPreviewPresenter> eventPreviewFactory,
			IPresenterFactory<IStoryletEndPresenter> storyletEndFactory,
			IPresenterFactory<IStoryletInPresenter> storyletInFactory,
			IPresenterFactory<IBranchPresenter> branchFactory,
			IPresenterFactory<IFooterButtonPresenter> buttonFactory,
			IPresenterFactory<INotifierPresenter> notificationPresenterFactory,
			IPresenterFactory<IStoryPanelPresenter> panelFactory,
			IPresenterFactory<IArtPanelPresenter> artworkFactory,
			IPresenterFactory<IEndGameResultPresenter> endgamePresenterFactory,
			IPresenterFactory<IFullscreenPanelPresenter> fullscreenFactory,
			IGameState gameState,
		    ICharacterObservable characterObservable,
			ICharacterService characterService,
            IUIRedrawService redrawService,
            IRuntimeInputHandler runtimeInputHandler,
		    IGamepadNavService gamepadNavService,
		    IExoticEffectService exoticEffectService,
		    IControllerService controllerService,
            ITooltip tooltip,
            IEventRepository eventRepository,
            IAchievementService achievementService,
            ICharacterProgressionController characterProgressionController
			)
		{
			_storyletService = storyletService;
			_storyletAvailableFactory = storyletAvailableFactory;
			_eventPreviewFactory = eventPreviewFactory;
			_storyletEndFactory = storyletEndFactory;
			_storyletInFactory = storyletInFactory;
			_branchFactory = branchFactory;
            _buttonFactory = buttonFactory;
            _endGamePresenterFactory = endgamePresenterFactory;
            _fullscreenFactory = fullscreenFactory;
            _notificationPresenterFactory = notificationPresenterFactory;
            _panelFactory = panelFactory;
			_artworkFactory = artworkFactory;
            _gameState = gameState;
            _characterObservable = characterObservable;
            _characterService = characterService;
			_redrawService = redrawService;
		    _exoticEffectService = exoticEffectService;
            // Registers this controller with the redraw service during construction, before the
            // remaining dependencies are stored.
            _redrawService.AssignStoryletController(this);
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            _controllerService = controllerService;
		    _tooltip = tooltip;
		    _characterProgressionController = characterProgressionController;
            _eventRepository = eventRepository;
		    _achievementService = achievementService;
		}

		/// <summary>
		/// Reading this property builds and registers a new panel whenever the field is null.
		/// Clearing the field and then reading the property therefore yields a new panel with its
		/// handlers, back action and gamepad bindings.
		/// </summary>
		public IStoryPanelPresenter StoryletPanel
		{
			get
			{
				if (_storyletPanel == null)
					CreatePanel();

				return _storyletPanel;
			}
		}

        #region Initialization

		public void InitController()
		{
			Init();
		}

		/// <summary>
		/// Sets up long-lived bindings. Call it once per session, because the quality subscription
		/// it creates is disposed only by DisposePresenterForTitleScreen.
		/// </summary>
		private void Init()
		{
            //Check for Storylets on Quality Gain
		    _storyletCheckDisposable = _characterObservable.WhenQualityLevelChange.Buffer(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Where(x => x.Any()).Subscribe(x =>
		    {
                // Quality level changes are buffered into one-second windows on the main thread,
                // ignoring time scale, and empty windows are dropped. A burst of five changes
                // within one second therefore causes a single storylet check instead of five.
                CheckForStorylets();
            });
		    // Reading StoryletNotification here creates the notifier and its CannotChangeStorylet
		    // binding. Clicking the notifier opens the main panel with the available list.
		    StoryletNotification.SetOnClick(ClickedNotifier);
		    // Returning to the title screen tears down the panel, the footer and the quality
		    // subscription.
		    _gameState.ReturningToTitleScreen.BindSingleTrigger(() =>
		    {
		        DisposePresenterForTitleScreen();
		    }, true);

		    // Both the on and off transitions of GamepadActive call ToggleFooterButton, which
		    // reads the current value to show the footer for mouse use or the tips for gamepad
		    // use.
		    _gameState.GamepadActive.BindTriggers(ToggleFooterButton, ToggleFooterButton);

            // While a panel is logging, that is while branch or result animations run, the footer
            // is made non-interactable; it is restored when logging ends, so the player cannot
            // leave mid-animation.
            _gameState.PanelCurrentlyLogging.BindTriggers(() =>
            {
                FooterActive(false);
            },
            () =>
            {
                FooterActive(true);
            });

		}

        /// <summary>
        /// Both the notifier click and TriggeredPanelOpen tell the director the main panel opened,
        /// then rebuild the available list, which may jump straight into a pending must event.
        /// </summary>
        private void ClickedNotifier()
        {
            Director.MainPanelOpened(true);
            AvailableStorylets();
        }

        public void TriggeredPanelOpen()
        {
            Director.MainPanelOpened(true);
            AvailableStorylets();
        }

		public void StoryletCheck()
		{
			CheckForStorylets();
		}

        /// <summary>
        /// Locks the player into the current event. The no-op back action also sets
        /// _preventDispose, the gamepad back button is disabled, and CannotChangeStorylet is
        /// force-notified true, which disables the notifier and the panel's close control through
        /// their bindings.
        /// </summary>
        private void CantChangeStorylet()
        {
            ClearBackAction();
            _gamepadNavService.DisableBackButton();
            _gamepadNavService.SetInfoButtonVisibility(false);
            _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
        }

        /// <summary>
        /// Applies the same lock but leaves the back action and back button as they are, so a
        /// caller such as the game-end result can route back input to its own action.
        /// </summary>
        private void CantChangeStoryletKeepBackButton()
        {
            _gamepadNavService.SetInfoButtonVisibility(false);
            _gameState.CannotChangeStorylet.SetValueAndForceNotify(true);
        }

        /// <summary>
        /// Runs when a save is loaded. A saved current event is swapped for the repository copy
        /// with the same id, so its data matches the loaded event definitions.
        /// </summary>
        public void CheckForStartingEvent()
		{
            _achievementService.LoadSaveAchievementCheck();
            if (_characterService.CurrentCharacter.AtEvent != null)
            {
                _characterService.CurrentCharacter.AtEvent = _eventRepository.Get(_characterService.CurrentCharacter.AtEvent.Id);

                // A saved must event cannot be left: the current event is cleared and the lock
                // applied before GoToStartingEvent re-enters it through ReturnForceSuccess. Other
                // saved events stay as the current event.
                if (_characterService.CurrentCharacter.AtEvent.Urgency == Urgency.Must)
                {
                    int startingId = _characterService.CurrentCharacter.AtEvent.Id;
                    _characterService.CurrentCharacter.AtEvent = null;
                    CantChangeStorylet();
                    GoToStartingEvent(startingId);
                }

                _characterService.EnsureCorrectVisitorQualityIsSet();
                _characterService.CurrentCharacter.PlayerAwaitingPlacement = false;
            }
		    else
		    {
		        // Awaiting-placement is cleared before CheckForStorylets, which returns
		        // immediately while that flag is set.
		        _characterService.EnsureCorrectVisitorQualityIsSet();
                _characterService.CurrentCharacter.PlayerAwaitingPlacement = false;
                CheckForStorylets();
            }

		}

		public void UpdateStoryletNotifierNumber()
		{
			var character = _characterService.CurrentCharacter;
            // The count comes from the service for the character's setting and current area; the
            // notifier only displays it.
            StoryletNotification.UpdateNumber(_storyletService.GetStoryletsAvailableCount(character.Setting, character.CurrentArea));
        }
        #endregion

        #region Go To Storylets

		private void CheckForStorylets()
        {
            // Skipped while the player awaits placement or a warp animation runs; a later quality
            // change or StoryletCheck call retries.
            if (_characterService.CurrentCharacter.PlayerAwaitingPlacement || _gameState.InWarpAnimation)
                return;

            var mustEventResult = _storyletService.CheckForMustEvent();
            
            // The else below pairs with the inner if. A hidden must event is applied in place,
            // with a re-check scheduled one second later if another must event is pending. A
            // visible must event locks the player and opens it.
            if (mustEventResult.IsSuccess)
                if (FireHiddenEventIfAvailable(mustEventResult, true))
                {
                    if (_gameState.IsEligibleForMustEvent)
                        Observable.FromCoroutine(CheckForMustEvent).Subscribe();
                }
                else
                {
                    CantChangeStorylet();
                    GoToIn(mustEventResult.Content.Id);
                }

        }
        
        /// <summary>
        /// Returns true when the must event needs no screen. An event with empty text and exactly
        /// one branch with empty text is hidden: the first of its branches that is open to the
        /// character grants its quality effects without showing anything, and the event name is
        /// recorded as a recent hidden must event. For example, an empty description with one empty
        /// branch on an open event has its effects applied, refreshes eligibility and returns true.
        /// Two branches, or any text, fall through to the last line.
        /// </summary>
        private bool FireHiddenEventIfAvailable(Result<EventPresentation> mustEventResult, bool checkPauseState = false)
        {
            if (mustEventResult.Content.Description == string.Empty && mustEventResult.Content.ChildBranches.Count == 1)
            {
                var branchPres = mustEventResult.Content.ChildBranches.FirstOrDefault();
                if (branchPres != null && branchPres.Description == string.Empty)
                {
                    var theEvent = _storyletService.GetEventById(mustEventResult.Content.Id);

                    // When the caller asks to respect pause, a paused game outside the debug
                    // screen defers the effects. Only the pending-must-event flag is refreshed, so
                    // a later check can apply them.
                    if (checkPauseState && _gameState.GamePaused.Value && !_gameState.InDebugScreen)
                    {
                        _gameState.IsEligibleForMustEvent = _storyletService.CheckForPendingMustEvent();
                        return true;
                    }

                    // If the event is no longer open for the character, nothing is applied, yet
                    // true is still returned, so no screen is shown for it.
                    if (theEvent.OpenFor(_characterService.CurrentCharacter))
                    {
                        _characterService.AddRecentHiddenMustEvent(mustEventResult.Content.Name);

                        var branch =
                            theEvent.ChildBranches.FirstOrDefault(
                                x => x.IsOpenForCharacter(_characterService.CurrentCharacter));
                        if (branch != null)
                            branch.DefaultEvent.BestowQualityEffects(_characterService.CurrentCharacter);
                    }
                    _gameState.IsEligibleForMustEvent = _storyletService.CheckForPendingMustEvent();
                    return true;
                }
            }
            // An event with empty text and no branches also counts as handled; any other event
            // returns false and is shown to the player.
            return mustEventResult.Content.Description == string.Empty && mustEventResult.Content.ChildBranches.Count <= 0;
        }
        
        /// <summary>
        /// Forces the event to succeed in the service and opens it locked. GoToStartingEvent does
        /// the same but leaves applying the lock to its caller.
        /// </summary>
        public void GoToDiscoveryMustEvent(int storyletId)
        {
            var result = _storyletService.ReturnForceSuccess(storyletId);

            if (result.IsSuccess)
            {
                CantChangeStorylet();
                GoToIn(result.Content.Id);
            }
        }

		public void GoToStartingEvent(int storyletId)
		{
			var result = _storyletService.ReturnForceSuccess(storyletId);

            if(result.IsSuccess)
                GoToIn(result.Content.Id);
        }
		
		public void StoreIndexButton(GameObject indexButton)
		{
			_indexObject = indexButton;
		}

		/// <summary>
		/// Builds the list screen or, when the character is at a root event, that event itself.
		/// Opening while docked marks the panel open for ProcessIndexSwitching. The main panel is
		/// cleared first, so every path builds into a new panel.
		/// </summary>
		public void AvailableStorylets()
		{
		    if (_gameState.IsDocked.Value)
                _isOpen = true;
            ClearPanel(false);

            if (_storyletService.CharacterIsAtRootEvent())
            {
                DisplayStoryletIn();
            }
            else
            {
                var result = _storyletService.CheckForMustEvent();

                if (result.IsSuccess)
                {
                    // A hidden must event is applied without a screen. If another must event is
                    // pending, the method recurses to handle it; otherwise it falls back to the
                    // list. A visible must event locks the player and opens it.
                    if (FireHiddenEventIfAvailable(result))
                    {
                        if (_gameState.IsEligibleForMustEvent)
                        {
                            AvailableStorylets();
                        }
                        else
                        {
                            DisplayAlwaysEvents();
                        }
                        return;
                    }

                    CantChangeStorylet();
                    GoToIn(result.Content.Id);
                }
                else
                {
                    DisplayAlwaysEvents();
                }
            }
        }

        /// <summary>
        /// Builds the list of always-available events for the current area. An available presenter
        /// goes inside the panel content with one preview per event under it, the area name becomes
        /// the title and the area image the background.
        /// </summary>
        private void DisplayAlwaysEvents()
        {
            var alwaysEvents = _storyletService.GetAlwaysEvents();
            var availablePres = _storyletAvailableFactory.Create(StoryletPanel.GetContent());
			var area = _storyletService.GetCurrentArea();
            // The second argument is true only when there are no always events.
            availablePres.Initialize(area, alwaysEvents.Any() ? false : true);
            StoryletPanel.SetTitle(area.Name);

            bool first = true;
            IEventPreviewPresenter previous = null;
            var previousPres = new List<IEventPreviewPresenter>();

            foreach (var preview in alwaysEvents)
            {
                var tempEvent = preview;
                var presenter = _eventPreviewFactory.Create(availablePres.Trans);
                // tempEvent is captured per iteration, so each preview's click begins its own
                // event.
                presenter.Initialize(tempEvent, () => { GoToIn(tempEvent.Id); }, StoryletPanel);

                // The first preview gets explicit navigation and is stored as the storylet panel's
                // first selectable; each later one is linked vertically to the one before. With
                // previews A, B and C, A is first, then A and B, and B and C, are mapped.
                if (first)
                {
                    var nav = presenter.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    presenter.Button.navigation = nav;
                    _firstSelected = presenter.Trans.gameObject;
                    _controllerService.StoreFirstSelectable(PanelType.Storylet, presenter.Trans.gameObject);
                    first = false;
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(previous.Button, presenter.Button);
                }

                previous = presenter;
                previousPres.Add(presenter);
            }
            Director.SetBackground(ImageHelper.GetIcon(_storyletService.GetCurrentArea().ImageName));
            // Previews slide in together once all are built; the list screen has no footer button.
            availablePres.TriggerEventSlideIn(previousPres);
            ClearFooterButton();
        }
        
		/// <summary>
		/// Asks the service to make the event current. On failure the service's message appears in
		/// a warning popup and the panel is left as it is; on success the panel crossfades to the
		/// in-display.
		/// </summary>
		public void GoToIn(int id)
		{
            var result = _storyletService.TryToBeginEvent(id);

			if (!result.IsSuccess)
			{
				Alerter.Basic("Warning!", result.Message);
				return;
			}
            InStorylets();
        }

        /// <summary>
        /// Opens an event from outside the list, replacing whatever main panel is showing without a
        /// crossfade. Ignored while the player is locked into a must event.
        /// </summary>
        public void OpenOfficerStorylet(int id)
        {
			if (_gameState.CannotChangeStorylet.Value)
				return;

			Director.ClearPassedPanel(PanelOrder.MainPanel);
			_redrawService.PortIndexOpened();
			// Nulling the field makes DisplayStoryletIn build a new panel through the
			// StoryletPanel property.
			_storyletPanel = null;

			var result = _storyletService.TryToBeginEvent(id);

			if (!result.IsSuccess)
			{
				Alerter.Basic("Warning!", result.Message);
				return;
			}

			// Attempt to avoid race condition if player is spamming button
			if (_storyletPanel != null)
			{
				_storyletPanel.Dispose();
			}

			DisplayStoryletIn();
        }

        /// <summary>
        /// Shows the linked event immediately. The display reads the linked event from the service,
        /// which works from the character's current event.
        /// </summary>
        public void GoToLinkedIn(int id)
        {
            InStoryletsLinkedTo();
        }
        
        #endregion

        #region Move Betwen Content Panels
        
		/// <summary>
		/// Closes the storylet panel. It removes the panel from the controller service's panel
		/// stack and back handling and disposes its state; if a must event is pending, it re-checks
		/// one second later through CheckForMustEvent. Does nothing while _preventDispose is set.
		/// </summary>
		private void DeactivateThenDispose()
        {
		    if (_preventDispose) return;

            _controllerService.ClearStoryletBackAction();
            _controllerService.DeactivateAndRemove(PanelType.Storylet);
            DisposePresenter();

			if (_gameState.IsEligibleForMustEvent)
			{
				Observable.FromCoroutine(CheckForMustEvent).Subscribe();
			}
        }

        /// <summary>
        /// Refused while the player is locked in a must event, so callers that end an event clear
        /// CannotChangeStorylet first. Otherwise it leaves the current event in the service,
        /// removes the footer and main panel, and unpauses the game once the director has no panels
        /// left.
        /// </summary>
        public void DisposePresenter()
		{
			if (_gameState.CannotChangeStorylet.Value)
			{
				Debug.Log("Can't Dispose of Storylet Presenter, In Must Event!");
				return;
			}
            
            _firstSelected = null;
            _isOpen = false;

			if (_characterService.CurrentCharacter.AtEvent != null)
			{
				_storyletService.GoBackFromStorylet();
			}
            ClearFooterButton();
            Director.ClearPassedPanel(PanelOrder.MainPanel);
			_storyletPanel = null;
			
			if (Director.PanelsEmpty())
			{
				_gameState.GamePaused.SetValueAndForceNotify(false);
			}
		}

		/// <summary>
		/// Only acts if the panel was opened while docked. Unlike DisposePresenter, it does not
		/// clear the director's main panel and does not check the must-event lock.
		/// </summary>
		public void ProcessIndexSwitching()
		{
		    if (!_isOpen) return;

		    if (_characterService.CurrentCharacter.AtEvent != null)
		    {
		        _storyletService.GoBackFromStorylet();
		    }

		    ClearFooterButton();
		    _storyletPanel = null;
		    _isOpen = false;
        }

		/// <summary>
		/// Stops the quality-change checks and hides the notifier, resetting its disabled state so
		/// it starts enabled next session, then removes the footer and main panel. Init must have
		/// run, since both fields are set there.
		/// </summary>
		public void DisposePresenterForTitleScreen()
		{
			_storyletCheckDisposable.Dispose();
			_storyletNotification.Disabled = false;
			_storyletNotification.HideNotifierUIObject();

            ClearFooterButton();
            Director.ClearPassedPanel(PanelOrder.MainPanel);
            _storyletPanel = null;
		}

        #endregion
        
        #region Display Storylets
		
		/// <summary>
		/// Crossfades the panel to the in-display of the character's current event.
		/// </summary>
		public void InStorylets()
		{
            SwitchContent(DisplayStoryletIn, false, false);
        }

        public void InStoryletsLinkedTo()
        {
            // The panel is marked as logging first, so the footer stays inactive until the scroll
            // coroutine clears the flag.
            _gameState.PanelCurrentlyLogging.SetValueAndForceNotify(true);
            DisplayLinkedStoryletIn(false);
        }

        public void ShowTwists()
        {
            DisplayTwistIn();
        }

        /// <summary>
        /// Shows the twist branches of the current event after a result. The player is locked in,
        /// and the branches call ClearBranchesThenGoToBranch with twistend set, so choosing one
        /// resolves the twist straight to its result. No artwork or back footer is set up here.
        /// </summary>
        private void DisplayTwistIn()
        {
            // The Equals(null) check also treats a presenter that reports equality with null, as
            // destroyed Unity objects do, as absent.
            if (_endPresenter != null && !_endPresenter.Equals(null))
            {
                _endPresenter.LogEnd();
            }

            // If the event is no longer eligible, the message appears as a popup with mouse input
            // or is only logged with a gamepad, then the player leaves the event and the list is
            // rebuilt.
            var result = _storyletService.CheckAtEventEligibility();

            if (!result.IsSuccess)
            {
                if (!_gameState.GamepadActive.Value)
                {
                    Alerter.Basic("Warning!", result.Message);
                }
                else
                {
                    Debug.Log("Warning! - " + result.Message);
                }

                _storyletService.GoBackFromStorylet();
                AvailableStorylets();
                return;
            }

            CantChangeStorylet();

            var twistData = result.Content;
            var theEvent = twistData;
            var branches = theEvent.ChildBranches;

            var presenter = _storyletInFactory.Create(StoryletPanel.GetContent());
            // The in-presenter being replaced is kept as the previous one, so StopLayoutUpdate
            // finishes its layout after the twist branches are cleared.
            if (_storyletInPresenter != null)
            {
                _previousInPresenter = _storyletInPresenter;
            }

            _storyletInPresenter = (StoryletInPresenter)presenter;
            presenter.Initialize(theEvent);
            StoryletPanel.SetTitle(theEvent.Name);

            bool first = true;
            IBranchPresenter previous = null;

            _currentBranches = new List<IBranchPresenter>();
            foreach (var branch in branches)
            {
                var branchPres = _branchFactory.Create(presenter.BranchContainer);

                var tempBranch = branch;
                // tempBranch is captured per iteration, and so is branchPres, since it is declared
                // inside the loop; each click passes its own id and presenter.
                branchPres.Initialize(branch, () => { ClearBranchesThenGoToBranch(tempBranch.Id, branchPres, true); }, StoryletPanel);

                if (first)
                {
                    var nav = branchPres.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    branchPres.Button.navigation = nav;
                    _firstSelected = branchPres.Button.gameObject;
                    _controllerService.StoreFirstSelectable(PanelType.Storylet, branchPres.Button.gameObject);
                    first = false;
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(previous.Button, branchPres.Button);
                }

                previous = branchPres;
                _currentBranches.Add(branchPres);
            }
            
            // The branches slide in together. The result screen's footer is removed, leaving no
            // way back through it.
            presenter.TriggerBranchesSlideIn(_currentBranches);
            ClearFooterButton();

            if (_endPresenter != null && !_endPresenter.Equals(null))
            {
                // With a result still on screen, the view scrolls to the new presenter after 0.5
                // seconds, over a 0.5 second tween.
                Observable.FromCoroutine(() => ScrollToRect(0.5f, 0.5f, presenter.Trans))
                    .Subscribe();
            }
        }

        private void DisplayedStoryletIn()
        {
            _storyletInPresenter.Reset();
        }

        /// <summary>
        /// Builds the in-display of the character's current event: title, text, artwork, and one
        /// branch presenter per child branch wired to play that branch out. The footer depends on
        /// whether the event can be left.
        /// </summary>
        private void DisplayStoryletIn()
        {
            // A result screen still showing is logged before new content is added below it.
            if (_endPresenter != null && !_endPresenter.Equals(null))
            {
                _endPresenter.LogEnd();
            }

            _gamepadNavService.SetInfoButtonVisibility(false);
            var result = _storyletService.CheckAtEventEligibility();

            if (!result.IsSuccess)
            {
                if (!_gameState.GamepadActive.Value)
                {
                    Alerter.Basic("Warning!", result.Message);
                }
                else
                {
                    Debug.Log("Warning! - " + result.Message);
                }

                _storyletService.GoBackFromStorylet();
                AvailableStorylets();
                return;
            }

            var theEvent = result.Content;

            var branches = theEvent.ChildBranches;

            var presenter = _storyletInFactory.Create(StoryletPanel.GetContent());
            _storyletInPresenter = (StoryletInPresenter) presenter;
            presenter.Initialize(theEvent);
            StoryletPanel.SetTitle(theEvent.Name);

            bool first = true;
            IBranchPresenter previous = null;
            _currentBranches = new List<IBranchPresenter>();
            foreach (var branch in branches)
            {
                var branchPres = _branchFactory.Create(presenter.BranchContainer);

                var tempBranch = branch;
                branchPres.Initialize(branch, () => { ClearBranchesThenGoToBranch(tempBranch.Id, branchPres, false); }, StoryletPanel);

                if (first)
                {
                    var nav = branchPres.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    branchPres.Button.navigation = nav;
                    _firstSelected = branchPres.Button.gameObject;
                    _controllerService.StoreFirstSelectable(PanelType.Storylet, branchPres.Button.gameObject);
                    first = false;
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(previous.Button, branchPres.Button);
                }

                _currentBranches.Add(branchPres);
                previous = branchPres;
            }

            DisplayStoryletArtwork(theEvent);

            // Events that can be left get a "Perhaps Not" footer and a back action, both returning
            // to the list. The footer is hidden while a gamepad is active and made
            // non-interactable while logging. The service is told which kind of entry happened,
            // through EnteredEvent or EnteredMustEvent.
            if (theEvent.CanGoBack)
            {
                ClearFooterButton();
                _footerButton = _buttonFactory.Create(StoryletPanel.GetButtonContainer());

                _footerButton.WhenClickButton.Subscribe(x =>
                {
                    GoBackFromStorylet();
                });

                _footerButton.ButtonText = "Perhaps Not";
                _gamepadNavService.SetBackText("Perhaps Not");

                _footerButton.SetActive(!_gameState.GamepadActive.Value);

                if (_gameState.PanelCurrentlyLogging.Value)
                {
                    _footerButton.SetButtonInteractable(false);
                }

                _storyletService.EnteredEvent();

                SetBackAction(GoBackFromStorylet);
            }
            else
            {
                // Events that cannot be left lose every back path: the back button is disabled and
                // the back action becomes the no-op, which also blocks DeactivateThenDispose.
                _gamepadNavService.SetInfoButtonVisibility(false);
                _gamepadNavService.DisableBackButton();
                ClearBackAction();
                _storyletService.EnteredMustEvent();
            }

            // The panel's scroll rect and branches are handed to the presenter before the slide-in
            // starts.
            presenter.StorePanel(StoryletPanel.ScrollRect, _currentBranches);
            presenter.TriggerBranchesSlideIn(_currentBranches);

            if (_endPresenter != null && !_endPresenter.Equals(null))
            {
                Observable.FromCoroutine(() => ScrollToRect(0.5f, 0.5f, presenter.Trans))
                    .Subscribe();
            }
        }

        /// <summary>
        /// Shows the event that follows a result or twist, adding it to the existing panel content,
        /// then scrolls to it. Unlike DisplayStoryletIn, it keeps a back action only while no
        /// must-event lock is on, and it locks the player when the new current event is a must
        /// event.
        /// </summary>
        private void DisplayLinkedStoryletIn(bool fromBtnPress)
        {
            if (_endPresenter != null && !_endPresenter.Equals(null))
            {
                _endPresenter.LogEnd();
            }

            // The current in-presenter becomes the scroll anchor only when no result screen is
            // live; otherwise the new presenter itself is the scroll target.
            _previousInPresenter = null;
            if (_endPresenter == null || _endPresenter.Equals(null))
            {
                if (_storyletInPresenter != null)
                    _previousInPresenter = _storyletInPresenter;
            }

            var result = _storyletService.ReturnLinkedEventPresentation();

            if (!result.IsSuccess)
            {
                // On failure the warning shows as a popup whatever the input device, unlike the
                // other in-displays.
                Alerter.Basic("Warning!", result.Message);

                _storyletService.GoBackFromStorylet();
                AvailableStorylets();
                return;
            }

            var linkedEvent = result.Content;
            var branches = linkedEvent.ChildBranches;

            var presenter = _storyletInFactory.Create(StoryletPanel.GetContent());
            _storyletInPresenter = (StoryletInPresenter)presenter;
            presenter.Initialize(linkedEvent);
            StoryletPanel.SetTitle(linkedEvent.Name);

            bool first = true;
            IBranchPresenter previous = null;
            _currentBranches = new List<IBranchPresenter>();
            foreach (var branch in branches)
            {
                var branchPres = _branchFactory.Create(presenter.BranchContainer);

                var tempBranch = branch;
                branchPres.Initialize(branch, () => { ClearBranchesThenGoToBranch(tempBranch.Id, branchPres, false); }, StoryletPanel);

                if (first)
                {
                    var nav = branchPres.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    branchPres.Button.navigation = nav;
                    _firstSelected = branchPres.Button.gameObject;
                    _controllerService.StoreFirstSelectable(PanelType.Storylet, branchPres.Button.gameObject);
                    first = false;
                }
                else
                {
                    _runtimeInputHandler.MapVerticalNavigation(previous.Button, branchPres.Button);
                }

                _currentBranches.Add(branchPres);
                previous = branchPres;
            }

            DisplayStoryletArtwork(linkedEvent);

            if (linkedEvent.CanGoBack)
            {
                ClearFooterButton();
                _footerButton = _buttonFactory.Create(StoryletPanel.GetButtonContainer());

                _footerButton.WhenClickButton.Subscribe(x =>
                {
                    GoBackFromStorylet();
                });

                _footerButton.ButtonText = "Perhaps Not";
                _gamepadNavService.SetBackText("Perhaps Not");

                _footerButton.SetActive(!_gameState.GamepadActive.Value);

                if (_gameState.PanelCurrentlyLogging.Value)
                {
                    _footerButton.SetButtonInteractable(false);
                }
                if (!_gameState.CannotChangeStorylet.Value)
                {
                    SetBackAction(GoBackFromStorylet);
                }
            }
            else
            {
                ClearFooterButton();
                _gamepadNavService.SetInfoButtonVisibility(false);
                _gamepadNavService.DisableBackButton();
                ClearBackAction();
            }

            // The lock is applied only if it is not already on, so an active lock is not
            // re-notified.
            if (_characterService.CurrentCharacter.AtEvent.Urgency == Urgency.Must && !_gameState.CannotChangeStorylet.Value)
            {
                CantChangeStorylet();
            }

            presenter.StorePanel(StoryletPanel.ScrollRect, _currentBranches);
            presenter.TriggerBranchesSlideIn(_currentBranches);

            // Scrolling starts from the previous presenter's selected branch. diffY is the
            // description's y in the scroll rect's local space; when it exceeds the description
            // height, an explicit target is used. With a description at world y 200 and a stored
            // HeightOfSelectedBranch of 50, targetY is 200 + 50 + 30 = 280. A targetY of 0 leaves
            // ScrollToRect to use the branch position.
            if (_previousInPresenter != null)
            {
                var targetY = 0f;
                var diffY = StoryletPanel.ScrollRect.transform.InverseTransformPoint(_previousInPresenter.DescriptionRect.position).y;

                if (diffY > _previousInPresenter.DescriptionRect.rect.height)
                {
                    targetY = _previousInPresenter.DescriptionRect.position.y + _previousInPresenter.HeightOfSelectedBranch + 30;
                }

                Observable.FromCoroutine(() => ScrollToRect(1.2f, 0.3f, _previousInPresenter.SelectedBranch, _storyletInPresenter.ReturnHeight(), targetY))
                    .Subscribe();
            }
            else
            {
                Observable.FromCoroutine(() => ScrollToRect(0.5f, 0.5f, presenter.Trans))
                    .Subscribe();
            }
        }

        /// <summary>
        /// Chooses the background from the event and area images. With no secondary image, the
        /// event image becomes the sole background, or the area image when the event has none. With
        /// a secondary image, it is shown beside the event image, or beside the area image when the
        /// event has no main image.
        /// </summary>
        private void DisplayStoryletArtwork(EventPresentation theEvent)
        {
            if (string.IsNullOrEmpty(theEvent.SecondaryImage))
            {
                if(string.IsNullOrEmpty(theEvent.Image))
                    Director.SetBackground(ImageHelper.GetIcon(_storyletService.GetCurrentArea().ImageName));
                else
                    Director.SetBackground(ImageHelper.GetIcon(theEvent.Image));
            }
            else if (string.IsNullOrEmpty(theEvent.Image))
            {
                Director.SetImages(ImageHelper.GetIcon(_storyletService.GetCurrentArea().ImageName),
                    ImageHelper.GetIcon(theEvent.SecondaryImage, IconSize.Normal));
            }
            else
            {
                Director.SetImages(ImageHelper.GetIcon(theEvent.Image),
                    ImageHelper.GetIcon(theEvent.SecondaryImage, IconSize.Normal));
            }
        }

        /// <summary>
        /// Leaves the current event through the footer or back input. The lock is cleared so that a
        /// following DisposePresenter is not refused.
        /// </summary>
        private void GoBackFromStorylet()
		{
		    _controllerService.ClearStoryletBackAction();
			if (_footerButton != null)
			{
				_footerButton.DeactivateButton();
			}
			
			_storyletService.GoBackFromStorylet();
		    _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);

            // When the character is undocked and stands in the area and setting with these ids,
            // the panel closes outright; everywhere else it crossfades back to the available list.
            if (!_gameState.IsDocked.Value && _characterService.CurrentCharacter.CurrentArea.Id == 109048 && _characterService.CurrentCharacter.SettingId == 106858)
            {
                DeactivateThenDispose();
            }
            else
            {
                SwitchContent(AvailableStorylets, false, false);
            }
        }

        /// <summary>
        /// Waits one second of unscaled time, so it still counts while time scale is zero. It then
        /// clears the pending flag before re-checking, so the re-check schedules another wait only
        /// if a new hidden must event sets the flag again.
        /// </summary>
        private IEnumerator CheckForMustEvent()
        {
            var cur = 0f;
            while (cur < 1f)
            {
                cur += Time.unscaledDeltaTime;
                yield return null;
            }
            _gameState.IsEligibleForMustEvent = false;
            CheckForStorylets();
        }

        /// <summary>
        /// Every screen that builds a footer calls this first, so only the newest footer stays in
        /// the scene.
        /// </summary>
        private void ClearFooterButton()
        {
            if (_footerButton != null)
            {
                _footerButton.Destroy();
                _footerButton = null;
            }
        }

        /// <summary>
        /// The footer is visible only when no gamepad is active. Tips are hidden for mouse input
        /// and shown for gamepad input only while the storylet panel is the controller service's
        /// active panel.
        /// </summary>
        private void ToggleFooterButton()
        {
            if (_footerButton != null)
            {
                _footerButton.SetActive(!_gameState.GamepadActive.Value);
            }

            if (_storyletPanel != null && !_storyletPanel.Equals(null))
            {
                if (!_gameState.GamepadActive.Value)
                {
                    _storyletPanel.ShowTips(false);
                }

                if (_gameState.GamepadActive.Value && _controllerService.IsActivePanel(PanelType.Storylet))
                {
                    _storyletPanel.ShowTips(true);
                }
            }
        }

#endregion
        
        #region Branch Methods
        
        /// <summary>
        /// Plays out the chosen branch. Logging is set first to lock the footer, the selection is
        /// dropped, and the chosen branch's rect and its y become the scroll anchor on the
        /// in-presenter. The branches to remove form a deferred query over the old list that is
        /// re-evaluated on each enumeration; it stays consistent because _currentBranches now
        /// points at a fresh list and the old one is not changed.
        /// </summary>
        public void ClearBranchesThenGoToBranch(int branchId, IBranchPresenter branchPres, bool twistend)
        {
            _gameState.PanelCurrentlyLogging.SetValueAndForceNotify(true);

            _runtimeInputHandler.SetFirstSelected(null);
            _runtimeInputHandler.HardDeselect();
            
            _storyletInPresenter.HeightOfSelectedBranch = branchPres.Trans.rect.y;
            _storyletInPresenter.SelectedBranch = branchPres.Trans;
            branchPres.LoggedBranch();

            var old = _currentBranches;
            _currentBranches = new List<IBranchPresenter>();
            // selectedBranchIndex is the chosen branch's position among all branches; below, it is
            // compared with positions in the removed sequence.
            var selectedBranchIndex = old.IndexOf(branchPres);
            var branchesToRemove = old.Where(x => x.ReturnBranch() != branchId);
            

            // Normal branches defer the removal animation to FinishClearingBranches, which runs
            // after any challenge result. Twist branches resolve at once and animate the removal
            // here.
            if (!twistend)
            {
                GoToBranch(branchId, branchPres, branchesToRemove, selectedBranchIndex);
            }
            else
            {
                // GoToTwist builds the result screen before the other branches animate away.
                GoToTwist(branchId);
                _storyletInPresenter.ForceLayoutUpdate = true;

                var i = 0;
                // Example: branches A, B, C and D with C chosen give a selectedBranchIndex of 2
                // and the removed sequence A, B, D with i = 0, 1, 2. A and B lie above C and each
                // write HeightOfRemovedBranches, so B's value remains; D is marked for removal.
                foreach (var branch in branchesToRemove)
                {
                    //We need to consider which branches were ABOVE the selected branch, so it knows what needs to be covered with the parent
                    if (i >= selectedBranchIndex && _storyletInPresenter != null)
                        branch.MarkedForRemoval = true;
                    else
                        _storyletInPresenter.HeightOfRemovedBranches = branch.Trans.rect.y;

                    branch.RemoveHeightRestriction();

                    // The animator is enabled and moved from slide-in to its Remove trigger to
                    // play the slide-out.
                    branch.BranchSlideInAnimator.enabled = true;
                    branch.BranchSlideInAnimator.SetBool("SlideIn", false);
                    branch.BranchSlideInAnimator.SetTrigger("Remove");
                    i++;
                }


                // WaitForLayoutToFinish collapses the removed branches and clears the logging flag
                // about 1.7 seconds later.
                Observable.FromCoroutine(() => WaitForLayoutToFinish(1.4f, branchesToRemove))
                    .Subscribe();
            }
                
        }

        /// <summary>
        /// Runs the same removal animation as the twist path in ClearBranchesThenGoToBranch. It is
        /// the callback after a challenge result, or it runs straight after GoToBranch when there
        /// is no result to show.
        /// </summary>
        private void FinishClearingBranches(IEnumerable<IBranchPresenter> branchesToRemove, int selectedBranchIndex)
        {
            _storyletInPresenter.ForceLayoutUpdate = true;

            var i = 0;
            foreach (var branch in branchesToRemove)
            {
                //We need to consider which branches were ABOVE the selected branch, so it knows what needs to be covered with the parent
                if (i >= selectedBranchIndex && _storyletInPresenter != null)
                    branch.MarkedForRemoval = true;
                else
                    _storyletInPresenter.HeightOfRemovedBranches = branch.Trans.rect.y;

                branch.RemoveHeightRestriction();

                branch.BranchSlideInAnimator.enabled = true;
                branch.BranchSlideInAnimator.SetBool("SlideIn", false);
                branch.BranchSlideInAnimator.SetTrigger("Remove");
                i++;
            }


            Observable.FromCoroutine(() => WaitForLayoutToFinish(1.4f, branchesToRemove))
                .Subscribe();
        }

        /// <summary>
        /// Times the branch collapse in unscaled time. At 0.4 seconds, once the first branch has
        /// slid out, one DOTween sequence shrinks every removed branch's container to zero height
        /// over one second with InOutCubic easing, ignoring time scale. When the duration ends,
        /// layout is finalized and any result screen fades in; logging ends 0.3 seconds later. With
        /// a duration of 1.4, the flag clears after about 1.7 seconds.
        /// </summary>
        private IEnumerator WaitForLayoutToFinish(float duration, IEnumerable<IBranchPresenter> branchesToRemove)
        {
            var cur = 0f;
            var tweenStarted = false;

            while (cur < duration)
            {
                cur += Time.unscaledDeltaTime;

                //This delay is to wait for the first branch to finish sliding out
                if (cur >= 0.4f && !tweenStarted)
                {
                    var sequence = DOTween.Sequence();

                    //Since there's a delay in shrinking off-screen branches, we use the target height, not the real time height
                    foreach (var branch in branchesToRemove)
                    {
                        // Containers already destroyed are skipped; the x size is kept, so only
                        // the height shrinks.
                        if (branch.ContainerRect != null && !branch.ContainerRect.Equals(null))
                        {
                            var tween = branch.ContainerRect.DOSizeDelta(new Vector2(branch.ContainerRect.sizeDelta.x, 0), 1f);
                            sequence.Join(tween);
                        }
                    }

                    sequence.SetEase(Ease.InOutCubic)
                        .easePeriod = 1f;

                    sequence.SetUpdate(true);

                    tweenStarted = true;
                }

                yield return null;
            }

            StopLayoutUpdate();

            if (_endPresenter != null)
            {
                _endPresenter.FadeIn();
            }

            var secondDelay = 0.3f;
            var curTwo = 0f;

            while (curTwo < secondDelay)
            {
                curTwo += Time.unscaledDeltaTime;
                yield return null;
            }

            _gameState.PanelCurrentlyLogging.SetValueAndForceNotify(false);
        }

        /// <summary>
        /// Finishes layout on one presenter: the previous in-presenter if a twist or link replaced
        /// the current one, after which it is forgotten, otherwise the current one. Clearing
        /// ForceLayoutUpdate and calling LogStoryletIn ends its live layout.
        /// </summary>
        private void StopLayoutUpdate()
        {
            if (_previousInPresenter != null && !_previousInPresenter.Equals(null))
            {
                _previousInPresenter.ForceLayoutUpdate = false;
                _previousInPresenter.LogStoryletIn();
                _previousInPresenter = null;
            }

            else if (_storyletInPresenter != null && !_storyletInPresenter.Equals(null))
            {
                _storyletInPresenter.ForceLayoutUpdate = false;
                _storyletInPresenter.LogStoryletIn();
            }
        }

		/// <summary>
		/// Asks the service to take the branch. Non-empty content means challenge results to show:
		/// the branch presenter plays them in a coroutine, then calls EndStorylets, or ShowTwists
		/// when the event has twists, along with FinishClearingBranches. With no results, the next
		/// screen is chosen directly.
		/// </summary>
		public void GoToBranch(int branchId, IBranchPresenter branchPres, IEnumerable<IBranchPresenter> branchesToRemove, int selectedBranchIndex)
        {
            var result = _storyletService.TryGoToBranch(branchId);
            if (result.Content.Any())
            {
                if (!_storyletService.AtEventHasTwists())
                {
                    Observable.FromCoroutine(() => branchPres.ShowChallengeResult(result.Content, result.IsCompromisedSuccess, EndStorylets, FinishClearingBranches, branchesToRemove, selectedBranchIndex)).Subscribe();
                }
                else //if had twists
                {
                    Observable.FromCoroutine(() => branchPres.ShowChallengeResult(result.Content, result.IsCompromisedSuccess, ShowTwists, FinishClearingBranches, branchesToRemove, selectedBranchIndex)).Subscribe();
                }
            }
            else
            {
                if (_storyletService.AtEventLinksDirectly())
                {
                    // A branch that links straight on ends the event and lifts any lock before
                    // showing the linked event. _endPresenter is dropped so the linked display
                    // keeps the old in-presenter as its scroll anchor and no stale result screen
                    // fades in.
                    _endPresenter = null;
                    _storyletService.EndEvent();
                    if (_gameState.CannotChangeStorylet.Value)
                    {
                        _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);
                    }
                    GoToLinkedIn(_characterService.CurrentCharacter.AtEvent.Id);
                }
                else if (!_storyletService.AtEventHasTwists())
                    EndStorylets();
                else
                {
                    _endPresenter = null;
                    ShowTwists();
                }
                    
                // On this path removal starts at once, after the next screen has been built.
                FinishClearingBranches(branchesToRemove, selectedBranchIndex);
            }

        }

        /// <summary>
        /// Takes the twist branch and shows its result. Throws ArgumentException when the current
        /// event has no twists, since there is nothing to resolve.
        /// </summary>
        public void GoToTwist(int twistBranchId)
        {
            if (_storyletService.AtEventHasTwists())
            {
                _storyletService.TryGoToBranch(twistBranchId);
                EndTwist();
            }
            else
            {
                throw new ArgumentException("Should be going to Twist, but no twists were found on the event. TwistBranchId: " + twistBranchId);
            }
            
        }
        #endregion

        #region Result Presentation

        /// <summary>
        /// Fetches the result event (Key) and its messages (Value) and shows them; a failed fetch
        /// leaves the screen unchanged. EndTwist does the same.
        /// </summary>
        public void EndStorylets()
		{
            var result = _storyletService.GetResultEventAndMessages();
            if (!result.IsSuccess)
                return;
			
            showStoryletEnd(result.Content.Key, result.Content.Value);
        }

        public void EndTwist()
        {
            var result = _storyletService.GetResultEventAndMessages();
            if (!result.IsSuccess)
                return;

            showStoryletEnd(result.Content.Key, result.Content.Value);
        }

        private void VictorySetup(EventPresentation theEvent, IEnumerable<IResultPresentation> messages)
        {
            // Builds the end-game presenter on the director's title screen with the final event
            // and its messages.
            var victoryPresenter = _endGamePresenterFactory.Create(Director.TitleScreen);
            victoryPresenter.Initialize(theEvent, messages);
        }

        /// <summary>
        /// Shows the result of a played branch. Exotic effects are processed first, because the
        /// victory, instant, game-end and return effects checked afterwards come from the effect
        /// service. Victory and instant effects end the storylet and return without a result
        /// screen. Otherwise a result presenter and a footer are built, and the footer's action
        /// depends on the effects and on any linked event.
        /// </summary>
        private void showStoryletEnd(EventPresentation theEvent, IEnumerable<IResultPresentation> messages)
        {
            _achievementService.StoryletEndAchievements();
            if (!string.IsNullOrEmpty(theEvent.ExoticEffects))
            {
                _exoticEffectService.ProcessExoticEffectsString(theEvent.ExoticEffects, this);
            }

            if (!string.IsNullOrEmpty(theEvent.ExoticEffects) && theEvent.ExoticEffects.Contains(VICTORY))
            {
                // Victory stops must-event checks, ends the storylet and crossfades over one
                // second into the victory screen.
                _gameState.IsEligibleForMustEvent = false;
                _gameState.InVictoryScreen = true;
                EndStorylet();
                Director.Crossfade(1f, () =>
                {
                    VictorySetup(theEvent,messages);
                });
                return;
            }
            else if (_exoticEffectService.ReturnInsantEffect() != null)
            {
                EndStorylet();
                _exoticEffectService.ReturnInsantEffect().Invoke();
                return;
            }

            _endPresenter = _storyletEndFactory.Create(StoryletPanel.GetContent());
            _endPresenter.Initialize(theEvent, messages);

            ClearFooterButton();
            _footerButton = _buttonFactory.Create(StoryletPanel.GetButtonContainer());

            if (_gameState.PanelCurrentlyLogging.Value)
            {
                _footerButton.SetButtonInteractable(false);
            }

            if (_exoticEffectService.ReturnGameEndEffect() != null)
            {
                // With a game-end effect, the footer and back input both run it. The player is
                // locked in but keeps the back button, which shows the effect's text.
                _gameState.IsEligibleForMustEvent = false;
                _footerButton.WhenClickButton.Subscribe(x =>
                {
                    _exoticEffectService.ReturnGameEndEffect().Invoke();
                });
                _footerButton.ButtonText = _exoticEffectService.ReturnGameEndText();
                _gamepadNavService.DisableSelectButton();
                _gamepadNavService.SetInfoButtonVisibility(false);
                CantChangeStoryletKeepBackButton();
                _gamepadNavService.SetBackText(_exoticEffectService.ReturnGameEndText());
                SetBackAction(ControllerEndGame);
                _firstSelected = _footerButton.Button.gameObject;
                _controllerService.StoreFirstSelectable(PanelType.Storylet, _footerButton.Button.gameObject);
                _achievementService.EndGameAchievements();
            }
            else if (_exoticEffectService.ReturnReturnAction() != null)
            {
                // With a return action, the footer ends the storylet and runs the action.
                // _preventDispose is cleared first so DeactivateThenDispose inside EndStorylet is
                // not skipped.
                _gameState.IsEligibleForMustEvent = false;
                _footerButton.WhenClickButton.Subscribe(x =>
                {
                    _preventDispose = false;
                    EndStorylet();
                    _exoticEffectService.ReturnReturnAction().Invoke();
                });
                _footerButton.ButtonText = "Return home...";
            }
            else
            {
                // Normal results refresh whether a must event is pending, which
                // DeactivateThenDispose uses to schedule a re-check after the panel closes.
                _gameState.IsEligibleForMustEvent = _storyletService.CheckForPendingMustEvent().IsSuccess;
            

                if (theEvent.HasLinkedEvent)
                {
                    // Only a twist result sets linkedEventId, and its branch's twist link replaces
                    // the character's current event. For example, a twist link id of 42 stores 42
                    // and wires the footer and gamepad select to that event. A non-twist result
                    // keeps 0 and continues with the event's own link.
                    var linkedEventId = 0;
                    if (theEvent.IsTwistResult)
                    {
                        _characterService.CurrentCharacter.AtEvent = _storyletService.ReturnTwistLinkingEvent(theEvent.ParentBranch.TwistLinkToEventId);
                        linkedEventId = theEvent.ParentBranch.TwistLinkToEventId;
                    }

                    if (linkedEventId > 0)
                    {
                        _linkedEventId = theEvent.ParentBranch.TwistLinkToEventId;
                        _footerButton.WhenClickButton.Subscribe(x =>
                        {
                            EndTwistStoryletAndGoToLinked(theEvent.ParentBranch.TwistLinkToEventId);
                        });
                        _runtimeInputHandler.SetSelectAction(ControllerMoveToLinkedEvent);
                    }
                    else
                    {
                        _footerButton.WhenClickButton.Subscribe(x =>
                        {
                            EndStoryletAndGoToLinked();
                        });
                        _runtimeInputHandler.SetSelectAction(EndStoryletAndGoToLinked);
                    }

                    _footerButton.ButtonText = "Continue...";
                    _gamepadNavService.SetSelectText("Continue...");
                    // Linked results must be followed: back is disabled and the back action
                    // becomes the no-op.
                    _gamepadNavService.DisableBackButton();
                    _gamepadNavService.SetInfoButtonVisibility(false);
                    ClearBackAction();
                }
                else
                {
                    // Unlinked results close through EndStorylet, either from the "Onwards!"
                    // footer or from the back input.
                    _footerButton.WhenClickButton.Subscribe(x =>
                    {
                        EndStorylet();
                    });
                    _footerButton.ButtonText = "Onwards!";
                    _gamepadNavService.SetBackText("Return");
                    _gamepadNavService.DisableSelectButton();
                    _gamepadNavService.SetInfoButtonVisibility(false);
                    SetBackAction(EndStorylet);
                }
            }
            
            // Syncs the new footer and tips with the current input device.
            ToggleFooterButton();
            

            _storyletService.EnteredResultEvent();

            var targetY = 0f;
            //for Image layout preventing scroll

            var diffY = StoryletPanel.ScrollRect.transform.InverseTransformPoint(_storyletInPresenter.DescriptionRect.position).y;
            // Applies the same scroll rule as DisplayLinkedStoryletIn, using the current
            // in-presenter's description and selected branch. The result presenter's height is
            // passed on, and ScrollToRect adds 30 to the branch y when that height is positive.
            if (diffY > _storyletInPresenter.DescriptionRect.rect.height)
            {
                targetY = _storyletInPresenter.DescriptionRect.position.y + _storyletInPresenter.HeightOfSelectedBranch + 30;
            }

            Observable.FromCoroutine(() => ScrollToRect(1.2f, 0.3f, _storyletInPresenter.SelectedBranch, _endPresenter.ReturnHeight(), targetY))
                .Subscribe();
        }

        /// <summary>
        /// Waits delay seconds of unscaled time for layout to settle. An explicit target above 0 is
        /// tweened to over 0.5 seconds once 0.7 seconds have passed, which happens only when delay
        /// exceeds 0.7. Otherwise, after the delay, it tweens to rect's y, plus 30 when
        /// additionalHeight is positive, over speed seconds. Example: a delay of 1.2 with target
        /// 280 starts the tween at about 0.7 seconds, while a delay of 0.5 ignores the target.
        /// Logging ends 0.3 seconds after the delay.
        /// </summary>
        private IEnumerator ScrollToRect(float delay, float speed, RectTransform rect, float additionalHeight = 0f, float target = 0f)
        {
            //Wait Until after any layout changes have happened
            var cur = 0f;
            var adjusted = false;

            while (cur < delay)
            {
                cur += Time.unscaledDeltaTime;

                if (cur > 0.7f && !adjusted && target > 0f)
                {
                    SetupTween(StoryletPanel.ScrollRect.TweenToNewAnchoredPosition(StoryletPanel.ScrollRect.TargetAnchoredVerticalPosition(target), 0.5f));
                    adjusted = true;
                }

                yield return null;
            }

            if (!adjusted)
            {
                if (rect == null)
                {
                    Debug.Log("Rect null!");
                }
                else
                {
                    var yTarget = rect.position.y;

                    if (additionalHeight > 0)
                    {
                        yTarget += 30;
                    }

                    SetupTween(StoryletPanel.ScrollRect.TweenToNewAnchoredPosition(StoryletPanel.ScrollRect.TargetAnchoredVerticalPosition(yTarget), speed));
                }
            }

            var secondDelay = 0.3f;
            var curTwo = 0f;

            while (curTwo < secondDelay)
            {
                curTwo += Time.unscaledDeltaTime;
                yield return null;
            }

            _gameState.PanelCurrentlyLogging.SetValueAndForceNotify(false);
        }

        /// <summary>
        /// Null tweens are ignored. The tween and its wrapping sequence both run in the normal
        /// update with independent update on, so they play even when Time.timeScale is 0.
        /// </summary>
        public void SetupTween(Tweener tween)
        {
            if (tween == null)
            {
                return;
            }
            
            tween.SetUpdate(UpdateType.Normal, true);

            var sequence = DOTween.Sequence();
            sequence.SetUpdate(UpdateType.Normal, true);
            sequence.Append(tween);
            sequence.Play();
        }

        /// <summary>
        /// Gamepad select for a twist link. The select action is removed first so further presses
        /// do nothing, then the id stored by showStoryletEnd is followed. An id of 0 means none was
        /// stored, and only a log is written.
        /// </summary>
        private void ControllerMoveToLinkedEvent()
        {
            _runtimeInputHandler.SetSelectAction(null);
            if (_linkedEventId > 0)
            {
                EndTwistStoryletAndGoToLinked(_linkedEventId);
            }
            else
            {
                Debug.Log("Twist Id Empty");
            }
        }

        /// <summary>
        /// Gamepad back on a game-end result: clears the stored back action and runs the effect.
        /// </summary>
        private void ControllerEndGame()
        {
            _controllerService.ClearStoryletBackAction();
            _exoticEffectService.ReturnGameEndEffect().Invoke();
        }

        /// <summary>
        /// Ends the current event. The lock is lifted before DeactivateThenDispose so
        /// DisposePresenter is not refused. When docked, the panel crossfades back to the available
        /// list; when undocked, it closes.
        /// </summary>
        public void EndStorylet()
        {
            _controllerService.ClearStoryletBackAction();
            if (_footerButton != null)
            {
                _footerButton.DeactivateButton();
            }

            if (_gameState.CannotChangeStorylet.Value)
            {
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);
            }

        _storyletService.EndEvent();

            if (_gameState.IsDocked.Value)
            {
                SwitchContent(AvailableStorylets, false, false);
            }
            else
            {
                DeactivateThenDispose();
            }
            
        }

        /// <summary>
        /// Follows the event's own link. It clears the gamepad select action and lifts any lock,
        /// then marks the panel logging so the footer stays off until scrolling ends. Finally it
        /// ends the event in the service and shows the linked event in place.
        /// </summary>
        private void EndStoryletAndGoToLinked()
        {
            _runtimeInputHandler.SetSelectAction(null);
            if (_footerButton != null)
            {
                _footerButton.DeactivateButton();
            }

            if (_gameState.CannotChangeStorylet.Value)
            {
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);
            }

            _gameState.PanelCurrentlyLogging.SetValueAndForceNotify(true);
            _storyletService.EndEvent();
            DisplayLinkedStoryletIn(true);
        }

        /// <summary>
        /// Follows a twist link. The service ends the twist result, then the character's current
        /// event is set to the linking event for goToEventId before the linked display reads it.
        /// </summary>
        private void EndTwistStoryletAndGoToLinked(int goToEventId)
        {
            _gameState.PanelCurrentlyLogging.SetValueAndForceNotify(true);
            if (_footerButton != null)
            {
                _footerButton.DeactivateButton();
            }

            if (_gameState.CannotChangeStorylet.Value)
            {
                _gameState.CannotChangeStorylet.SetValueAndForceNotify(false);
            }
            _storyletService.EndTwistResultEventAndGoToLinked();
            _characterService.CurrentCharacter.AtEvent = _storyletService.ReturnTwistLinkingEvent(goToEventId);

            DisplayLinkedStoryletIn(true);
        }
        #endregion

        /// <summary>
        /// Created on first access under the director's notifications. Its disabled state follows
        /// CannotChangeStorylet, so the notifier cannot be used while the player is locked in a
        /// must event.
        /// </summary>
        public INotifierPresenter StoryletNotification
        {
            get
            {
                if (_storyletNotification == null)
                {
                    _storyletNotification = _notificationPresenterFactory.Create(Director.Notifications);

                    _gameState.CannotChangeStorylet.BindTriggers(() =>
                        {
                            _storyletNotification.Disabled = true;
                        },
                        () =>
                        {
                            _storyletNotification.Disabled = false;
                        });
                }
                return _storyletNotification;
            }
        }

		/// <summary>
		/// Removes the main panel from the director and clears the storylet panel's contents if it
		/// still exists. The field is then nulled, so the next StoryletPanel access builds a new
		/// panel.
		/// </summary>
		public void ClearPanel(bool keepSecondary)
		{
			Director.ClearPassedPanel(PanelOrder.MainPanel);

			if (_storyletPanel != null && !_storyletPanel.Equals(null))
			{
				StoryletPanel.ClearContents();
			}

			_storyletPanel = null;
		}

	    /// <summary>
	    /// Clears the director's side panel. Reading StoryletPanel right after nulling the field
	    /// runs CreatePanel, so a new main storylet panel is built, registered and paused on, then
	    /// emptied.
	    /// </summary>
	    public void ClearPanelForOfficer(PanelOrder officersPanel)
	    {
			Director.ClearPassedPanel(PanelOrder.SidePanel);
			_storyletPanel = null;
			StoryletPanel.ClearContents();
		}

		/// <summary>
		/// Builds and wires the main storylet panel. The field is assigned before anything else, so
		/// the StoryletPanel reads below return it instead of calling CreatePanel again.
		/// </summary>
		private void CreatePanel()
		{
			_storyletPanel = _panelFactory.Create(Director.MainPanel);
			_storyletPanel.Init();

            // Subscriptions made for an earlier panel are disposed so their close-control handlers
            // stop reacting.
            if (_disposables.Count > 0)
            {
                _disposables.ForEach(x =>
                {
                    x.Dispose();
                });
            }
            else
            {
                _disposables = new List<IDisposable>();
            }
		    // The close control is disabled while CannotChangeStorylet is true and enabled again
		    // when it becomes false.
		    _disposables.Add( _gameState.CannotChangeStorylet.Where(x => x)
                .Subscribe(y =>
                {
                    if(_storyletPanel != null)
                        _storyletPanel.CloseDisabled(true);
                }));
		    _disposables.Add(_gameState.CannotChangeStorylet.Where(x => !x)
                .Subscribe(y =>
                {
                    if (_storyletPanel != null)
                        _storyletPanel.CloseDisabled(false);
                }));

            StoryletPanel.SetHasSecondary(true);
		    StoryletPanel.SetToggleFunctions(Show, DeactivateThenDispose);
            StoryletPanel.OnCloseClick.Subscribe(x =>
            {
                DeactivateThenDispose();
            });
            // Back closes the panel unless the player is locked in or a modal is open. In
            // character progression, the close is stored as that screen's previous back action
            // instead.
            if (!_gameState.CannotChangeStorylet.Value && !_gameState.InModal)
            {
                if (_gameState.InCharacterProgression.Value)
                {
                    _characterProgressionController.StorePreviousBackAction(DeactivateThenDispose);
                }
                else
                {
                    SetBackAction(DeactivateThenDispose);
                }
            }
            // Every new panel is registered with the director and pauses the game;
            // DisposePresenter unpauses once no panels remain.
            Director.StorePanel(_storyletPanel, PanelOrder.MainPanel);
			_gameState.GamePaused.SetValueAndForceNotify(true);

            _gamepadNavService.CreateGamepadNavInfo(StoryletPanel.OldContainer, true, false, false, true, false, true, false, false);
            _gamepadNavService.SetMoreInfoText("More Info");

            // The controller service receives Activate and Deactivate for focus changes. Activate
            // also runs now to show tips and set the selectable.
            _controllerService.StorePanel(PanelType.Storylet, Activate, Deactivate);

            Activate();
            var indexController = _controllerService.ReturnIndexController();
            if (indexController != null && !indexController.Equals(null))
            {
                _controllerService.BindActionToPanel(PanelType.Storylet, ControlOption.Scout, indexController.AreaListToggle);

                // When docked, an expanded area list in the index is collapsed as the panel opens;
                // the scout input toggles the list.
                if (_gameState.IsDocked.Value && indexController.AreaListExpanded())
                {
                    indexController.AreaListToggle();
                }
            }
            // The UI cancel input closes the panel, subject to _preventDispose.
            _controllerService.BindActionToPanel(PanelType.Storylet, ControlOption.UICancel, DeactivateThenDispose);
        }

        /// <summary>
        /// Shows gamepad tips when a gamepad is active, and points the controller service's
        /// selection at the storylet panel.
        /// </summary>
        private void Activate()
        {
            if (_storyletPanel != null && !_storyletPanel.Equals(null) && _gameState.GamepadActive.Value)
            {
                _storyletPanel.ShowTips(true);
            }
            _controllerService.SetSelectableFor(PanelType.Storylet);
        }

        private void Deactivate()
        {
            if (_storyletPanel != null && !_storyletPanel.Equals(null) && _gameState.GamepadActive.Value)
            {
                _storyletPanel.ShowTips(false);
            }
        }

        public void ForceFirstSelected()
        {
        }

        /// <summary>
        /// Replaces the panel's content. When instant is set, it clears the panel and builds the
        /// new content in the same frame, and endAction is not run. Otherwise CrossfadePanel fades
        /// out, builds, fades in and then runs endAction.
        /// </summary>
        public void SwitchContent(Action contentGeneration, bool instant, bool keepSecondary, Action endAction = null)
		{
			if (instant)
			{
			    ClearPanel(keepSecondary);
				contentGeneration.Invoke();
			}
			else
			{
				Observable.FromCoroutine(() => CrossfadePanel(contentGeneration, keepSecondary, endAction))
					.Subscribe();
			}
		}

		/// <summary>
		/// Fades the panel to alpha 0 over 0.2 seconds, clears it, runs midpointAction and fades
		/// the new panel back to alpha 1. The timer advances by Time.fixedDeltaTime each frame, so
		/// each fade lasts a fixed number of frames: with a fixedDeltaTime of 0.02, that is 10
		/// frames each way.
		/// </summary>
		private IEnumerator CrossfadePanel(Action midpointAction, bool keepSecondary, Action endAction = null)
		{
			//Fade Out
			var count = 0f;
			var fadeTime = 0.2f;

			while (count < fadeTime)
			{
				// Reading StoryletPanel builds a panel when the field is null, so this check ends
				// the fade early only for a panel that reports itself equal to null.
				if (StoryletPanel == null || StoryletPanel.Equals(null))
				{
					count = fadeTime;
				}
				else
				{
					count += Time.fixedDeltaTime;
					StoryletPanel.SetAlpha(Mathf.Lerp(1f, 0f, count / fadeTime));
				}

				yield return null;
			}

		    ClearPanel(keepSecondary);

			// midpointAction builds into the new panel created on its first StoryletPanel read,
			// which is the panel faded in below.
			midpointAction.Invoke();

			//Fade In
			count = 0f;

			while (count < fadeTime)
			{
				if (StoryletPanel == null || StoryletPanel.Equals(null))
				{
					count = fadeTime;
				}
				else
				{
					count += Time.fixedDeltaTime;
					StoryletPanel.SetAlpha(Mathf.Lerp(0f, 1f, count / fadeTime));
				}

				yield return null;
			}

			if (endAction != null)
				endAction.Invoke();
		}

        /// <summary>
        /// Installs the action for both the runtime input and controller back handling, and allows
        /// DeactivateThenDispose again.
        /// </summary>
        private void SetBackAction(Action action)
        {
            _runtimeInputHandler.SetBackAction(action);
            _controllerService.StoryletBackAction(action);
            _preventDispose = false;
        }

        /// <summary>
        /// Installs the no-op Dummy for both back paths and blocks DeactivateThenDispose until
        /// SetBackAction runs again.
        /// </summary>
        private void ClearBackAction()
        {
            _runtimeInputHandler.SetBackAction(Dummy);
            _controllerService.StoryletBackAction(Dummy);
            _preventDispose = true;
        }

        private void Dummy()
        {
            
        }

        /// <summary>
        /// Bound to PanelCurrentlyLogging in Init. It changes only interactability and leaves
        /// visibility to ToggleFooterButton.
        /// </summary>
        private void FooterActive(bool active)
        {
            if (_footerButton != null && !_footerButton.Equals(null))
                _footerButton.Button.interactable = active;
        }

        /// <summary>
        /// Passed as the panel's show toggle in CreatePanel; it has no effect.
        /// </summary>
        private void Show()
        {
            
        }

        private void Hide()
        {
            
        }
	}
}
