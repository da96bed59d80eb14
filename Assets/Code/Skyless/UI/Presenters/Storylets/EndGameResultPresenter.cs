/*
 * Shows the end-of-game result screen and lets the player scroll it with the input axis.
 * Initialize clears the back action, starts the victory music, fills in the title and description,
 * reveals the ambition art matching each visible quality result, builds a result row per result,
 * and subscribes UpdateAxis to player input. UpdateAxis turns the UIScroll axis into a scroll
 * speed, and Update applies that speed to the scroll rect each frame while easing it toward zero.
 * EndGameLegacy leaves the victory screen and hands over to the legacy screen's creation scene.
 */
using System;
using System.Linq;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.Serialization;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
	public class EndGameResultPresenter : Presenter, IEndGameResultPresenter
    {
        
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public Button Button;
        public CanvasGroup CanvasGroup;
        public global::Skyless.Assets.Code.Unity.Extensions.UI.ChromelessScrollRect ScrollRect;
        private IDisposable _disposable;
        private float _speedMultiplier = 0.02f;
        /// <summary>
        /// Normalized scroll steps per frame: Up and Down apply for partial axis input, and
        /// UpSpeed2 and DownSpeed2 apply once the axis reaches full deflection.
        /// </summary>
        public float Up = 0.015f;
        public float UpSpeed2 = 0.05f;
        public float Down = -0.015f;
        public float DownSpeed2 = -0.05f;

        private float _xSpeed;
        private float _ySpeed;
        private float _hPos;
        private float _vPos;
        /// <summary>
        /// True while there is no scroll input; Update then leaves the scroll position alone.
        /// </summary>
        private bool _dontMove;

        [OdinSerialize] public List<AmbitionCompleteData> AmbitionObjects;

		[Inject] private readonly IPresenterFactory<IStandardResultPresenter> _standardFactory;
        [Inject] private readonly ILegacyScreenController _legacyScreenController;
        [Inject] private readonly IMusicService _musicService;
        [Inject] private readonly IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private readonly IGameState _gameState;
        [Inject] private readonly IPlayerInput _playerInput;

		public void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages)
		{
            // Passing null removes any back action while the result screen is shown.
            _runtimeInputHandler.SetBackAction(null);
            _musicService.PlayInterrupt(_musicService.TrackListing.Victory, true);
			Title.text = eventPresentation.Name;
			Description.text = eventPresentation.Description;
            // Every ambition object is hidden first, so only those matched below end up shown.
            foreach (AmbitionCompleteData item in AmbitionObjects)
            {
                item.VictoryGameObject.SetActive(false);
            }
            // Only quality messages whose category is not Hidden become rows.
            var results =  messages.OfType<QResultPresentation>()
                .Where(x => x.IsQualityMessage)
                .Where(y => y.Category != Category.Hidden).ToList<QResultPresentation>();

			foreach (var item in results)
			{
                AmbitionCompleteData ambitionObj =  AmbitionObjects.FirstOrDefault(x => x.qualityId == item.QuestId);
                
                // Only an entry with a non-zero qualityId gets its victory object shown.
                if(ambitionObj.qualityId != 0)
                {
                    ambitionObj.VictoryGameObject.SetActive(true);
                }
				var presenter = _standardFactory.Create(Title.transform.parent, string.Empty);
                presenter.Initialize(item);
				presenter.RemoveButtonNavigation();
			}

            // Moves the button after all its siblings, including any result rows created under the
            // same parent.
            Button.gameObject.transform.SetAsLastSibling();
            _runtimeInputHandler.SetFirstSelected(Button.gameObject);
            _dontMove = true;
            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);
            // A normalized position of (1,1) puts the scroll rect at its top and, horizontally, at
            // its right edge.
            ScrollRect.normalizedPosition = new Vector2(1,1);
		}

        /// <summary>
        /// Other control options are ignored. With the default values, velocity 0.5 gives Up
        /// (0.015), 1 or more gives UpSpeed2 (0.05), -0.4 gives Down, and -1 or less gives
        /// DownSpeed2. Exactly 0 stops movement but keeps the old speeds.
        /// </summary>
        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            if(controlVelocity.Option != ControlOption.UIScroll) return;

            if (controlVelocity.Velocity > 0 || controlVelocity.Velocity < 0)
            {
                _dontMove = false;
                _xSpeed =  _xSpeed;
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
        void Update()
        {

            if(_dontMove)
            {
                return;
            }

            _hPos = ScrollRect.horizontalNormalizedPosition + _xSpeed;
            _vPos = ScrollRect.verticalNormalizedPosition + _ySpeed;

            // Speeds lose 10% of their remaining value each frame, for example 0.05, 0.045,
            // 0.0405, so scrolling eases out between axis updates.
            _xSpeed = Mathf.Lerp(_xSpeed, 0, .1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0, .1f);

            //clamping at the borders
            if (ScrollRect.movementType == UnityEngine.UI.ScrollRect.MovementType.Clamped)
            {
                _hPos = Mathf.Clamp01(_hPos);
                _vPos = Mathf.Clamp01(_vPos);
            }

            ScrollRect.normalizedPosition = new Vector2(_hPos,_vPos);

        }

        public override void OnDestroy()
        {
            if(_disposable != null)
            {
                _disposable.Dispose();
            }
            base.OnDestroy();
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Storylet/EndGameResult"; } }

        /// <summary>
        /// Clears the victory-screen flag and destroys this presenter before asking the legacy
        /// screen controller to open its creation scene.
        /// </summary>
        public void EndGameLegacy()
        {
            _gameState.InVictoryScreen = false;
            Destroy();
            _legacyScreenController.CreationScene(true);
        }
	}
}
