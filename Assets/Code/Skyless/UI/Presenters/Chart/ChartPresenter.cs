/*
 * Runs the chart window: it shows the window, pauses the game, tracks the viewed region and draws
 * chart lines with Vectrosity. Show scales the scene root, stores the region-change callback,
 * wires the zoom buttons to the chart camera, subscribes once to gamepad changes and pauses the
 * game. It records whether the game was already paused, so Hide only lifts a pause that Show set.
 * The arrow buttons start a coroutine that fades the chart image out, moves to the next available
 * region through ChangeRegion and SetRegion, and fades back in. SetRegion passes the index to the
 * stored callback, and _transitioning blocks overlapping fades.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using ModestTree;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Chart
{

    public class ChartPresenter : Presenter, IChartPresenter
    {
        #region Binding Methods / Event Listeners & Callback Functions (BASE  : Presenter)

        [Inject] private IGameState _gameState;
        [Inject] private IPreferencesService _preferences;
        [Inject] private IConfiguration _configuration;

        /// <summary>
        /// Set once the gamepad subscriptions exist, so repeated Show calls add no more.
        /// </summary>
        private bool _triggersSet;
        /// <summary>
        /// True when Show found the game already paused; Hide then leaves the pause on.
        /// </summary>
        private bool _wasPausedAlready;

        /// <summary>
        /// Used as the initial capacity of each circle's point list.
        /// </summary>
        public int CircleSegments = 60;
        public float LineWidth = 5f;

        /// <summary>
        /// Index into _configuration.BaseGameRegions for the region currently shown.
        /// </summary>
        int _viewingRegion;

        public Transform SceneRoot;
        public Transform Character;
        public Camera ChartCamera;
        public ChartCamera ChartCameraScript;

        public Texture LineTexture;
        public Texture DottedLineTexture;
        public Color LineColor;

        public RawImage ChartRenderer;
        public Button ZoomOutButton;
        public Button ZoomInButton;
        public Button CloseButton;

        public GameObject GamepadZoomout;
        public GameObject GamepadZoomin;
        public GameObject GamepadBack;
        public GameObject LegendFooterObjects;
        public GridLayoutGroup ZoomGrid;

        [Header("Audio")]
        public AudioClip Zoom;
        public AudioClip Close;

        [Header("Legend")]
        public Candlelight.UI.HyperText RegionName;

        public Animator Animator;

        /// <summary>
        /// Animator bool that follows whether the legend is expanded.
        /// </summary>
        private static string ANIM_EXPANDED = "Expanded";
        public GameObject ChartLegendIcons;
        public Button LegendExpand;

        public Button RightArrow;
        public Button LeftArrow;

        float relativeUnit;

        public Transform GetSceneRoot()
        {
            return SceneRoot;
        }

        /// <summary>
        /// Gamepad subscriptions made in Show, disposed in OnDestroy.
        /// </summary>
        IList<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Set by Show and called by SetRegion, so Show must run before any region change.
        /// </summary>
        Action<int, bool> _regionChangeCallback;
        /// <summary>
        /// True while a region fade runs; while set, the arrow buttons are not interactable.
        /// </summary>
        bool _transitioning;
        IChartController _controller;

        ChartCamera IChartPresenter.ChartCameraScript
        {
            get { return ChartCameraScript; }
        }

        Transform IChartPresenter.Character
        {
            get { return Character; }
        }

        Button IChartPresenter.ZoomOutButton
        {
            get { return ZoomOutButton; }
        }

        Button IChartPresenter.ZoomInButton
        {
            get { return ZoomInButton; }
        }

        Button IChartPresenter.CloseButton
        {
            get { return CloseButton; }
        }

        GameObject IChartPresenter.GamepadZoomout
        {
            get { return GamepadZoomout; }
            set { GamepadZoomout = value; }
        }

        GameObject IChartPresenter.GamepadZoomin
        {
            get { return GamepadZoomin; }
            set { GamepadZoomin = value; }
        }

        GameObject IChartPresenter.GamepadBack
        {
            get { return GamepadBack; }
            set { GamepadBack = value; }
        }
        
        GridLayoutGroup IChartPresenter.ZoomGrid
        {
            get { return ZoomGrid; }
            set { ZoomGrid = value; }
        }

        public void StoreController(IChartController controller)
        {
            _controller = controller;
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Chart/ChartWindow"; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// These listeners only play sounds.
        /// </summary>
        private void Start()
        {
            _transitioning = false;
                        
            ZoomOutButton.onClick.AddListener(() =>
            {
                SfxService.Play(Zoom);                
            });

            ZoomInButton.onClick.AddListener(() =>
            {
                SfxService.Play(Zoom);                
            });

            CloseButton.onClick.AddListener(() =>
            {
                SfxService.Play(SfxService.SFXList.ChartClose);
            });
            
            LegendExpand.SetOnClick(Expanded);

            RightArrow.SetOnClick(() => FadeBetweenRegions(false));
            LeftArrow.SetOnClick(() => FadeBetweenRegions(true));
            
        }

        public void Expanded()
        {
            // Toggles the stored legend preference between 1 and 0, then sets the icons and
            // animator to match. Any stored value other than 1 becomes 1.
            _preferences.ChartLegend = _preferences.ChartLegend == 1 ? 0 : 1;
            ChartLegendIcons.SetActive(_preferences.ChartLegend == 1);
            Animator.SetBool(ANIM_EXPANDED, _preferences.ChartLegend == 1);
        }

        public override void OnDestroy()
        {
            // Every subscription is disposed and the list is replaced with an empty one before the
            // base cleanup runs.
            _disposables.ForEach(x =>
            {
                x.Dispose();
            });
            _disposables = new List<IDisposable>();

            base.OnDestroy();
        }

        /// <summary>
        /// The player marker always takes the given position and rotation. Its scale follows the
        /// camera's zoomI only while zoomI is below MaxChartZoom times LandmarkScalingThreshold;
        /// otherwise the previous scale is kept. Example: with MaxChartZoom 10 and threshold 0.5,
        /// zoomI 3 scales the marker to 3, while zoomI 6 leaves it unchanged.
        /// </summary>
        public void SetPlayerPosition(Vector2 pos, float angle)
        {
            Character.transform.localPosition = pos;
            Character.transform.localEulerAngles = new Vector3(0, 0 ,angle);

            var thisChartCamera = ChartCameraScript;

            if (thisChartCamera.zoomI < _configuration.MaxChartZoom * thisChartCamera.LandmarkScalingThreshold)
            {
                float scalar = thisChartCamera.zoomI;
                Character.transform.localScale = new Vector3(scalar, scalar, scalar);
                
            }
        }
        
        /// <summary>
        /// Steps the index one place in the chosen direction, wrapping at both ends, and repeats
        /// until it lands on an available region. Example: with four regions where only 0 and 2 are
        /// available, going right from 0 skips 1 and stops at 2. Going left from 0 wraps to 3,
        /// skips it and stops at 2.
        /// </summary>
        public void ChangeRegion(bool left)
        {
            int lastValue = _configuration.BaseGameRegions.Count() - 1;
            do
            {
                if (_viewingRegion == 0 && left)
                {
                    _viewingRegion = lastValue;
                }
                else if (_viewingRegion == lastValue && !left)
                {
                    _viewingRegion = 0;
                }
                else
                {
                    _viewingRegion += left ? -1 : 1;
                }
            }
            while (_configuration.BaseGameRegions[_viewingRegion].Available == false);
            
            SetRegion(_viewingRegion, true);
            // After the switch, the zoom input is set to the configured maximum chart zoom.
            ChartCameraScript.ZoomInput = _configuration.MaxChartZoom;
        }

        public void SetRegion(int region, bool cameraTween)
        {
            _viewingRegion = region;
            RegionName.text = SpaceRegionName(_configuration.BaseGameRegions[_viewingRegion].Name);
            _regionChangeCallback(region, cameraTween);

        }
        
        /// <summary>
        /// Inserts a space before each uppercase letter that does not already follow a space,
        /// leaving the first character as is. Example: "TheOpenSky" becomes "The Open Sky", and
        /// "Open Sky" is unchanged. Null or empty input gives an empty string.
        /// </summary>
        private string SpaceRegionName(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            var sb = new StringBuilder(text.Length * 2);
            sb.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if (char.IsUpper(text[i]) && text[i - 1] != ' ') sb.Append(' ');
                sb.Append(text[i]);
            }
            return sb.ToString();
        }

        public void Show(Action<int, bool> regionChangeCallback)
        {
            
            // Sets the scene root's local scale to the inverse of its parent's world scale,
            // cancelling it out. Example: a parent lossy scale of 0.5 gives a local scale of 2.
            var scale = new Vector3(1f / SceneRoot.transform.parent.lossyScale.x,
                1f / SceneRoot.transform.parent.lossyScale.y, 1f / SceneRoot.transform.parent.lossyScale.z);
            SceneRoot.transform.localScale = scale;
            _regionChangeCallback = regionChangeCallback;

            ChartLegendIcons.SetActive(_preferences.ChartLegend == 1);
            Animator.SetBool(ANIM_EXPANDED, _preferences.ChartLegend == 1);

            ZoomOutButton.SetOnClick(ChartCameraScript.ZoomOutButton);
            ZoomInButton.SetOnClick(ChartCameraScript.ZoomInButton);

            gameObject.SetActive(true);
            Character.SetAsLastSibling();
            if (!_triggersSet)
            {
                // Two subscriptions, one for true and one for false, both call
                // ConfigureButtonLayout, so the layout is redone on every change. They are kept
                // for disposal in OnDestroy.
                _disposables.Add(_gameState.GamepadActive
                    .Where(x => x)
                    .Subscribe(y => {
                        ConfigureButtonLayout();
                    }));

                _disposables.Add(_gameState.GamepadActive
                    .Where(x => !x)
                    .Subscribe(y => {
                        ConfigureButtonLayout();
                    }));
                _triggersSet = true;
            }

            if (_gameState.GamePaused.Value)
            {
                _wasPausedAlready = true;
            }
            else
            {
                _gameState.GamePaused.SetValueAndForceNotify(true);
            }
        }
        /// <summary>
        /// Gamepad mode widens the zoom button spacing from 20 to 50 and shows the gamepad prompts
        /// and legend footer; otherwise these prompts are hidden.
        /// </summary>
        private void ConfigureButtonLayout()
        {
            if (!_gameState.GamepadActive.Value)
            {
                ZoomGrid.spacing = new Vector2(20, 0);
                GamepadZoomin.SetActive(false);
                GamepadZoomout.SetActive(false);
                GamepadBack.SetActive(false);
                LegendFooterObjects.SetActive(false);
            }
            else
            {
                ZoomGrid.spacing = new Vector2(50, 0);
                GamepadZoomin.SetActive(true);
                GamepadZoomout.SetActive(true);
                GamepadBack.SetActive(true);
                LegendFooterObjects.SetActive(true);
            }
        }

        /// <summary>
        /// If the game was paused before Show, Hide only clears the flag. If a fade is running, the
        /// chart image is restored to full alpha at once and the arrows are re-enabled, because
        /// deactivating the object stops its running coroutines.
        /// </summary>
        public void Hide()
        {
            if (_wasPausedAlready)
            {
                _wasPausedAlready = false;
            }
            else
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }

            if (_transitioning)
            {
                ChartRenderer.CrossFadeAlpha(1, 0, true);
                Transitioning(false);
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Creates a circle for rendering in 3d.
        /// </summary>
        /// <param name="isOuter">If false, makes the circle dotted</param>
        /// <returns></returns>
        public VectorLine CreateCircle(bool isOuter)
        {
            // The line starts with an empty point list whose capacity is CircleSegments.
            List<Vector3> points = new List<Vector3>(CircleSegments);
            VectorLine line = new VectorLine("Circle", points, 
                isOuter ? LineTexture : DottedLineTexture, LineWidth, 
                LineType.Discrete, Joins.Weld);
            // Dotted circles use textureScale 2 and solid ones use 1.
            line.textureScale = isOuter ? 1f : 2f;
            line.color = LineColor;
            line.layer = LayerMask.NameToLayer("Chart");
            // Sets Vectrosity's 3D camera to the chart camera before drawing.
            VectorLine.SetCamera3D(ChartCamera);
            line.Draw3D();

            return line;
        }

        /// <summary>
        /// Creates a line for rendering in 3d
        /// </summary>
        public VectorLine CreateLine(Vector3 start, Vector3 end)
        {
            List<Vector3> points = new List<Vector3>(2);
            points.Add(start);
            points.Add(end);
            
            // Uses the solid texture and the default line type, on the same Chart layer as the
            // circles.
            VectorLine line = new VectorLine("Connection", points, LineTexture, LineWidth);
            line.layer = LayerMask.NameToLayer("Chart");
            line.Draw3D();

            return line;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Ignored while a fade runs. Otherwise it releases any held controller input before
        /// starting the fade coroutine.
        /// </summary>
        public void FadeBetweenRegions(bool left)
        {
            if (_transitioning) return;
            if (_controller != null)
            {
                _controller.UnpressAll();
            }
            StartCoroutine(Fade(left));            
        }

        /// <summary>
        /// Uses unscaled delta time, so the timing ignores Time.timeScale. The sequence is: fade
        /// out over ChartRegionFadeTime, change region, wait ChartRegionDelay, then start the fade
        /// in. _transitioning is cleared when the fade in starts, not when it finishes.
        /// </summary>
        private IEnumerator Fade(bool left)
        {
            Transitioning(true);
            float time = 0;
            ChartRenderer.CrossFadeAlpha(0, _configuration.ChartRegionFadeTime, true);
            while (time < _configuration.ChartRegionFadeTime)
            {
                time += Time.unscaledDeltaTime;
                yield return null;
            }
            time = 0;
            ChangeRegion(left);
            while (time < _configuration.ChartRegionDelay)
            {
                time += Time.unscaledDeltaTime;
                yield return null;
            }
            ChartRenderer.CrossFadeAlpha(1, _configuration.ChartRegionFadeTime, true);
            Transitioning(false);
        }

        /// <summary>
        /// Keeps the flag and the arrow buttons' interactable state in step.
        /// </summary>
        private void Transitioning(bool transitioning)
        {
            _transitioning = transitioning;
            RightArrow.interactable = !transitioning;
            LeftArrow.interactable = !transitioning;
        }

        #endregion
    }
}
