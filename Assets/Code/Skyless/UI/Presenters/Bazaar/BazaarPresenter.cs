/*
 * Runs the bazaar panel: it shows the currency and refresh notice and scrolls the item list from
 * player input. Initialize subscribes UpdateAxis to the input update stream; UpdateAxis turns
 * scroll input into a vertical speed. Update then moves the ScrollRect each frame and lets that
 * speed decay. OnDestroy ends the subscription.
 */
using System;
using Rewired;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Skyless.Assets.Code.Unity.Extensions.UI;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public class BazaarPresenter : Presenter, IBazaarPresenter
    {
        [Inject]
        private IControllerService _controllerService;
        [Inject] private IPlayerInput _playerInput;
        
        public ScrollRect ScrollRect;
        public TextMeshProUGUI CurrencyText;
        public TextMeshProUGUI AvailableText;
        public RectTransform Container;
        public RectTransform DeclineContainer;

        RectTransform IBazaarPresenter.Container => Container;

        RectTransform IBazaarPresenter.DeclineContainer => DeclineContainer;

        public override string PrefabPath => "Prefabs/UI/Views/Bazaar/Bazaar";
        
        private float _xSpeed;
        private float _ySpeed;
        private float _hPos;
        private float _vPos;

        private bool _dontMove;

        /// <summary>
        /// Up and Down are the speeds for partial stick input; UpSpeed2 and DownSpeed2 are used at
        /// full deflection.
        /// </summary>
        private float _speedMultiplier = 0.02f;
        public float Up = 0.005f;
        public float UpSpeed2 = 0.03f;
        public float Down = -0.005f;
        public float DownSpeed2 = -0.03f;

        private IDisposable _disposable;
        
        /// <summary>
        /// When timeUntilRefresh is 3 and majorDock is true, the notice reads "New prospects
        /// available in 3 days."; zero or less shows nothing. The scroll starts at normalized (1,
        /// 1), the top right.
        /// </summary>
        public void Initialize(string title, string description, int currency, int timeUntilRefresh, bool majorDock)
        {
            CurrencyText.text = currency.ToString();
            AvailableText.text = timeUntilRefresh > 0 ?
                $"New {(majorDock ? "prospects" : "bargains")} available in {timeUntilRefresh} days." : string.Empty;
            
            // This subscription stays active until OnDestroy disposes it.
            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);

            ScrollRect.normalizedPosition = new Vector2(1, 1);
        }

        public void UpdateCurrency(int currency)
        {
            CurrencyText.text = currency.ToString();
        }

        public void UpdateTitleAndDescription(string title, string description)
        {
        }
        
        /// <summary>
        /// Only UIScroll input counts. A velocity of 0.5 sets the speed to Up, and 1 or more sets
        /// it to UpSpeed2; negative values work the same way with Down and DownSpeed2. A velocity
        /// of exactly zero stops movement through _dontMove.
        /// </summary>
        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            if (controlVelocity.Option != ControlOption.UIScroll)
            {
                return;
            }
            
            if (controlVelocity.Velocity > 0 || controlVelocity.Velocity < 0)
            {
                _dontMove = false;
                _xSpeed = _xSpeed;
                if (controlVelocity.Velocity > 0)
                {
                    _ySpeed = controlVelocity.Velocity >= 1 ? UpSpeed2 : Up;
                }
                else
                {
                    _ySpeed = controlVelocity.Velocity <= -1 ? DownSpeed2 : Down;
                }
            }
            else
            {
                _dontMove = true;
                _xSpeed = _xSpeed;
                _ySpeed = _ySpeed;
            }
        }

        /// <summary>
        /// Runs only while the main panel is active and there is scroll input. It adds the speed to
        /// the normalized position and then eases the speed 10% toward zero. For example, 0.03
        /// becomes 0.027 on the next frame. Clamping keeps the position within 0 to 1 when the
        /// ScrollRect uses Clamped movement.
        /// </summary>
        private void Update()
        {
            if (!_controllerService.MainPanelActive())
            {
                return;
            }
            
            if (_dontMove)
            {
                return;
            }
            
            _hPos = ScrollRect.horizontalNormalizedPosition + _xSpeed;
            _vPos = ScrollRect.verticalNormalizedPosition + _ySpeed;

            _xSpeed = Mathf.Lerp(_xSpeed, 0, 0.1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0, 0.1f);

            if (ScrollRect.movementType == ScrollRect.MovementType.Clamped)
            {
                _hPos = Mathf.Clamp01(_hPos);
                _vPos = Mathf.Clamp01(_vPos);
            }

            ScrollRect.normalizedPosition = new Vector2(_hPos, _vPos);
        }

        public override void OnDestroy()
        {
            _disposable?.Dispose();
            base.OnDestroy();
        }
    }
}
