/*
 * Possessions side panel that plays a click sound on its switch button and scrolls its category
 * list from UIScroll input. Init subscribes UpdateAxis to player input, and UpdateAxis sets a
 * fixed vertical speed from the sign of the input. While the side panel is active, Update adds
 * that speed, scaled and decaying, to ScrollRect's position. OnDestroy ends the subscription.
 */
using System;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Possessions
{
    public class PossessionsPresenter : PanelPresenter, IPossessionsPresenter
    {
        [Inject] private IGameState _gameState;
        [Inject] private IPlayerInput _playerInput;
        [Inject] private IControllerService _controllerService;

        public ChromelessScrollRect ScrollRect;
        public RectTransform CategoryContainer;
        public Button SwitchButton;
        public CanvasGroup CanvasGroup;

        private IDisposable _disposable;
        private const float _speedMultiplier = 0.05f;
        public float _xSpeed;
        public float _ySpeed;
        private float _hPos;
        private float _vPos;
        public float Up = 0.6f;
        public float Down = -0.6f;

        RectTransform IPossessionsPresenter.CategoryContainer => CategoryContainer;
        Button IPossessionsPresenter.SwitchButton => SwitchButton;

        CanvasGroup IPossessionsPresenter.CanvasGroup
        {
            get => CanvasGroup;
            set => CanvasGroup = value;
        }


        private void Start()
        {
            // Start runs once before the first Update, so the click sound is attached a single
            // time.
            SwitchButton.onClick.AddListener(() =>
            {
                SfxService.Play(SfxService.SFXList.ButtonClick);
            });
        }

        public void Init()
        {
            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);
        }

        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            if (controlVelocity.Option != ControlOption.UIScroll)
                return;

            if (controlVelocity.Velocity > 0 || controlVelocity.Velocity < 0)
            {
                _xSpeed = _xSpeed;
                // Magnitude is ignored: 0.2 and 1.0 both give Up (0.6). A zero velocity keeps the
                // last speed, which Update then lets fade out.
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
            // While the side panel is closed the speed is not decayed either, so any speed still
            // pending resumes when the panel reopens.
            if (!_controllerService.SidePanelActive())
                return;

            // Example: Up (0.6) times 0.05 gives a step of 0.03. The lerp keeps 90% of the speed
            // per frame, so the steps run 0.03, 0.027, 0.0243, and the whole glide approaches 0.3
            // of the range.
            _hPos = ScrollRect.horizontalNormalizedPosition + _xSpeed * _speedMultiplier;
            _vPos = ScrollRect.verticalNormalizedPosition + _ySpeed * _speedMultiplier;
            _xSpeed = Mathf.Lerp(_xSpeed, 0f, 0.1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0f, 0.1f);

            // Movement types other than Clamped may leave the 0..1 range.
            if (ScrollRect.movementType == UnityEngine.UI.ScrollRect.MovementType.Clamped)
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

        public override string PrefabPath => "Prefabs/UI/Views/Possessions/PossessionsPanel";
        public override bool HasSecondary => false;
    }
}
