/*
 * Creates and drives an on-screen gamepad prompt panel and a separate d-pad hint panel built from
 * presenter factories. CreateGamepadNavInfo builds the prompt, configures which buttons appear,
 * and subscribes to GameState.GamepadActive so the panel shows only while a gamepad is active. The
 * setters then change button visibility and labels on the most recently created prompt, doing
 * nothing if none exists or it compares equal to null. The d-pad panel has its own create and
 * destroy pair.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class GamepadNavService : IGamepadNavService
    {
        private readonly IPresenterFactory<IGamepadNavInfoPresenter> _gamepadNavPresenterFactory;
        private readonly IPresenterFactory<IDpadNavPresenter> _dpadNavPresenterFactory;
        private readonly IGameState _gameState;
        
        private IGamepadNavInfoPresenter _navButton;
        /// <summary>
        /// Holds the GamepadActive subscriptions; each CreateGamepadNavInfo call adds two.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();
        private IDpadNavPresenter _dpadNavPresenter;


        public GamepadNavService(IPresenterFactory<IGamepadNavInfoPresenter> gamepadNavPresenterFactory, IPresenterFactory<IDpadNavPresenter> dpadNavPresenterFactory, IGameState gameState)
        {
            _gamepadNavPresenterFactory = gamepadNavPresenterFactory;
            _dpadNavPresenterFactory = dpadNavPresenterFactory;
            _gameState = gameState;
        }

        /// <summary>
        /// Replaces _navButton with a new presenter on each call, so later setters act only on the
        /// newest one. SetGamepadNavActivity runs once directly and again from the subscriptions,
        /// since a UniRx ReactiveProperty pushes its current value to each new subscriber.
        /// </summary>
        public void CreateGamepadNavInfo(Transform container, bool updown, bool leftright, bool alldirections, bool select, bool moreinfo, bool back, bool jettison, bool titleScreen)
        {
            _navButton = _gamepadNavPresenterFactory.Create(container, string.Empty);
            _navButton.Init(updown, leftright, alldirections, select, moreinfo, back, jettison, titleScreen);
            SetGamepadNavActivity();

            // The two filtered subscriptions together fire on both true and false, and each
            // refreshes visibility from the current Value.
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => { SetGamepadNavActivity(); }));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => { SetGamepadNavActivity(); }));
        }

        public void ToggleQuantity(bool visible)
        {
            if (_navButton != null)
            {
                _navButton.ToggleQuantity(visible);
            }
        }

        public void DisableSelectButton()
        {
            // The Equals(null) test also skips a presenter that compares equal to null, as a
            // destroyed Unity object does, so the calls below never reach a dead object.
            if (_navButton != null && !_navButton.Equals(null))
            {
                _navButton.SelectObj.SetActive(false);
            }
        }
        
        public void DisableBackButton()
        {
            if (_navButton != null && !_navButton.Equals(null))
            {
                _navButton.BackObj.SetActive(false);
            }
        }

        public void SetInfoButtonVisibility(bool visible)
        {
            if (_navButton != null && !_navButton.Equals(null))
            {
                _navButton.InfoObj.SetActive(visible);
            }
        }

        public void SetSelectText(string text)
        {
            if (_navButton != null && !_navButton.Equals(null))
            {
                _navButton.SelectText.text = text;
            }
        }

        public void SetMoreInfoText(string text)
        {
            if (_navButton != null && !_navButton.Equals(null))
            {
                _navButton.MoreInfoText.text = text;
            }
        }
        
        public void SetBackText(string text)
        {
            if (_navButton != null && !_navButton.Equals(null))
            {
                _navButton.BackText.text = text;
            }
        }

        /// <summary>
        /// Returns early for a presenter that compares equal to null. The cast to IPresenter
        /// exposes its transform, so the whole game object is toggled to match GamepadActive before
        /// ReadyToAdjust is called.
        /// </summary>
        private void SetGamepadNavActivity()
        {
            if (_navButton.Equals(null)) return;
            ((IPresenter) _navButton).Trans.gameObject.SetActive(_gameState.GamepadActive.Value);
            _navButton.ReadyToAdjust();
        }
        
        
        /// <summary>
        /// The two hint labels are fixed as "Hide/Show" and "Interface Selection".
        /// </summary>
        public void CreateDpadNavInfo(RectTransform container)
        {
            _dpadNavPresenter = _dpadNavPresenterFactory.Create(container, string.Empty);
            _dpadNavPresenter.Init("Hide/Show", "Interface Selection");
        }
        
        /// <summary>
        /// Clears the presenter's subscriptions before destroying it, and expects CreateDpadNavInfo
        /// to have run first.
        /// </summary>
        public void DestroyDpadNavInfo()
        {
            _dpadNavPresenter.ClearDisposables();
            _dpadNavPresenter.Destroy();
        }
    }
}
