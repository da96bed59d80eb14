/*
 * Runs a character progression panel. It shows four base stat values with tooltips, lays out facet
 * presenters in a horizontally scrolling grid padded with dummy cells, and moves the scroll view
 * between its left and right ends. Init binds the tooltips, the arrow buttons and a gamepad-state
 * subscription. StorePresenters then works out how many cells fit, adds dummy cells to fill the
 * gap and passes the full list to a mapper supplied by the caller. Once presenters are stored,
 * Update eases the scroll position each frame toward the end chosen by _activeIndex. With a
 * gamepad, it jumps to the other end when the selected facet goes off screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.UI.Utility_Scripts;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ReactiveExtensions = Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods.ReactiveExtensions;
using Candlelight.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class CharacterProgressionPresenter : Presenter, ICharacterProgressionPresenter
    {
        /// <summary>
        /// Read every frame in Update and subscribed to in Init through GamepadActive.
        /// </summary>
        [Inject] private IGameState _gameState;
        
        public RectTransform ChosenFacetContent;
        public RectTransform AvailableFacetContent;
        public RectTransform FooterButton;
        public Button RightArrowBtn;
        public Button LeftArrowBtn;
        public GameObject DummyObj;
        public ScrollbarIncrementer RightScrollArrow;
        public ScrollbarIncrementer LeftScrollArrow;
        
        public GameObject FooterInfo;
        public GameObject IronObj;
        public GameObject MirrorsObj;
        public GameObject VeilsObj;
        public GameObject HeartsObj;
        public HyperText Iron;
        public HyperText Mirrors;
        public HyperText Veils;
        public HyperText Hearts;
        
        public ChromelessScrollRect ScrollRect;
        public RectTransform Viewport;
        public GridLayoutGroup GridLayout;
        
        /// <summary>
        /// Holds the subscriptions returned in Init. They are disposed there before new ones are
        /// made, so a second Init drops the earlier bindings, and they are disposed again in
        /// OnDestroy.
        /// </summary>
        private List<IDisposable> _gamepadDisposables = new List<IDisposable>();

        private List<IAvailableFacetPresenter> _presenters;
        private const float LERP_TIME = 0.5f;
        private int _currBtnIndex;
        private float _horizontalPosition;
        private bool _presentersStored;
        /// <summary>
        /// Set to _canFit in StorePresenters. SlideRight copies it into _activeIndex, so it is
        /// nonzero whenever any cell fits.
        /// </summary>
        private int _rightIndex;
        /// <summary>
        /// Zero means the left end and any other value means the right end. Update uses it for
        /// arrow visibility and for the scroll target.
        /// </summary>
        private int _activeIndex;
        private int _canFit;
        
        /// <summary>
        /// Gates gamepad auto-scroll. StorePresenters sets it only when presenters overflow the
        /// visible cells. It is cleared during a slide and set again by Sliding.
        /// </summary>
        private bool _controllerCanScroll;

        Button ICharacterProgressionPresenter.RightArrow
        {
            get => RightArrowBtn;
            set => RightArrowBtn = value;
        }

        Button ICharacterProgressionPresenter.LeftArrow
        {
            get => LeftArrowBtn;
            set => LeftArrowBtn = value;
        }

        GameObject ICharacterProgressionPresenter.DummyObject => DummyObj;

        RectTransform ICharacterProgressionPresenter.ChosenFacetsContent => ChosenFacetContent;
        RectTransform ICharacterProgressionPresenter.AvailableFacetContent => AvailableFacetContent; 

        RectTransform ICharacterProgressionPresenter.FooterButton => FooterButton;

        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/CharacterProgressionPanel";

        public void Init(IWellKnownQualityProvider wellKnownQualityProvider, int irons, int mirrors, int veils, int hearts)
        {
            _presentersStored = false;
            _controllerCanScroll = false;
            var iron = wellKnownQualityProvider.Iron();
            var mirr = wellKnownQualityProvider.Mirrors();
            var veil = wellKnownQualityProvider.Veils();
            var heart = wellKnownQualityProvider.Hearts();
            Tooltip.Bind(IronObj, iron.Name, iron.Description);
            Tooltip.Bind(MirrorsObj, mirr.Name, mirr.Description);
            Tooltip.Bind(VeilsObj, veil.Name, veil.Description);
            Tooltip.Bind(HeartsObj, heart.Name, heart.Description);
            

            UpdateBaseStats(irons, mirrors, veils, hearts);
            RightArrowBtn.onClick.AddListener(SlideRight);
            LeftArrowBtn.onClick.AddListener(SlideLeft);
            
            _gamepadDisposables.ForEach(x => x.Dispose());
            _gamepadDisposables = new List<IDisposable>();
            // The two callbacks show or hide the footer navigation info. The returned
            // subscriptions are kept so they can be disposed later.
            _gamepadDisposables = ReactiveExtensions.BindTriggersReturnDisposables(_gameState.GamepadActive, 
                () => ToggleNavInfo(true), 
                () => ToggleNavInfo(false));
        }
        
        public void ToggleNavInfo(bool gamepadActive)
        {
            FooterInfo.gameObject.SetActive(gamepadActive);
        }

        public void StorePresenters(List<IAvailableFacetPresenter> presenters, Action<List<AvailableFacetPresenter>> mapAvailableFacets)
        {
            _presenters = new List<IAvailableFacetPresenter>();
            var allPresenters = new List<AvailableFacetPresenter>();
            presenters.ForEach(x=> { allPresenters.Add(x.Base);});

            // Dividing by the float cell pitch gives a float quotient, which is floored and
            // doubled. For example, a 200-wide cell with 20 spacing gives 1720 / 220 = 7.8, which
            // floors to 7 and doubles to 14.
            var pixelWidthOfWindow = 1720;
            var pixelWidthOfOption = GridLayout.cellSize.x + GridLayout.spacing.x;
            _canFit = Mathf.FloorToInt(pixelWidthOfWindow / pixelWidthOfOption) * 2;
            
            // With no presenters both arrows are hidden and every cell is a dummy.
            // _presentersStored stays false, so Update, SlideRight and SlideLeft return early.
            if (presenters.Count == 0)
            {
                RightArrowBtn.gameObject.SetActive(false);
                LeftArrowBtn.gameObject.SetActive(false);
                if (_canFit > 0)
                {
                    for (var i = 0; i < _canFit; i++)
                    {
                        var dummyFacet = Instantiate(DummyObj, AvailableFacetContent);
                        var dummyPres = dummyFacet.GetComponent<AvailableFacetPresenter>();
                        dummyFacet.SetActive(true);
                        allPresenters.Add(dummyPres);
                    }
                }
                mapAvailableFacets(allPresenters);
                return;
            }

            _presenters = presenters;
            _rightIndex = _canFit;
            
            // For example, with 14 cells and 10 presenters, 4 dummies are added. With 20
            // presenters the count is clamped to 0 and controller scrolling is enabled.
            var dummyCount = _canFit - _presenters.Count;
            if (dummyCount < 0)
            {
                dummyCount = 0;
            }

            if (_canFit < _presenters.Count)
            {
                _controllerCanScroll = true;
            }

            if (dummyCount > 0)
            {
                for (var i = 0; i < dummyCount; i++)
                {
                    var dummyFacet = Instantiate(DummyObj, AvailableFacetContent);
                    var dummyPres = dummyFacet.GetComponent<AvailableFacetPresenter>();
                    dummyFacet.SetActive(true);
                    allPresenters.Add(dummyPres);
                }
            }
            // The mapper receives each real presenter's Base first, followed by the dummies, in
            // that order.
            mapAvailableFacets(allPresenters);
            
            _presentersStored = true;
        }

        private void SlideRight()
        {
            if (!_presentersStored)
            {
                return;
            }
            var temp = _rightIndex;

            // The clamp keeps the index inside the real presenter list, even when _rightIndex
            // exceeds its last element.
            _currBtnIndex = Mathf.Clamp(temp, 0, _presenters.Count - 1);
            _horizontalPosition = 1f;

            // This is only one easing step. Update repeats the same Lerp every frame toward the
            // end set by _activeIndex. The step uses unscaled time, so the scroll still moves
            // while the time scale is zero.
            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition,
                _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
            _activeIndex = _rightIndex;
        }

        private void SlideLeft()
        {
            if (!_presentersStored)
            {
                return;
            }
            var currentIndex = 0;

            // The clamp is needed because Count - 1 is the upper bound; it would be -1 only if the
            // list were empty, which _presentersStored rules out.
            _currBtnIndex = Mathf.Clamp(currentIndex, 0, _presenters.Count - 1);
            _horizontalPosition = 0f;

            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition,
                _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
            _activeIndex = 0;
        }

        public void UpdateBaseStats(int irons, int mirrors, int veils, int hearts)
        {
            Iron.text = irons.ToString();
            Mirrors.text = mirrors.ToString();
            Veils.text = veils.ToString();
            Hearts.text = hearts.ToString();
        }

        /// <summary>
        /// Waits one second of unscaled time before allowing another gamepad-triggered slide. This
        /// gives the scroll view time to move before OnScreen is checked again.
        /// </summary>
        private IEnumerator Sliding()
        {
            float cur = 0;
            float dur = 1;
            while (cur < dur)
            {
                cur += Time.unscaledDeltaTime;
                yield return null;
            }
            _controllerCanScroll = true;
        }

        private void Update()
        {
            if (!_presentersStored)
            {
                return;
            }
            if (_gameState.GamepadActive.Value && _controllerCanScroll)
            {
                // OnScreen is refreshed on every presenter first, so the check on the selected one
                // uses this frame's scroll position.
                _presenters.ForEach(x => x.OnScreenCheck());
                var currPres = _presenters.FirstOrDefault(x => x.CurrentlySelected);
                if (currPres != null)
                {
                    if (!currPres.OnScreen)
                    {
                        _controllerCanScroll = false;
                        // Jumps to the opposite end. If the selection went off screen while on the
                        // left, the view goes right, and otherwise it goes left.
                        if (_activeIndex == 0)
                        {
                            SlideRight();
                        }
                        else
                        {
                            SlideLeft();
                        }
                        
                        StartCoroutine(Sliding());
                    }
                }
            }
            LeftArrowBtn.gameObject.SetActive(_activeIndex > 0);
            // The right arrow shows only at the left end and when at least _canFit non-null
            // presenters exist. With exactly 14 presenters and 14 cells it is still shown.
            RightArrowBtn.gameObject.SetActive(_activeIndex == 0 && _presenters.Count(x => x != null) >= _canFit);

            // Recomputed every frame, so the view keeps easing toward the chosen end. At 60 fps
            // the Lerp factor is about 1/60 / 0.5 ≈ 0.033, which closes about 3% of the remaining
            // gap per frame.
            _horizontalPosition = _activeIndex > 0 ? 1f : 0f;
            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition,
                _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
        }

        public void DestroyFacetObjects(List<GameObject> children)
        {
            // Unity's Destroy removes each object at the end of the frame, not immediately.
            children.ForEach(child => Destroy(child));
        }

        public override void OnDestroy()
        {
            // Releases the gamepad subscriptions before the base teardown runs.
            _gamepadDisposables.ForEach(x => x.Dispose());
            _gamepadDisposables = new List<IDisposable>();
            base.OnDestroy();
        }
    }
}
