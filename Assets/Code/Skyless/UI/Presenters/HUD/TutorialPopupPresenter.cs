/*
 * Scrolls a tutorial popup's scroll rect from the UI scroll axis of player input. Init subscribes
 * UpdateAxis to the input stream. UpdateAxis turns each UIScroll velocity into a small per-frame
 * speed, and Update adds it to the vertical position while it decays, but only while the game
 * state reports the tutorial as focused.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class TutorialPopupPresenter : Presenter, ITutorialPopupPresenter
    {
        [Inject]
        IPlayerInput _playerInput;
        [Inject]
        IGameState _gameState;
        
        public RectTransform Footer;
        public RectTransform TipsContainer;
        public ChromelessScrollRect scrollRect;
        public GameObject GPFocusedFooter;
        public GameObject GPUnfocusedFooter;


        // Settings for mouse wheel scroll s
        private System.IDisposable _disposable;
        /// <summary>
        /// Vertical speed in normalized scroll units added each frame; positive values move up.
        /// </summary>
        float _ySpeed;
        private float _speedMultiplier = 0.02f;
        /// <summary>
        /// Up and Down serve partial axis input, while UpSpeed2 and DownSpeed2 serve full
        /// deflection (magnitude 1 or more).
        /// </summary>
        public float Up = 0.005f;
        public float UpSpeed2 = 0.03f;
        public float Down = -0.005f;
        public float DownSpeed2 = -0.03f;
        
        private float _vPos;
        /// <summary>
        /// Set by a zero-velocity input so Update stops moving at once instead of waiting for the
        /// decay.
        /// </summary>
        private bool _dontMove;

        #region ITutorialPopupPresenter
        RectTransform ITutorialPopupPresenter.Footer
        {
            get { return Footer; }
            set { Footer = value; }
        }

        RectTransform ITutorialPopupPresenter.TipsContainer
        {
            get { return TipsContainer; }
            set { TipsContainer = value; }
        }

        GameObject ITutorialPopupPresenter.GPFocusedRoot
        {
            get { return GPFocusedFooter; }
            set { GPFocusedFooter = value; }
        }

        GameObject ITutorialPopupPresenter.GPUnfocusedRoot
        {
            get { return GPUnfocusedFooter; }
            set { GPUnfocusedFooter = value; }
        }
        #endregion
        
        public void Init()
        {
            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);
        }

        /// <summary>
        /// Destroys the popup and returns null rather than a callback.
        /// </summary>
        public Action CallDispose()
        {
            Dispose();
            return null;
        }

        public override void Dispose()
        {
            Destroy(gameObject);
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/Tutorial Popup"; } }

        public ChromelessScrollRect ScrollRect
        {
            get { return scrollRect; }
            set { scrollRect = value; }
        }

        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            // Input for any other control option is ignored, leaving the current speed untouched.
            if (controlVelocity.Option != ControlOption.UIScroll)
                return;

            // A velocity of 0.4 gives Up (0.005), 1.0 gives UpSpeed2 (0.03) and -1.2 gives
            // DownSpeed2 (-0.03).
            if (controlVelocity.Velocity > 0.0f || controlVelocity.Velocity < 0.0f)
            {
                _dontMove = false;


                if (controlVelocity.Velocity > 0.0f)
                {
                    _ySpeed = controlVelocity.Velocity >= 1.0f ? UpSpeed2 : Up;
                }
                else
                {
                    _ySpeed = controlVelocity.Velocity <= -1.0f ? DownSpeed2 : Down;
                }
            }
            else
            {
                _dontMove = true;
            }
        }

        void Update()
        {
            if (_dontMove) return;

            if (!_gameState.FocusedOnTutorial) return;
            
            float _hPos = ScrollRect.horizontalNormalizedPosition;
            _vPos = ScrollRect.verticalNormalizedPosition + _ySpeed;


            // Each frame keeps 90% of the speed: 0.03 becomes 0.027 and then 0.0243.
            _ySpeed = Mathf.Lerp(_ySpeed, 0, 0.1f);


            // clamp the change
            if (ScrollRect.movementType == UnityEngine.UI.ScrollRect.MovementType.Clamped)
            {
                // Clamping applies only to Clamped scroll rects; other movement types can be
                // pushed past 0–1.
                _vPos = Mathf.Clamp01(_vPos);
            }
            ScrollRect.normalizedPosition = new Vector2(_hPos, _vPos);
        }
    }
}
