/*
 * Builds the footer toolbar and connects each footer button, and most matching keys, to the
 * controller for its panel. DisplayFooter creates the presenter and sets up click handlers,
 * keyboard subscriptions filtered by ControlOption, game-state watchers and an engine-problems
 * quality watcher. Most of these subscriptions go into one list, which is disposed when the footer
 * is hidden or displayed again. Key presses reach panels only through KeyPanelOpen, which drops
 * them while a blocking state is active. Button clicks call the controllers directly. Methods that
 * use _footerPresenter need DisplayFooter to have run first.
 */
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using System.Collections.Generic;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using IDisposable = System.IDisposable;
namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class FooterController : Controller, IFooterController
    {
        private readonly IPresenterFactory<IFooterPresenter> _footerPresenterFactory;
        private readonly IChartController _chartController;
        private readonly IHoldController _holdController;
        private readonly ICharacterProgressionController _charProgController;
        private readonly IPossessionsController _possessionsController;
        private readonly IProfileController _profileController;
        private readonly IJournalController _journalController;
        private readonly IOfficersController _officersController;
        private readonly IPauseMenuController _pauseMenuController;
        private readonly ICharacterObservable _characterObservable;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterService _characterService;
        private readonly IGameState _gameState;
        private readonly IUnityTime _unityTime;
        private readonly IUIRedrawService _redrawService;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IPlayerInput _playerInput;
        private readonly IRightHandPanelHeaderController _rightHandPanelHeaderController;
        private readonly ITutorialPopupController _tutorialPopupController;
        private IFooterPresenter _footerPresenter;

        /// <summary>
        /// Subscriptions created by DisplayFooter and SetupTriggerBind; DisposeOfObserables
        /// disposes them and starts a fresh list.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();

        public FooterController(IPresenterFactory<IFooterPresenter> footerPresenterFactory, IChartController chartController, IHoldController holdController,
            IPossessionsController possessionsController, IProfileController profileController, IJournalController journalController, 
            IOfficersController officersController, IPauseMenuController pauseMenuController, ICharacterObservable characterObservable,
            IWellKnownQualityProvider wellKnownQualityProvider, ICharacterService characterService, IGameState gameState, 
            IUnityTime unityTime, ICharacterProgressionController charProgressionController, IUIRedrawService redrawService, IGamepadNavService gamepadNavService,
            IRuntimeInputHandler runtimeInputHandler, IPlayerInput playerInput, IRightHandPanelHeaderController rightHandPanelHeaderController,
            ITutorialPopupController tutorialPopupController)
        {
            _tutorialPopupController = tutorialPopupController;
            _rightHandPanelHeaderController = rightHandPanelHeaderController;
            _footerPresenterFactory = footerPresenterFactory;
            _pauseMenuController = pauseMenuController;
            _holdController = holdController;
            _possessionsController = possessionsController;
            _profileController = profileController;
            _journalController = journalController;
            _officersController = officersController;
            _chartController = chartController;
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterService = characterService;
            _gameState = gameState;
            _unityTime = unityTime;
            _charProgController = charProgressionController;
            _redrawService = redrawService;
            _gamepadNavService = gamepadNavService;
            _runtimeInputHandler = runtimeInputHandler;
            _playerInput = playerInput;
            // Hands the chart controller this footer, before any footer UI exists.
            _chartController.SetFooter(this);
            _rightHandPanelHeaderController.SetupButtons();
        }

        /// <summary>
        /// Runs the action only when none of these is true: pause menu, storylet lock, gamepad
        /// active, debug screen, jettison modal, chart open, locomotive change. Otherwise the key
        /// press is silently dropped. Only keyboard shortcuts go through this check.
        /// </summary>
        private void KeyPanelOpen(System.Action action)
        {
            if (!_gameState.InPauseMenu.Value && !_gameState.CannotChangeStorylet.Value && !_gameState.GamepadActive.Value && !_gameState.InDebugScreen && !_gameState.InJettisonModal.Value && !_gameState.InChart && !_gameState.ChangingLocomotives)
            {
                action.Invoke();
            }
        }

        public void DisplayFooter()
        {
            // Drops subscriptions from an earlier call so that displaying the footer again does
            // not stack duplicate handlers.
            if (_disposables.Count > 0)
            {
                DisposeOfObserables();
            }
            // Paired with DestroyDpadNavInfo in HideFooterObject.
            _gamepadNavService.CreateDpadNavInfo(Director.Notifications);
            _footerPresenter = _footerPresenterFactory.Create(Director.Toolbar.transform, string.Empty);

            _footerPresenter.HoldButton.SetOnClick(() =>
            {
                _holdController.ToggleAndActivate();
            });
            // Adds two subscriptions that tie this button's interactable state to
            // CannotChangeStorylet.
            SetupTriggerBind(_footerPresenter.HoldButton);
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.HoldToggle).Subscribe(y =>
            {
                KeyPanelOpen(_holdController.ToggleAndActivate);
            }));

            _footerPresenter.ProfileButton.SetOnClick(() =>
            {
                _profileController.ToggleAndActivate();
            });
            SetupTriggerBind(_footerPresenter.ProfileButton);
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.ProfileToggle).Subscribe(y =>
            {
                KeyPanelOpen(_profileController.ToggleAndActivate);
            }));

            _footerPresenter.JournalButton.SetOnClick(() =>
            {
                _journalController.ToggleAndActivate();
            });
            SetupTriggerBind(_footerPresenter.JournalButton);
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.JournalToggle).Subscribe(y =>
            {
                KeyPanelOpen(_journalController.ToggleAndActivate);
            }));

            // The chart has only a click handler and trigger binding here; no keyboard shortcut is
            // subscribed for it.
            _footerPresenter.ChartButton.SetOnClick(() =>
            {
                _chartController.ToggleChart();
            });
            SetupTriggerBind(_footerPresenter.ChartButton);

            _footerPresenter.OfficersButton.SetOnClick(() =>
            {
                _officersController.ToggleAndActivate();
            });
            SetupTriggerBind(_footerPresenter.OfficersButton);
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.OfficersToggle).Subscribe(y =>
            {
                KeyPanelOpen(_officersController.ToggleAndActivate);
            }));


            // The menu button gets no trigger binding, so CannotChangeStorylet does not disable
            // it.
            _footerPresenter.MenuButton.SetOnClick(() =>
            {
                _pauseMenuController.PauseLogic();
            });

            // Redraws the UI each time the jettison modal flag emits false.
            _disposables.Add(_gameState.InJettisonModal.Where(x => x == false).Subscribe(y =>
            {
                _redrawService.UiRedraw();
            }));
            // Returning to the title screen tears the footer down, which also disposes this
            // subscription.
            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y =>
            {
                HideFooterObject();
            }));

            // Registers the hold button with the input handler as its bottom object.
            _runtimeInputHandler.SetBottomObj(_footerPresenter.HoldButton.gameObject);

            // Runs after the presenter exists, because it may open the progression panel.
            ReturningFromLegacyCheck();

            _footerPresenter.SetupTooltips();

            // Forwards each change in the engine-problems quality to EngineProblems, which drives
            // the animator and the heat-bar flag.
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.EngineProblems(), (y) =>
                {
                    EngineProblems(y);
                }));

            _footerPresenter.TutorialButton.SetOnClick(() =>
            {
                _tutorialPopupController.DisplayWindow();
            });

            SetupTriggerBind(_footerPresenter.TutorialButton);

            // Keeps the tutorial button's visibility matched to the character's setting; the call
            // below sets it once right away.
            _characterObservable.WhenTutorialsEnabledChange.Subscribe(x =>
            {
                UpdateTutorialButton();
            });

            UpdateTutorialButton();
        }



        /// <summary>
        /// The button is active only when tutorials are not disabled for the current character;
        /// needs both the presenter and a current character.
        /// </summary>
        public void UpdateTutorialButton()
        {
            _footerPresenter.SetTutorialButtonActive(!_characterService.CurrentCharacter.TutorialState.TutorialsDisabled);
        }

        /// <summary>
        /// Level 1 plays the warning animation and sets HeatBarHalved; level 0 plays the normal
        /// animation and clears it. Any other level, for example 2, changes nothing. The forced
        /// notify reaches subscribers even when the value is unchanged.
        /// </summary>
        private void EngineProblems(CharacterQPossession characterQPossession)
        {
            if (characterQPossession.Level == 1)
            {
                _footerPresenter.EngineProblemsAnimator.Play("EngineWarning");
                _gameState.HeatBarHalved.SetValueAndForceNotify(true);
            }

            if (characterQPossession.Level == 0)
            {
                _footerPresenter.EngineProblemsAnimator.Play("EngineNormal");
                _gameState.HeatBarHalved.SetValueAndForceNotify(false);
            }
        }

        /// <summary>
        /// Acts once per return from a legacy: the progression panel opens only when the effective
        /// LevelSpend is below the effective Level (for example 3 &lt; 5 opens it, 5 &lt; 5 does
        /// not). The flag is then cleared, so later calls do nothing.
        /// </summary>
        public void ReturningFromLegacyCheck()
        {
            if (_gameState.ReturningFromLegacy)
            {
                if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend()) < _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()))
                {
                    DisplayProgressionAfterLegacy();
                }

                _gameState.ReturningFromLegacy = false;
            }
        }

        private void DisplayProgressionAfterLegacy()
        {
            // Pauses the game before the progression panel is toggled on this footer's behalf.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _charProgController.Toggle(this);
        }

        /// <summary>
        /// Full teardown: nav info, then subscriptions, then the presenter. After this, methods
        /// that use _footerPresenter refer to a destroyed presenter until DisplayFooter runs again.
        /// </summary>
        public void HideFooterObject()
        {
            _gamepadNavService.DestroyDpadNavInfo();
            DisposeOfObserables();
            _footerPresenter.Destroy();
        }

        /// <summary>
        /// Unlike HideFooterObject, showing and soft hiding keep the presenter and every
        /// subscription alive.
        /// </summary>
        public void ShowFooterObject()
        {
            _footerPresenter.ShowFooterUIObject();
        }

        public void SoftHideFooter()
        {
            _footerPresenter.HideFooterUIObject();
        }

        /// <summary>
        /// Each button gets two filtered subscriptions: true disables it, false enables it. The
        /// button is captured by the lambdas.
        /// </summary>
        private void SetupTriggerBind(Button footerButton)
        {
            _disposables.Add(_gameState.CannotChangeStorylet.Where(x => x).Subscribe(y =>
            {
                footerButton.interactable = false;
            }));

            _disposables.Add(_gameState.CannotChangeStorylet.Where(x => !x).Subscribe(y =>
            {
                footerButton.interactable = true;
            }));
        }

        /// <summary>
        /// Disposes every stored subscription, then replaces the list rather than clearing it.
        /// </summary>
        private void DisposeOfObserables()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables = new List<IDisposable>();
        }

        public void UpdateChartButton()
        {

        }

        /// <summary>
        /// Both methods pass the count straight to the chart button; whether it is added or set is
        /// decided by the button's own methods.
        /// </summary>
        public void ChartNotificationAdd(int number)
        {
            _footerPresenter.ChartButton.UpdateNotification(number);
        }

        public void ChartNotificationSet(int number)
        {
            _footerPresenter.ChartButton.SetNotification(number);
        }
    }


}
