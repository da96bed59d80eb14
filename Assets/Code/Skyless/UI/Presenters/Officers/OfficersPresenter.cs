/*
 * Lets the player scroll the officers list with UIScroll input while the side panel is open, and
 * exposes its root transform and canvas group through IOfficersPresenter. Init stores the scroll
 * rect and subscribes UpdateAxis to player input. UpdateAxis sets a fixed vertical speed from the
 * sign of the input, and Update turns that speed into eased movement each frame. OnDestroy
 * disposes of the subscription.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Officers
{
    public class OfficersPresenter : Presenter, IOfficersPresenter
    {
        [Inject] private IControllerService _controllerService;
        [Inject] private IPlayerInput _playerInput;

        public CanvasGroup CanvasGroup;

        RectTransform IOfficersPresenter.Container => Trans;

        CanvasGroup IOfficersPresenter.CanvasGroup
        {
            get => CanvasGroup;
            set => CanvasGroup = value;
        }
        
        private ChromelessScrollRect _scrollRect;
        private const float _speedMultiplier = 0.05f;
        public float _xSpeed;
        public float _ySpeed;
        private float _hPos;
        private float _vPos;
        public float Up = 0.6f;
        public float Down = -0.6f;

        private IDisposable _disposable;

        public void Init(ChromelessScrollRect rect)
        {
            // Update reads _scrollRect whenever the side panel is active, so Init must supply it
            // before that happens.
            _scrollRect = rect;
            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);
        }

        public override string PrefabPath => "Prefabs/UI/Views/Officers/Officers";

        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            if (controlVelocity.Option != ControlOption.UIScroll)
                return;

            if (controlVelocity.Velocity > 0 || controlVelocity.Velocity < 0)
            {
                _xSpeed = _xSpeed;
                // Any nonzero velocity gives the full Up or Down speed, whatever its magnitude; a
                // zero velocity leaves the current speed to decay in Update.
                _ySpeed = controlVelocity.Velocity > 0 ? Up : Down;
            }
            else
            {
                _xSpeed = _xSpeed;
                _ySpeed = _ySpeed;
            }
        }


        private void Update()
        {
            if (!_controllerService.SidePanelActive())
                return;

            // Example: Up (0.6) times the 0.05 multiplier moves 0.03 of the scroll range on the
            // first frame, then 0.027 and 0.0243, as the lerp keeps 90% of the speed each frame.
            _hPos = _scrollRect.horizontalNormalizedPosition + _xSpeed * _speedMultiplier;
            _vPos = _scrollRect.verticalNormalizedPosition + _ySpeed * _speedMultiplier;
            _xSpeed = Mathf.Lerp(_xSpeed, 0f, 0.1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0f, 0.1f);
            
            if (_scrollRect.movementType == UnityEngine.UI.ScrollRect.MovementType.Clamped)
            {
                _hPos = Mathf.Clamp01(_hPos);
                _vPos = Mathf.Clamp01(_vPos);
            }

            _scrollRect.normalizedPosition = new Vector2(_hPos, _vPos);
        }

        public override void OnDestroy()
        {
            _disposable?.Dispose();
            base.OnDestroy();
        }
    }
}
