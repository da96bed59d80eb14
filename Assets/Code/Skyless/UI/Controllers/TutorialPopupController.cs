/*
 * Shows and manages one tutorial advice popup that collects tips as they arrive. The player can
 * hide it, switch tutorials off, or move gamepad focus into it to scroll. DisplayWindow builds the
 * presenter on first use, wiring its two footer buttons and the Scout and ToggleTipBox keys, and
 * later calls only reactivate it. Focus lives in the shared IGameState.FocusedOnTutorial flag,
 * which FocusToggle flips while saving and restoring the previous UI selection. Closing only hides
 * the presenter, while disabling also disposes it so the next display rebuilds everything.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Enums;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Tutorial;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class TutorialPopupController : Controller, ITutorialPopupController
    {
        readonly IPresenterFactory<ITutorialPopupPresenter> _tutorialPopupPresenterFactory;
        readonly IPresenterFactory<ITutorialTipPresenter> _tipPresenterFactory;
        readonly IPresenterFactory<ITutorialToggleField> _toggleFactory;
        readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        readonly ICharacterObservable _characterObservable;
        readonly IRuntimeInputHandler _runtimeInputHandler;
        readonly IPlayerInput _playerInput;
        readonly IGameState _gameState;
        readonly ICharacterService _characterService;

        /// <summary>
        /// Holds the key-press subscriptions made in DisplayWindow so DisablePopup can dispose them
        /// with the presenter; the footer button subscriptions are not added here.
        /// </summary>
        private List<IDisposable> _disposable = new List<IDisposable>();

        public TutorialPopupController(IPresenterFactory<ITutorialPopupPresenter> tutorialPopupPresenterFactory, IPresenterFactory<ITutorialTipPresenter> tipPresenterFactory, IPresenterFactory<ITutorialToggleField> toggleFactory, IPresenterFactory<IMenuButtonPresenter> buttonFactory, ICharacterService characterService, IWellKnownQualityProvider wellKnownQualityProvider, ICharacterObservable characterObservable, IRuntimeInputHandler runtimeInputHandler, IPlayerInput playerInput, IGameState gameState)
        {
            _gameState = gameState;
            _playerInput = playerInput;
            _runtimeInputHandler = runtimeInputHandler;
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _tutorialPopupPresenterFactory = tutorialPopupPresenterFactory;
            _tipPresenterFactory = tipPresenterFactory;
            _toggleFactory = toggleFactory;
            _buttonFactory = buttonFactory;
            _characterService = characterService;
        }

        private bool _isFocused = false;

        public ITutorialPopupPresenter PopupPresenter { get => _presenter; set => _presenter = value; }
        ITutorialPopupPresenter _presenter;
        ITutorialToggleField _toggle;

        /// <summary>
        /// Registers this controller with the runtime input handler and binds ClosePopup to the
        /// return-to-title trigger on every call, then either builds the popup or, if a presenter
        /// already exists, shows it again.
        /// </summary>
        public void DisplayWindow()
        {
            _runtimeInputHandler.StorePopupContorller(this);
            _gameState.ReturningToTitleScreen.BindSingleTrigger(() => ClosePopup(), true);
            
            if(_presenter == null)
            {
                _presenter = _tutorialPopupPresenterFactory.Create(Director.TutorialPopup, String.Empty);
                _presenter.Init();

                IMenuButtonPresenter disableButtonPres = _buttonFactory.Create(_presenter.Footer, String.Empty);
                disableButtonPres.WhenClickButton.Subscribe(x =>
                {
                    DisablePopup();
                });
                disableButtonPres.ButtonText = "Disable\nAdvice";

                IMenuButtonPresenter closeButtonPres = _buttonFactory.Create(_presenter.Footer, String.Empty);
                closeButtonPres.WhenClickButton.Subscribe(x =>
                {
                    ClosePopup();
                });
                closeButtonPres.ButtonText = "Hide\nAdvice";

                // Scout only disables the popup while it has focus, because DisableButton checks
                // FocusedOnTutorial first.
                _disposable.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Scout).Subscribe(y =>
                {
                    DisableButton();
                }));

                _disposable.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.ToggleTipBox).Subscribe(y =>
                {
                    FocusToggle();
                }));

                // Re-applies the input-mode layout whenever gamepad use changes, then applies it
                // once now so the new popup matches the current mode.
                _gameState.GamepadActive.BindTriggers(() => GamepadUpdate(true), () => GamepadUpdate(false));
                GamepadUpdate(_gameState.GamepadActive.Value);
            }
            else
            {
                _presenter.SetActive(true);
            }
        }

        /// <summary>
        /// Mouse users get the footer buttons, and gamepad users get the unfocused hint instead. If
        /// the gamepad is dropped while the popup holds focus, FocusToggle releases focus and
        /// restores the earlier selection.
        /// </summary>
        public void GamepadUpdate(bool active)
        {
            if(_presenter != null)
            {
                _presenter.Footer.gameObject.SetActive(!active);
                _presenter.GPFocusedRoot.SetActive(false);
                _presenter.GPUnfocusedRoot.SetActive(active);

                if(!active && _gameState.FocusedOnTutorial)
                {
                    FocusToggle();
                }
            }
        }

        /// <summary>
        /// UI object that was selected before the popup took focus; it is restored when focus is
        /// released.
        /// </summary>
        GameObject prefocusSelected;
        /// <summary>
        /// Expects the presenter to exist. Focus is only taken while the popup is visible, and
        /// releasing it restores the saved selection. Afterwards at most one gamepad hint root is
        /// shown, and neither without a gamepad.
        /// </summary>
        public void FocusToggle()
        {
            if(!_gameState.FocusedOnTutorial)
            {
                if(_presenter.GetActive())
                {
                    _gameState.FocusedOnTutorial = true;
                    prefocusSelected = EventSystem.current.currentSelectedGameObject;
                    _runtimeInputHandler.SetSelected(_presenter.ScrollRect.gameObject);
                }
            }
            else
            {
                _gameState.FocusedOnTutorial = false;
                _runtimeInputHandler.SetSelected(prefocusSelected);
            }
            _presenter.GPFocusedRoot.SetActive(_gameState.FocusedOnTutorial && _gameState.GamepadActive.Value);
            _presenter.GPUnfocusedRoot.SetActive(!_gameState.FocusedOnTutorial && _gameState.GamepadActive.Value);
        }
        
        /// <summary>
        /// Acts only while the popup has focus, and releases focus first so the saved selection is
        /// back before the popup hides.
        /// </summary>
        public void CloseButton()
        {
            if(_gameState.FocusedOnTutorial)
            {
                FocusToggle();
                ClosePopup();
            }
        }

        public void DisableButton()
        {
            if(_gameState.FocusedOnTutorial)
            {
                FocusToggle();
                DisablePopup();
            }
        }

        /// <summary>
        /// The window must exist before the tip is added, since the tip is created under the
        /// presenter's TipsContainer. Making it the first sibling puts the newest tip at the top.
        /// </summary>
        public void DisplayTutorial(Game.Data.Tutorial tut)
        {
            DisplayWindow();

            ITutorialTipPresenter tipPres = _tipPresenterFactory.Create(_presenter.TipsContainer, String.Empty);
            tipPres.Header.text = tut.Header;
            tipPres.Body.text = tut.Description;

            tipPres.Trans.SetAsFirstSibling();
            
            SetupTween(_presenter.ScrollRect.TweenSnapToVertical(1f, 0.5f));
        }

        /// <summary>
        /// Null tweens are ignored. Both the tween and its wrapping sequence are set to independent
        /// update, so they run in the normal loop regardless of Time.timeScale, for example while
        /// the game is paused.
        /// </summary>
        public void SetupTween(DG.Tweening.Tweener tween)
        {
            if (tween == null) return;
            tween.SetUpdate(UpdateType.Normal, true);

            var seq = DG.Tweening.DOTween.Sequence();
            seq.SetUpdate(UpdateType.Normal, true);
            seq.Append(tween);
            seq.Play();
        }

        /// <summary>
        /// The same flag value is written to the current character's tutorial state and passed to
        /// the character observable.
        /// </summary>
        public void ToggleTutorials(bool toggle)
        {
            _characterService.CurrentCharacter.TutorialState.TutorialsDisabled = toggle;
            _characterObservable.TutorialsEnabledChange(toggle);
        }

        /// <summary>
        /// Turns tutorials off, disposes the key subscriptions and the presenter, and clears the
        /// field so the next DisplayWindow builds a new popup with fresh bindings.
        /// </summary>
        public void DisablePopup()
        {
            ToggleTutorials(true);

            foreach (var dispoable in _disposable)
            {
                dispoable.Dispose();
            }

            _presenter.Dispose();
            _presenter = null;
        }

        /// <summary>
        /// Only hides the popup; the presenter, its tips and subscriptions stay, so DisplayWindow
        /// can just reactivate it. With no presenter it does nothing.
        /// </summary>
        public void ClosePopup()
        {
            if (_presenter != null)
            {
                _presenter.SetActive(false);
            }
        }
    }
}
