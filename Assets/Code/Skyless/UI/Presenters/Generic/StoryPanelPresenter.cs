/*
 * Main story panel built on ScrollPanelPresenter, adding a panel title, a controller-tips
 * animator, an exposed CanvasGroup and an extra OldContainer. Init subscribes UpdateAxis to player
 * input, which converts UIScroll velocity into a vertical speed. Unity's per-frame Update applies
 * and decays that speed while the main panel is active. OnDestroy disposes the subscription before
 * the base cleanup.
 */
using System;
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class StoryPanelPresenter : ScrollPanelPresenter, IStoryPanelPresenter
    {
        public TextMeshProUGUI PanelTitle;
        public Animator ControllerTipsAnimator;
        public CanvasGroup CanvasGroup;
        public RectTransform OldContainer;

        [Inject] private IGameState _gameState;
        [Inject] private IPlayerInput _playerInput;
        [Inject] private IControllerService _controllerService;
        private IDisposable _disposable;
        private float _speedMultiplier = 0.02f;

        private float _xSpeed;
        private float _ySpeed;
        private float _hPos;
        private float _vPos;

        public float Up = 0.005f;
        public float UpSpeed2 = 0.03f;
        public float Down = -0.005f;
        public float DownSpeed2 = -0.03f;
        private bool _dontMove;

        CanvasGroup IStoryPanelPresenter.CanvasGroup
        {
            get => CanvasGroup;
            set => CanvasGroup = value;
        }

        RectTransform IStoryPanelPresenter.OldContainer
        {
            get => OldContainer;
            set => OldContainer = value;
        }

        public void SetTitle(string title)
        {
            PanelTitle.text = title;
        }

        /// <summary>
        /// Tips are optional on this prefab; with no ControllerTipsAnimator assigned, the call does
        /// nothing.
        /// </summary>
        public void ShowTips(bool displayTips)
        {
            if (ControllerTipsAnimator != null)
            {
                ControllerTipsAnimator.SetBool("DisplayTips", displayTips);
            }
        }

        /// <summary>
        /// Without this call no input reaches UpdateAxis, and Update only rewrites the current
        /// position with zero speed.
        /// </summary>
        public void Init()
        {
            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);
        }

        /// <summary>
        /// Ignores every option except UIScroll. A velocity of 0.4 picks Up (0.005), and -1.0 or
        /// below picks DownSpeed2 (-0.03); the speed is replaced, not added to. A velocity of
        /// exactly zero sets _dontMove so the panel holds still.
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
                    _ySpeed = (controlVelocity.Velocity >= 1.0f) ? UpSpeed2 : Up;
                }
                else
                {
                    _ySpeed = (controlVelocity.Velocity <= -1.0f) ? DownSpeed2 : Down;
                }
            }
            else
            {
                _dontMove = true;
                _xSpeed = _xSpeed;
                _ySpeed = _ySpeed;
            }
        }

        private void Update()
        {
            if (!_controllerService.MainPanelActive() || _dontMove)
            {
                return;
            }
            _hPos = ScrollRect.horizontalNormalizedPosition + _xSpeed;
            _vPos = ScrollRect.verticalNormalizedPosition + _ySpeed;
            // Each frame keeps 90% of the speed: 0.005 becomes 0.0045, then 0.00405, so the scroll
            // eases out.
            _xSpeed = Mathf.Lerp(_xSpeed, 0.0f, 0.1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0.0f, 0.1f);
            // Clamping to 0..1 applies only to Clamped scroll rects; other movement types can
            // overshoot.
            if (ScrollRect.movementType == UnityEngine.UI.ScrollRect.MovementType.Clamped)
            {
                _hPos = Mathf.Clamp01(_hPos);
                _vPos = Mathf.Clamp01(_vPos);
            }
            ScrollRect.normalizedPosition = new Vector2(_hPos, _vPos);
        }

        /// <summary>
        /// Disposing here stops input callbacks from reaching a destroyed panel.
        /// </summary>
        public override void OnDestroy()
        {
            _disposable?.Dispose();
            base.OnDestroy();
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/StoryPanel-Full";
    }
}
