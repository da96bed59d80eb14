/*
 * Drives a legacy screen's scroll view from player input and exposes its Unity-assigned widgets
 * through ILegacyPresenter. Init subscribes UpdateAxis to the player input stream and starts
 * ScrollRect at its top corner. UpdateAxis turns UIScroll velocity into a vertical speed and a
 * move/stop flag, and Update applies that speed to the scroll position each frame while letting it
 * decay. OnDestroy ends the subscription so no input reaches a destroyed object.
 */
using System;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Image = UnityEngine.UI.Image;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Legacy
{
    public class LegacyScreenPresenter : Presenter, ILegacyPresenter
    {
        [Inject] private IControllerService _controllerService;
        [Inject] private IPlayerInput _playerInput;

        public RectTransform ShipContent;
        public RectTransform QualityContent;

        public RectTransform LeftTextContent;
        public RectTransform RightTextContent;

        public RectTransform CrossOutTransform;

        public ChromelessScrollRect RightChromelessScrollRect;
        public ChromelessScrollRect LeftChromelessScrollRect;

        public Button LegacyButton;
        public Button DifficultyButton;
        public Text ButtonText;

        public Image BackgroundImage;

        public Text LeftTitle;

        public CanvasGroup MainCanvasGroup;

        public GameObject LeftMessage;
        public GameObject RightMessage;

        private float _speedMultiplier = 0.02f;

        RectTransform ILegacyPresenter.ShipContent => ShipContent;
        RectTransform ILegacyPresenter.QualityContent => QualityContent;
        
        RectTransform ILegacyPresenter.LeftTextContent => LeftTextContent;
        RectTransform ILegacyPresenter.RightTextContent => RightTextContent;
        
        RectTransform ILegacyPresenter.CrossOutTransform => CrossOutTransform;

        ChromelessScrollRect ILegacyPresenter.RightChromelessScrollRect => RightChromelessScrollRect;
        ChromelessScrollRect ILegacyPresenter.LeftChromelessScrollRect => LeftChromelessScrollRect;

        Text ILegacyPresenter.ButtonText => ButtonText;
        Button ILegacyPresenter.LegacyButton => LegacyButton;
        Button ILegacyPresenter.DifficultyButton => DifficultyButton;
        Text ILegacyPresenter.LeftTitle => LeftTitle;
        
        CanvasGroup ILegacyPresenter.MainCanvasGroup => MainCanvasGroup;
        
        GameObject ILegacyPresenter.LeftMessage => LeftMessage;
        GameObject ILegacyPresenter.RightMessage => RightMessage;



        /// <summary>
        /// Per-frame vertical steps in normalized scroll units: Up and Down for light input, and
        /// the Speed2 pair once the input reaches full deflection of 1 or -1.
        /// </summary>
        public float Up = 0.005f;
        public float UpSpeed2 = 0.03f;
        public float Down = -0.005f;
        public float DownSpeed2 = -0.03f;

        public ChromelessScrollRect ScrollRect;

        private float _xSpeed;
        private float _ySpeed;
        private float _hPos;
        private float _vPos;

        /// <summary>
        /// Set while input velocity is exactly zero. Update then skips entirely, so scrolling halts
        /// at once instead of gliding, and the leftover speed stays stored until the next nonzero
        /// input replaces it.
        /// </summary>
        private bool _dontMove;

        private IDisposable _disposable;

        public void Init()
        {
            // Init must run after injection, since _playerInput is read here; the subscription is
            // kept so OnDestroy can dispose of it.
            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);
            // In a Unity ScrollRect, a normalized position of (1,1) is the right and top edge, so
            // the view opens at the top.
            ScrollRect.normalizedPosition = new Vector2(1, 1);
        }

        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            // Input meant for other controls is ignored, and the current speed and stop flag stay
            // as they are.
            if (controlVelocity.Option != ControlOption.UIScroll)
                return;

            if (controlVelocity.Velocity > 0 || controlVelocity.Velocity < 0)
            {
                _dontMove = false;
                _xSpeed = _xSpeed;
                // Example: velocity 0.4 gives Up (0.005) and velocity 1.0 gives UpSpeed2 (0.03);
                // likewise -0.4 gives Down and -1 gives DownSpeed2.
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

        private void Update()
        {
            if (_dontMove) return;
            // The speed is added to the position the ScrollRect currently reports, so any movement
            // the view made by other means is kept and scrolling continues from there.
            _hPos = ScrollRect.horizontalNormalizedPosition + _xSpeed;
            _vPos = ScrollRect.verticalNormalizedPosition + _ySpeed;
            // Lerping toward zero by 0.1 keeps 90% of the speed each frame: 0.03 becomes 0.027,
            // then 0.0243, so the scroll eases out between input events.
            _xSpeed = Mathf.Lerp(_xSpeed, 0f, 0.1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0f, 0.1f);
            
            // Only Clamped views are held within 0..1; Elastic or Unrestricted views may be pushed
            // past their edges.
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


        public override string PrefabPath => "Prefabs/UI/Views/Legacy/LegacyPanel";

        Image ILegacyPresenter.BackgroundImage => BackgroundImage;

    }
}
