/*
 * Shows a chosen facet's icon, name and combined description, and scrolls its content from player
 * scroll input. Initialize fills the text and subscribes UpdateAxis to the player input's update
 * stream. UpdateAxis turns each UIScroll velocity into a vertical step, and Update adds that step
 * to the ScrollRect every frame while character progression is active, decaying it toward zero.
 * StorePanel must run before ScrollReposition, which uses the stored panel and scroll rect to
 * shift the panel by one facet height. FadeAndDestroy plays the fade-out animation and keeps a
 * callback that CallOnDestroy later runs.
 */
using System;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;

using DG.Tweening;
using Priderel.Presentation.PresentationData;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class FacetChoicePresenter : Presenter, IFacetChoicePresenter
    {
        #region Member Variables (BASE : Presenter)

        public Image Icon;
        public Candlelight.UI.HyperText Name;
        public Candlelight.UI.HyperText Description;
        public RectTransform BranchContainer;
        public Button CloseButton;
        public RectTransform PanelRect;
        public ScrollRect ScrollRect;
        /// <summary>
        /// Set by FadeAndDestroy and run by CallOnDestroy; null until FadeAndDestroy has been
        /// called.
        /// </summary>
        Action _fadeoutCallback;

        #endregion

        #region Animation

        public Animator Animator;

        /// <summary>
        /// Animator state name played by FadeAndDestroy.
        /// </summary>
        const string FadeOutAnim = "FadeOut";


        #endregion


        #region Binding Methods / Event Listeners & Callback Functions (BASE  : Presenter)

        [Inject]
        private IGameState _gameState;

        [Inject]
        private IPlayerInput _playerInput;

        private IDisposable _disposable;

        private float _speedMultiplier = 0.02f;

        /// <summary>
        /// Offsets added to the normalized scroll position in Update. _ySpeed is set from input in
        /// UpdateAxis, and Update shrinks both by a tenth of their value each frame.
        /// </summary>
        private float _xSpeed;
        private float _ySpeed;

        RectTransform _panelRect;
        ScrollRect _scrollRect;
        float _facetHeight;
        bool _facetHeightStored;
        bool _beginScrollCheck;
        float _hPos;
        float _vPos;
        /// <summary>
        /// Set when the latest UIScroll input has zero velocity; Update then leaves the scroll
        /// position alone.
        /// </summary>
        bool _dontMove;

        /// <summary>
        /// Vertical steps in normalized scroll units per frame. The small ones apply to partial
        /// input, and the Speed2 ones apply when the input reaches +1 or -1 or goes beyond.
        /// </summary>
        public float Up = 0.005f;
        public float UpSpeed2 = 0.03f;
        public float Down = -0.005f;
        public float DownSpeed2 = -0.03f;

        private IFacetTwistPresenter _facet;

        public void Initialize(BranchPresentation parentBranch, EventPresentation resultEvent)
        {
            Name.text = parentBranch.Name;
            // The branch and event descriptions are joined with a blank line between them.
            Description.text = parentBranch.Description + "\n \n" + resultEvent.Description;
            Icon.sprite = ImageHelper.GetIcon(parentBranch.Image, IconSize.Normal);

            // Flags are reset so a reused instance starts fresh.
            _facetHeightStored = false;
            _beginScrollCheck = false;

            _facet = null;

            // The subscription is kept in _disposable, and UpdateAxis then receives every update
            // the input service publishes.
            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/FacetChoicePresenter"; }
        }

        #endregion

        #region Public Methods

        IObservable<Unit> IFacetChoicePresenter.OnCloseClick
        {
            get { return CloseButton.OnClickAsObservable(); }
        }

        RectTransform IFacetChoicePresenter.BranchesContainer
        {
            get { return BranchContainer; }
        }

        /// <summary>
        /// This only starts the animation; the stored callback runs whenever CallOnDestroy is
        /// invoked.
        /// </summary>
        public void FadeAndDestroy(Action callback)
        {
            _fadeoutCallback = callback;

            Animator.Play(FadeOutAnim);
        }

        /// <summary>
        /// Runs the callback stored by FadeAndDestroy, if there is one.
        /// </summary>
        public void CallOnDestroy()
        {
            if (_fadeoutCallback != null)
                _fadeoutCallback();
        }

        public void CallOnFadeIn()
        {

        }

        /// <summary>
        /// Copies PanelRect and ScrollRect into the private fields that ScrollReposition reads, and
        /// keeps the facet. It must be called before ScrollReposition.
        /// </summary>
        public void StorePanel(IFacetTwistPresenter facet)
        {
            _panelRect = PanelRect;
            _scrollRect = ScrollRect;

            _facet = facet;
        }

        /// <summary>
        /// Inputs other than UIScroll are ignored. Example: velocity 0.4 gives _ySpeed = Up
        /// (0.005), 1.0 gives UpSpeed2 (0.03), -0.4 gives Down and -1.2 gives DownSpeed2.
        /// </summary>
        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            if (controlVelocity.Option != ControlOption.UIScroll)
                return;

            // Any nonzero velocity enables movement, and exactly zero stops it.
            if ((controlVelocity.Velocity > 0) || (controlVelocity.Velocity < 0))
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
        /// Example: with _ySpeed 0.03 and vertical position 0.5, the first frame moves to 0.53 and
        /// the speed drops to 0.027, so the next frame reaches 0.557. Lerp toward 0 by 0.1
        /// multiplies the speed by 0.9 each frame.
        /// </summary>
        private void Update()
        {
            if (!_gameState.InCharacterProgression.Value) return;

            if(_dontMove) return;

            _hPos = ScrollRect.horizontalNormalizedPosition + _xSpeed;
            _vPos = ScrollRect.verticalNormalizedPosition + _ySpeed;

            _xSpeed = Mathf.Lerp(_xSpeed, 0, .1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0, .1f);

            // Only the Clamped movement type keeps the computed position within 0..1.
            if (ScrollRect.movementType == ScrollRect.MovementType.Clamped)
            {
                _hPos = Mathf.Clamp01(_hPos);
                _vPos = Mathf.Clamp01(_vPos);
            }

            ScrollRect.normalizedPosition = new Vector2(_hPos, _vPos);
        }

        private void LateUpdate()
        {
        }

        /// <summary>
        /// Converts the target's world position into the scroll rect's local space. A target above
        /// the local origin (positive y) is left alone. A target within one facet height below the
        /// origin moves the panel down by _facetHeight. A target lower than three quarters of the
        /// view height, minus one facet height, moves the panel up by _facetHeight. Example: a view
        /// height of 400 gives targetHeight 300. With a facet height of 50, y = -30 shifts the
        /// panel down 50, and y = -260 (below -250) shifts it up 50.
        /// </summary>
        public void ScrollReposition(RectTransform obj)
        {
            Vector2 facetPosition = _scrollRect.transform.InverseTransformPoint(obj.position);
            float viewHeight = _scrollRect.GetComponent<RectTransform>().rect.height;

            float targetHeight = (viewHeight / 4f) * 3f;

            if(facetPosition.y > 0)
            {
                return;
            }

            if (facetPosition.y > -_facetHeight)
            {
                _panelRect.localPosition = new Vector2(_panelRect.localPosition.x, _panelRect.localPosition.y - _facetHeight);
            }
            else if (facetPosition.y < -targetHeight + _facetHeight)
            {
                _panelRect.localPosition = new Vector2(_panelRect.localPosition.x, _panelRect.localPosition.y + _facetHeight);
            }
        }

        #endregion
    }
}
