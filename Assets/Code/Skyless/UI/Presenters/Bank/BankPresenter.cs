/*
 * Presents the bank panel: name and description text, the bank and hold grids, a hold-capacity
 * bar, and gamepad scrolling of the ScrollRect. Initialise subscribes to gamepad on/off changes
 * and to per-frame input. UpdateAxis turns UIScroll input into a speed, and Unity's Update applies
 * that speed to the scroll position each frame while decaying it toward zero. Subscriptions are
 * kept in _disposables and disposed in OnDestroy. Setting either hold property redraws the bar.
 */
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bank
{
    public class BankPresenter : PanelPresenter, IBankPresenter, IPanelPresenter
    {
        public Animator BankFooterAnimator;

        [SerializeField] public CanvasGroup BankCanvasGroup;
        [SerializeField] public Button CloseButton;
        [SerializeField] public TextMeshProUGUI Name;
        [SerializeField] public TextMeshProUGUI Description;
        [SerializeField] public GameObject GamepadNavButtons;
        [SerializeField] public GridWithRows BankGrid;
        [SerializeField] public GridWithRows HoldGrid;
        [SerializeField] public Slider HoldBar;
        [SerializeField] public TextMeshProUGUI HoldBarText;
        [SerializeField] public ScrollRect ScrollRect;

        [Inject] private IGameState _gameState;
        [Inject] private IPlayerInput _playerInput;
        [Inject] private IControllerService _controllerService;
      
        /// <summary>
        /// Scroll speeds in normalized-position units per frame. UpdateAxis sets them, and Update
        /// lerps them 10% toward zero each frame.
        /// </summary>
        private float _xSpeed;
        private float _ySpeed;
        private float _hPos;
        private float _vPos;
        /// <summary>
        /// While true, Update skips scrolling; it is set whenever the UIScroll velocity is exactly
        /// zero.
        /// </summary>
        private bool _dontMove;

        private float _speedMultiplier = 0.02f;

        /// <summary>
        /// Up and Down are the small steps for partial stick deflection. UpSpeed2 and DownSpeed2
        /// are used at full deflection, where the velocity magnitude is at least 1.
        /// </summary>
        public float Up = 0.005f;
        public float UpSpeed2 = 0.03f;
        public float Down = -0.005f;
        public float DownSpeed2 = -0.03f;

        private int _numberOfHoldItems;
        private int _currentMaxHull;

        private IList<IDisposable> _disposables = new List<IDisposable>();


        CanvasGroup IBankPresenter.BankCanvasGroup { get => BankCanvasGroup; set => BankCanvasGroup = value; }
        Button IBankPresenter.CloseButton => CloseButton;

        public override bool HasSecondary => false;

        GameObject IBankPresenter.GamepadNavButtons { get => GamepadNavButtons; set => GamepadNavButtons = value; }

        public int NumberOfHoldItems
        {
            get => _numberOfHoldItems;
            set { _numberOfHoldItems = value; UpdateHullPercentageBar(); }
        }

        public int CurrentMaxHull
        {
            get => _currentMaxHull;
            set { _currentMaxHull = value; UpdateHullPercentageBar(); }
        }


        public GridWithRows GetBankContainer()
        {
            return BankGrid;
        }

        public GridWithRows GetHoldContainer()
        {
            return HoldGrid;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Bank/Bank";

        public void Initialise(string name, string description)
        {
            Name.text = name;
            Description.text = description;

            // Two filtered subscriptions, one for the gamepad turning on and one for it turning
            // off. Both call ToggleFooter, which reads the current value itself.
            _disposables.Add(
                _gameState.GamepadActive.Where(x => x)
                .Subscribe(y =>
                {
                    ToggleFooter();
                })
            );

            _disposables.Add(
                _gameState.GamepadActive.Where(x => !x)
                .Subscribe(y =>
                {
                    ToggleFooter();
                })
            );

            _disposables.Add(_playerInput.WhenUpdate.Subscribe(controlVelocity => UpdateAxis(controlVelocity)));

            // (1,1) starts the view at the top-right of the content.
            ScrollRect.normalizedPosition = new Vector2(1, 1);

        }


        /// <summary>
        /// Any option other than UIScroll is ignored. Example: velocity 0.4 gives Up (0.005), 1.0
        /// gives UpSpeed2 (0.03), and -1.0 gives DownSpeed2 (-0.03). Velocity 0 only sets
        /// _dontMove.
        /// </summary>
        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            if (controlVelocity.Option != ControlOption.UIScroll)
                return;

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
        /// Does nothing unless the controller service reports the main panel as active. Example:
        /// with _ySpeed 0.03 the vertical position moves by 0.03 this frame, and the speed becomes
        /// 0.027 for the next. Positions are clamped to 0..1 only under Clamped movement.
        /// </summary>
        private void Update()
        {
            if (!_controllerService.MainPanelActive() || _dontMove)
            {
                return;
            }

            _hPos = ScrollRect.horizontalNormalizedPosition + (_xSpeed);
            _vPos = ScrollRect.verticalNormalizedPosition + (_ySpeed);

            _xSpeed = Mathf.Lerp(_xSpeed, 0, .1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0, .1f);

            
            if(ScrollRect.movementType == ScrollRect.MovementType.Clamped)
            {
                _hPos = Mathf.Clamp01(_hPos);
                _vPos = Mathf.Clamp01(_vPos);
            }

            ScrollRect.normalizedPosition = new Vector2(_hPos, _vPos);

        }

        public void ShowTips(bool showTips)
        {
            BankFooterAnimator.SetBool("DisplayTips", showTips);
        }

        /// <summary>
        /// Disposes every subscription and replaces the list before the base teardown runs.
        /// </summary>
        public override void OnDestroy()
        {
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();

            base.OnDestroy();
        }

        /// <summary>
        /// Changes the gamepad nav buttons only while the bank interface is open, showing them
        /// exactly when a gamepad is active.
        /// </summary>
        private void ToggleFooter()
        {
            if (_gameState.BankInterfaceOpen)
            {
                GamepadNavButtons.SetActive(_gameState.GamepadActive.Value);
            }
        }

        /// <summary>
        /// Each property setter redraws the bar, so the max is set before the count.
        /// </summary>
        public void SetOccupiedHold(int current, int max)
        {
            CurrentMaxHull = max;
            NumberOfHoldItems = current;
        }

        /// <summary>
        /// A count of zero forces the bar to 0. Example: 12 items with a max of 40 give 0.3 and the
        /// text "12/40".
        /// </summary>
        public void UpdateHullPercentageBar()
        {
            if (NumberOfHoldItems != 0)
            {
                HoldBar.value = (float)NumberOfHoldItems / (float)CurrentMaxHull;
            }
            else
            {
                HoldBar.value = 0;
            }
            HoldBarText.text = $"{NumberOfHoldItems}/{CurrentMaxHull}";
        }
    }
}
