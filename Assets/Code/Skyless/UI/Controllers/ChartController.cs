/*
 * Builds and drives the in-game chart map. Initialise creates the chart presenter, binds hotkeys
 * and a per-frame update, lays out every available region with its ring lines, scene icons and
 * discovered landmarks, and then hides the window. Each time the chart opens, the layout runs
 * again so that newly available regions and newly scouted or discovered landmarks appear, while
 * _layedOutLandmarks and RegionObjects stop anything being built twice. While a player actor
 * exists, each frame shifts the player's world position by a per-region offset, clears fog in each
 * region object and moves the player marker. Every subscription is collected in _disposables and
 * disposed when the game returns to the title screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Chart;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Chart;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using Vectrosity;
using IController = Skyless.Assets.Code.Skyless.UI.Interfaces.IController;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Initialise must run before the chart is toggled, scouted or pressed, because _chartWindow,
    /// _disposables, LandmarksFound and TransientLandmarkBehaviours are only created there.
    /// </summary>
    public class ChartController : Controller, IChartController
    {
        private IGameState _gameState;
        private IPresenterFactory<IChartPresenter> _chartPresenterFactory;
        private ICharacterService _characterService;
        private IWorldDataRepository _worldDataRepository;
        private IPlayerInput _playerInput;
        private ILocomotiveService _locomotiveService;
        private IConfiguration _configuration;
        private readonly ITooltip _tooltip;
        private readonly ChartLandmarkFactory _chartLandmarkFactory;
        private readonly IUnityTime _unityTime;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private IChartPresenter _chartWindow;
        private List<SkylessScene> _layedOutScenes;
        
        
        /// <summary>
        /// Holds every landmark icon created by LayoutLandMarks, so Display can refresh them and
        /// ObjectPressed can unpress them; transient scouted icons live in
        /// TransientLandmarkBehaviours instead.
        /// </summary>
        private List<ChartLandmarkObject> SceneObjects = new List<ChartLandmarkObject>();
        
        /// <summary>
        /// Each LandmarkData is added here the first time LayoutLandMarks reaches it, so repeated
        /// LayoutRegion calls give a landmark at most one icon.
        /// </summary>
        private List<LandmarkData> _layedOutLandmarks;
        /// <summary>
        /// Landmarks reported by ScoutDiscover. LayoutLandMarks gives them a runtime Landmark on
        /// their scene and drops an entry once that scene landmark is marked discovered.
        /// </summary>
        public List<LandmarkData> LandmarksFound { get; set; }
        /// <summary>
        /// Maps each scouted transient LandmarkBehaviour to its chart icon; key presence blocks
        /// duplicate icons and is what ScoutClearTransient and GetTransientLandmark check.
        /// </summary>
        public Dictionary<LandmarkBehaviour, GameObject> TransientLandmarkBehaviours { get; set; }
        
        
        
        private bool _firstTime = false;
        /// <summary>
        /// World-to-chart scale applied to every position and radius, e.g. a region radius of 5000
        /// becomes a chart circle of radius 500.
        /// </summary>
        private float _relativeUnit = 0.1f;
        /// <summary>
        /// Last value passed to ChartRegionSwitch; scene icons created later start transparent when
        /// it is true, so they match the current view.
        /// </summary>
        private bool regionView;
        /// <summary>
        /// Set by the latest ScoutDiscover call and passed to each landmark icon that
        /// LayoutLandMarks creates afterwards.
        /// </summary>
        private bool _accurateScouting;
        private Texture2D _fogTexture;
        private float time;
        private Region _region;
        private IFooterController _footerController;
        /// <summary>
        /// Captured by Display and restored, then set back to null, by Close.
        /// </summary>
        private GameObject _previouslySelected;
        private Action _previousBackAction;
        private List<IDisposable> _disposables;
        /// <summary>
        /// One ChartRegionObject per laid-out region; an entry marks the region as built, so its
        /// rings and scene icons are created only once.
        /// </summary>
        private Dictionary<Region, ChartRegionObject> RegionObjects = new Dictionary<Region, ChartRegionObject>();
        /// <summary>
        /// Collects each ring VectorLine that LayoutRegion draws.
        /// </summary>
        public List<VectorLine> Lines = new List<VectorLine>();

        /// <summary>
        /// Line widths given to the outer region ring and to the inner ring circles.
        /// </summary>
        private static class ChartSizes
        {
            public const int RegionRingThickness = 30;
            public const int InnerRingThickness = 10;
        }

        /// <summary>
        /// Only stores dependencies; no chart objects exist until Initialise runs.
        /// </summary>
        public ChartController(IGameState gameState, IPresenterFactory<IChartPresenter> chartPresenterFactory,
            IWorldDataRepository worldDataRepository, ICharacterService characterService, IPlayerInput playerInput, ILocomotiveService locomotiveService, IUnityTime unityTime, IConfiguration configuration, ITooltip tooltip, ChartLandmarkFactory chartLandmarkFactory, IRuntimeInputHandler runtimeInputHandler)
        {
            _gameState = gameState;
            _chartPresenterFactory = chartPresenterFactory;
            _worldDataRepository = worldDataRepository;
            _characterService = characterService;
            _playerInput = playerInput;
            _locomotiveService = locomotiveService;
            _unityTime = unityTime;
            _configuration = configuration;
            _tooltip = tooltip;
            _chartLandmarkFactory = chartLandmarkFactory;
            _runtimeInputHandler = runtimeInputHandler;
        }

        
        
        /// <summary>
        /// Called by ToggleChart when opening, with whatever UI object the event system has
        /// selected at that moment, which may be null.
        /// </summary>
        private void StoreIndexButton(GameObject indexBtn)
        {
            _indexBtn = indexBtn;
        }

        public void SetFooter(IFooterController footerController)
        {
            _footerController = footerController;
        }

        /// <summary>
        /// Only regions already laid out have entries, so unavailable regions are skipped.
        /// </summary>
        public void RedrawAllFog()
        {
            foreach (var kvp in RegionObjects)
            {
                kvp.Value.RedrawFog();
            }
        }

        /// <summary>
        /// Each subscription filters the shared WhenKeyDown stream by one ControlOption. The
        /// lambdas read _chartWindow when a key fires, so they see the presenter created later in
        /// Initialise. The zoom bindings call the chart camera script directly, while the Scout and
        /// tab keys go through KeybindingPressed, which ignores them unless the chart is open.
        /// </summary>
        private void BindHotkeys()
        {
            _disposables.Add(_playerInput.WhenKeyDown
                .Where(x => x.Option == ControlOption.Chart)
                .Subscribe(y => ToggleChart()));
            
            _disposables.Add(_playerInput.WhenKeyDown
                    .Where(x => x.Option == ControlOption.UISelect)
                    .Subscribe(y => _chartWindow.ChartCameraScript.ZoomInButton()));
            
            _disposables.Add(_playerInput.WhenKeyDown
                .Where(x => x.Option == ControlOption.UISubmit)
                .Subscribe(y => _chartWindow.ChartCameraScript.ZoomOutButton()));
            
            
            _disposables.Add(_playerInput.WhenKeyDown
                .Where(x => x.Option == ControlOption.Scout)
                .Subscribe(y => KeybindingPressed(y.Option)));
            
            _disposables.Add(_playerInput.WhenKeyDown
                .Where(x => x.Option == ControlOption.UITabLeft)
                .Subscribe(y => KeybindingPressed(y.Option)));
            
            _disposables.Add(_playerInput.WhenKeyDown
                .Where(x => x.Option == ControlOption.UITabRight)
                .Subscribe(y => KeybindingPressed(y.Option)));
        }


        public void Initialise()
        {
            // Has to precede BindHotkeys and the other Add calls below, which all append to this
            // list.
            _disposables = new List<IDisposable>();
            LandmarksFound = new List<LandmarkData>();
            TransientLandmarkBehaviours = new Dictionary<LandmarkBehaviour, GameObject>();
            BindHotkeys();

            // Puts Vectrosity's shared line canvas at sorting order -1, so it is drawn behind
            // canvases with a higher order.
            VectorLine.canvas.sortingOrder = -1;
            
            // StoreController gives the presenter a back-reference, so its own UI can call into
            // this controller.
            _chartWindow = _chartPresenterFactory.Create(Director.Chart, string.Empty);
            _chartWindow.StoreController(this);
            

            _layedOutLandmarks = new List<LandmarkData>();
            
            _layedOutScenes = new List<SkylessScene>();

            // Runs UpdatePlayerPosition every frame for as long as this subscription lives,
            // whether the chart is open or not.
            _disposables.Add(Observable.EveryUpdate()
                .Subscribe(x =>{
                    UpdatePlayerPosition();
                }));

            _chartWindow.ChartCameraScript.Controller = this;
            _firstTime = true;
            // Lays out the regions available now; LayoutRegion returns early for the others, and
            // they are retried each time Display runs.
            foreach (var r in _characterService.CurrentCharacter.GeneratedWorld.Regions)
            {
                LayoutRegion(r);
            }
            _chartWindow.CloseButton.SetOnClick(Close);
            // _previouslySelected and _previousBackAction are still null here, so this call only
            // hides the window, sets InChart to false and deselects.
            Close();

            // The subscription is itself in _disposables, so DestroyChart disposes it along with
            // every other subscription.
            _disposables.Add(_gameState.ReturningToTitleScreen
                .Where(x => x)
                .Subscribe(y =>
                {
                    DestroyChart();
                }));
        }
        
        /// <summary>
        /// Does nothing unless the chart is open and the presenter exists. Scout expands the
        /// window, and the left and right tab keys pass true and false to FadeBetweenRegions.
        /// </summary>
        private void KeybindingPressed(ControlOption option)
        {
            if (!_gameState.InChart || _chartWindow == null)
                return;
            
            if (option == ControlOption.Scout)
                _chartWindow.Expanded();
            
            if (option == ControlOption.UITabLeft)
                _chartWindow.FadeBetweenRegions(true);
            
            if (option == ControlOption.UITabRight)
                _chartWindow.FadeBetweenRegions(false);
        }

        /// <summary>
        /// Disposes the hotkeys, the per-frame update and the title-screen subscription, empties
        /// the region, icon and scouted lists, then destroys the presenter.
        /// </summary>
        private void DestroyChart()
        {
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
            RegionObjects.Clear();
            SceneObjects.Clear();
            LandmarksFound.Clear();
            _chartWindow.Destroy();
        }

        /// <summary>
        /// Works in two passes. The first runs only when the region has no entry in RegionObjects
        /// yet: it instantiates the region prefab, draws the outer and inner rings and places each
        /// scene icon. The second runs on every call for every scene and adds landmark icons, so
        /// landmarks scouted or discovered since the last call show up. An unavailable region
        /// returns before either pass and creates nothing.
        /// </summary>
        void LayoutRegion(Region region)
        {
            var regionData = _worldDataRepository.GetRegion(region);
            if (!regionData.Available)
            {
                return;
            }
            ChartRegionObject chartRegionObject = null;
            if (RegionObjects.ContainsKey(region))
            {
                chartRegionObject = RegionObjects[region];
            }
            else
            {
                // Clones the region prefab loaded from Resources. The "as" cast yields null if the
                // loaded asset is not a GameObject.
                GameObject regionObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chart/SceneRegion")) as GameObject;
                chartRegionObject = regionObject.GetComponent<ChartRegionObject>();
                chartRegionObject.Setup(region, regionData, _relativeUnit, this, _configuration.EditorMode);
                RegionObjects.Add(region, chartRegionObject);
                regionObject.transform.parent = _chartWindow.GetSceneRoot();
                // For example, a name containing "Albion" gives (-100000,-100000), which scales to
                // a local position of (-10000,-10000) under the scene root.
                regionObject.transform.localPosition = ReturnRegionPosition(regionData.Name) * _relativeUnit;
                regionObject.transform.localScale = Vector3.one;
                // The outer ring uses the region radius and is parented to the region object
                // itself, with sorting order 5 so that it draws above the default order.
                var ch1 = _chartWindow.CreateCircle(true);
                ch1.MakeCircle(Vector2.zero, Vector3.back, regionData.Radius * _relativeUnit);
                ch1.lineWidth = ChartSizes.RegionRingThickness;
                ch1.Draw3D();
                ch1.GetMeshRenderer().sortingOrder = 5;
                ch1.SetParent(chartRegionObject.transform, false);
                Lines.Add(ch1);
                // Starts at index 1, so ring 0 gets no circle; with three rings defined, two inner
                // circles are drawn. These are parented to ChartView, not to the region transform.
                for (int j = 1; j < GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings.Length; j++)
                {
                    var radius2 = GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[j].Radius;
                    var ch2 = _chartWindow.CreateCircle(false);
                    ch2.MakeCircle(Vector2.zero, Vector3.back, radius2 * _relativeUnit);
                    ch2.lineWidth = ChartSizes.InnerRingThickness;
                    ch2.Draw3D();
                    ch2.SetParent(chartRegionObject.ChartView, false);
                    Lines.Add(ch2);
                }
                foreach (var row in region.Segments)
                {
                    foreach (var segment in row)
                    {
                        // Segments without a scene leave a gap and get no icon.
                        if (segment.SkylessScene == null)
                        {
                            continue;
                        }
                        // Only the segment at ring 0, index 0 counts as core.
                        var core = segment.Position.Index == 0 && segment.Position.Ring == 0;

                        SceneData sceneData;
                        
                        // In play-test mode the scene data comes from the scene's script instance
                        // instead of the world data repository.
                        if (_gameState.PlayTestMode)
                        {
                            sceneData = segment.SkylessScene.ScriptInstance.ScenesData;
                        }
                        else
                        {
                            sceneData = _worldDataRepository.GetScene(segment.SkylessScene);
                        }
                        LayoutScene(segment.SkylessScene, sceneData, chartRegionObject, segment, core);
                    }
                }
            }
            // Runs on every call, even for regions built earlier, because landmark visibility
            // changes as scouting and discovery progress.
            foreach (var row in region.Segments)
            {
                foreach (var segment in row)
                {
                    if (segment.SkylessScene == null)
                    {
                        continue;
                    }
                    var core = segment.Position.Index == 0 && segment.Position.Ring == 0;

                    SceneData sceneData;
                    
                    if (_gameState.PlayTestMode)
                    {
                        sceneData = segment.SkylessScene.ScriptInstance.ScenesData;
                    }
                    else
                    {
                        sceneData = _worldDataRepository.GetScene(segment.SkylessScene);
                    }
                    LayoutLandMarks(segment.SkylessScene, sceneData, chartRegionObject, region);
                }
            }
        }

        /// <summary>
        /// Tests the substrings in a fixed order, and the first match wins. A name matching none of
        /// them is placed at the origin; for example, a name containing "Blue Kingdom" gives
        /// (0,100000), which becomes (0,10000) after scaling.
        /// </summary>
        private Vector2 ReturnRegionPosition(string name)
        {
            var trimmedName = name.Contains("Eleutheria");

            if (trimmedName)
            {
                return new Vector2(100000, -100000);
            }
            var trimmedNameBK = name.Contains("Blue Kingdom");

            
            if (trimmedNameBK)
            {
                return new Vector2(0, 100000);
            }
            var trimmedNameA = name.Contains("Albion");

            
            if (trimmedNameA)
            {
                return new Vector2(-100000, -100000);
            }

            return new Vector2(0, 0);
        }

        /// <summary>
        /// Shifts a world position by a fixed offset chosen by region name and leaves z untouched.
        /// Callers pass WorldRegion.ToString(), so the match is against enum names, and an
        /// unmatched name returns the position unchanged. For example, Albion with (1000,2000,0)
        /// gives (-35000,-34000,0), which is (-3500,-3400) after scaling.
        /// </summary>
        private Vector3 ReturnPositionWithRegionOffset(string name, Vector3 playerPosition)
        {
            var trimmedName = name.Contains("Eleutheria");

            if (trimmedName)
            {
                return new Vector3(
                    playerPosition.x + 44650,
                    playerPosition.y - 67700,
                    playerPosition.z
                    );
            }
            var trimmedNameBK = name.Contains("BlueKingdom");

            
            if (trimmedNameBK)
            {
                return new Vector3(
                    playerPosition.x - 55350,
                    playerPosition.y + 67700,
                    playerPosition.z
                    );
            }
            var trimmedNameA = name.Contains("Albion");

            
            if (trimmedNameA)
            {
                return new Vector3(
                    playerPosition.x - 36000,
                    playerPosition.y - 36000,
                    playerPosition.z
                    );
            }

            return playerPosition;
        }

        /// <summary>
        /// Places one scene icon by rotating it to its segment and pushing it out to its ring. The
        /// matrix rotates by arc times index after translating up by the scaled ring radius. For
        /// example, a 45 degree arc at index 2 with ring radius 1000 and a zero scene position
        /// rotates (0,100) by 90 degrees, giving (-100,0).
        /// </summary>
        private void LayoutScene(SkylessScene scene, SceneData sceneData, ChartRegionObject chartRegionObject, Segment segment, bool core)
        {
            GameObject chartObjectObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chart/ChartSceneObject")) as GameObject;
            chartObjectObject.name = sceneData.name;
            var chartObjectScript = chartObjectObject.GetComponent<ChartSceneObject>();
            chartObjectScript.Init(sceneData);
            // Keeps a new icon consistent with the current view mode set by ChartRegionSwitch.
            chartObjectScript.Image.color = (regionView ? Color.clear : Color.white);
            chartObjectObject.transform.SetParent(chartRegionObject.ChartView, false);
            var segmentAngle = GeographyConstants.GetSegmentArc(sceneData.Region, segment.Position.Ring) *
                               segment.Position.Index;
            var matrix = Matrix4x4.Rotate(Quaternion.Euler(0, 0, segmentAngle));
                                
            matrix *= Matrix4x4.Translate(new Vector3(0,GeographyConstants.GetRingRadius(sceneData.Region, segment.Position.Ring) * _relativeUnit, 0));

            chartObjectObject.transform.localPosition = matrix.MultiplyPoint(scene.Position) ;
            // Turns the icon to the segment's angle, so icons line up around the ring.
            chartObjectObject.transform.localEulerAngles = new Vector3(0,0,segmentAngle);

            // Sorting order -1 draws the core scene's image behind the other icons.
            if (core)
            {
                chartObjectScript.Image.sortingOrder = -1;
            }
        }

        /// <summary>
        /// For each landmark of the scene, finds its scouted record (found) and its runtime entry
        /// on the scene (activated) by ID. An icon is created when the landmark was scouted or its
        /// runtime entry is discovered, and not already laid out.
        /// </summary>
        private void LayoutLandMarks(SkylessScene scene, SceneData sceneData, ChartRegionObject chartRegionObject, Region region)
        {
            foreach (var landmark in sceneData.LandmarkDatas)
            {
                var found = LandmarksFound.FirstOrDefault(x => x.ID == landmark.ID);
                var activated = scene.Landmarks.FirstOrDefault(x => x.InstanceId == landmark.ID);

                // A scouted landmark the scene does not yet track gets a runtime Landmark, and the
                // lookup runs again so activated refers to the new entry.
                if (found != null && activated == null)
                {
                    AddLandmarkToPlayer(scene, found);
                    activated = scene.Landmarks.FirstOrDefault(x => x.InstanceId == landmark.ID);
                }

                if (found != null || (activated != null && activated.IsDiscovered))
                {
                    // The landmark is recorded before the weather check, so a weather landmark is
                    // marked as handled once and never gets an icon.
                    if (_layedOutLandmarks.Contains(landmark))
                        continue;
                    
                    _layedOutLandmarks.Add(landmark);
                    if (landmark.IconType == eIconType.Weather)
                        continue;
                    
                    // Once the scene's own entry is discovered, the scouted record is dropped;
                    // later layouts still show the landmark through the discovered flag.
                    if (activated != null && activated.IsDiscovered)
                        LandmarksFound.RemoveAll(x => x.ID == landmark.ID);
                    // The factory creates the icon under ChartView; GetComponent on its own
                    // GameObject returns the icon component used below.
                    ChartLandmarkObject activeScoutedLandmark = _chartLandmarkFactory.Create(chartRegionObject.ChartView);
                    
                    GameObject required = activeScoutedLandmark.gameObject;
                    ChartLandmarkObject chartLandmarkObject =
                        required.GetComponent<ChartLandmarkObject>();
                    SceneObjects.Add(chartLandmarkObject);
                    required.transform.parent = chartRegionObject.ChartView;

                    // Adds the landmark's offset to the scene position, scales the sum and rotates
                    // it by the parent segment's rotation. For example, scene (100,0) plus local
                    // (0,50) scaled by 0.1 gives (10,5); rotated by 90 degrees it becomes (-5,10).
                    required.transform.localPosition = Quaternion.Euler(0,0,scene.ParentSegment.GetRotation()) * ((scene.Position + landmark.LocalPosition) *
                                                                (_relativeUnit));
                    
                    // True only when the region passed in is Eleutheria; SetupSceneObject receives
                    // it as its last argument.
                    var trimmedName = region.WorldRegion == WorldRegion.Eleutheria;
                    chartLandmarkObject.SetupSceneObject(activated, landmark, _chartWindow.ChartCameraScript, this, _accurateScouting, trimmedName);
                }
            }
        }

        /// <summary>
        /// Wraps the data in a new runtime Landmark and appends it to the scene's list, with no
        /// check for an existing entry.
        /// </summary>
        private void AddLandmarkToPlayer(SkylessScene scene, LandmarkData landmark)
        {
            var landmarkRuntimeData = new Landmark(landmark);
            scene.Landmarks.Add(landmarkRuntimeData);
        }

        /// <summary>
        /// Does nothing while a pause menu, debug screen, modal or jettison modal is open.
        /// Otherwise it resets the footer's chart notification to 0 and closes or opens the chart.
        /// </summary>
        public void ToggleChart()
        {
            if (_gameState.InPauseMenu.Value || _gameState.InDebugScreen || _gameState.InModal || _gameState.InJettisonModal.Value)
                return;
            if (_footerController != null)
            {
                _footerController.ChartNotificationSet(0);
            }
            if (_gameState.InChart)
            {
                Close();
            }
            else
            {
                StoreIndexButton(EventSystem.current.currentSelectedGameObject);
                Display();
            }
        }

        /// <summary>
        /// The current selection and back action are captured before the input handler is cleared,
        /// so Close can restore them. The layout runs again, every icon is refreshed, and the
        /// camera is centred on the player; InChart is set only after the window is shown.
        /// </summary>
        private void Display()
        {
            _previouslySelected = EventSystem.current.currentSelectedGameObject;
            _runtimeInputHandler.SetFirstSelected(null);
            _previousBackAction = _runtimeInputHandler.ReturnBackAction();
            
            _runtimeInputHandler.ClearFooterSelection();
            _runtimeInputHandler.HardDeselect();


            foreach (var region in _characterService.CurrentCharacter.GeneratedWorld.Regions)
            {
                LayoutRegion(region);
            }
            SceneObjects.ForEach(x => x.UpdateIcon());
            foreach (var pin in TransientLandmarkBehaviours)
            {
                pin.Value.GetComponent<ChartLandmarkObject>().UpdateIcon();
            }

            _chartWindow.Show(RegionChanged);
            
            // Returns -1 when the player marker lies outside every laid-out region, in which case
            // the presenter's region is left as it was.
            var curRegion = ReturnRegion(_chartWindow.Character.position);
            if (curRegion != -1)
                _chartWindow.SetRegion(curRegion, false);
            
            SetCameraPosition(_chartWindow.Character.position);

            _gameState.InChart = true;
            _gameState.RecentlyInChart = true;
            
            

            // The back input now closes the chart; Close puts the earlier back action back.
            _runtimeInputHandler.SetBackAction(Close);
        }

        /// <summary>
        /// Called by the presenter with an index into the world's Regions list. The region must
        /// already be laid out, because the dictionary indexer throws for a missing key.
        /// </summary>
        void RegionChanged(int region, bool cameraTween)
        {
            var cur = _characterService.CurrentCharacter.GeneratedWorld.Regions[region];
                
            var curRegion = RegionObjects[cur];
            
            var rd = _worldDataRepository.GetRegion(cur);
            _chartWindow.ChartCameraScript.ChangeRegion
            (curRegion.transform.localPosition, rd.Radius * _relativeUnit, cameraTween);
        }

        /// <summary>
        /// Returns the index of the first laid-out region whose object lies within its scaled
        /// radius of pos, measured in 2D. For example, with a radius of 5000, a point up to 500
        /// units from the region centre counts as inside.
        /// </summary>
        int ReturnRegion(Vector3 pos)
        {
            for (int i = 0; i < _characterService.CurrentCharacter.GeneratedWorld.Regions.Count; i++)
            {
                var region = _characterService.CurrentCharacter.GeneratedWorld.Regions[i];
                if (RegionObjects.ContainsKey(region))
                {
                    var regionController = RegionObjects[region];
                    var regionData = _worldDataRepository.GetRegion(region);
                    if (Vector2.Distance(regionController.transform.position, pos) < regionData.Radius * _relativeUnit)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// The offset comes from the current region's enum name, so every region object receives
        /// the same shifted position to clear fog around. If no regions are laid out,
        /// newPlayerPosition stays at zero and the marker is placed at the origin.
        /// </summary>
        void UpdatePlayerPosition()
        {
            if (_locomotiveService.PlayerActor != null)
            {
                string regionName = _locomotiveService.PlayerActor._characterService.CurrentCharacter.GeneratedWorld
                    .GetCurrentRegion().WorldRegion.ToString();
                Vector3 newPlayerPosition = new Vector3(0f, 0f, 0f); 
                foreach (var regionKVP in RegionObjects)
                {
                    newPlayerPosition = ReturnPositionWithRegionOffset(regionName, _locomotiveService.PlayerTransform.position);
                    
                     regionKVP.Value.ClearFog(newPlayerPosition);
                    
                }
                // The marker takes the scaled x and y of the shifted position and the player's z
                // rotation as its heading.
                _chartWindow.SetPlayerPosition(
                    new Vector2(
                            newPlayerPosition.x,
                            newPlayerPosition.y
                        )
                    * _relativeUnit, _locomotiveService.PlayerTransform.eulerAngles.z);
            }
        }

        /// <summary>
        /// Hides the window and hands input back: the selection and back action captured by Display
        /// are restored only when present, and both are then cleared so a later Close restores
        /// nothing stale.
        /// </summary>
        void Close()
        {
            _chartWindow.Hide();
            _gameState.InChart = false;
            
            
            _runtimeInputHandler.HardDeselect();
            if (_previouslySelected != null)
            {
                _runtimeInputHandler.SetFirstSelected(_previouslySelected);
            }


            if (_previousBackAction != null)
            {
                _runtimeInputHandler.SetBackAction(_previousBackAction);
            }

            _previouslySelected = null;
            _previousBackAction = null;
            
            // Without a gamepad nothing should stay highlighted, so all selections are cleared.
            if (!_gameState.GamepadActive.Value)
            {
                _runtimeInputHandler.DeselectObjects();
            }
        }

        private GameObject _indexBtn;

        /// <summary>
        /// The camera tweens to the pressed icon only under mouse control (no gamepad and no
        /// keyboard camera use); every other icon in SceneObjects is unpressed either way.
        /// </summary>
        public void ObjectPressed(ChartLandmarkObject chartLandmarkObject)
        {
            if (!_gameState.GamepadActive.Value && !_chartWindow.ChartCameraScript.UsingKeyboard)
            {
                _chartWindow.ChartCameraScript.TweenTo(chartLandmarkObject.transform.position);
            }
            foreach (var sceneObj in SceneObjects)
            {
                if (sceneObj != chartLandmarkObject)
                {
                    sceneObj.Unpressed();
                }
            }
        }

        /// <summary>
        /// Only icons with a tooltip presenter are unpressed; transient icons are not in
        /// SceneObjects and are left alone.
        /// </summary>
        public void UnpressAll()
        {
            foreach (var sceneObj in SceneObjects.Where(x => x.TooltipPresenter != null))
            {
                sceneObj.Unpressed();
            }
        }

        public void ZoomTo(Vector3 pos)
        {
            var cc = _chartWindow.ChartCameraScript;
            // Sets zoom just under the configured maximum before tweening to pos.
            cc.ZoomInput = _configuration.MaxChartZoom - 0.001f;
            cc.TweenTo(pos);
        }

        public void SetCameraPosition(Vector3 pos)
        {
            var cc = _chartWindow.ChartCameraScript;
            // Moves the camera in x and y only, keeping its z so the chart stays at the same
            // depth.
            cc.transform.position = new Vector3(pos.x, pos.y, cc.transform.position.z);
        }

        
        /// <summary>
        /// The new mode is stored for icons created later, and each region object switches over 0.5
        /// seconds.
        /// </summary>
        public void ChartRegionSwitch(bool RegionView)
        {
            regionView = RegionView;
            var time = 0.5f;
            foreach (var kvp in RegionObjects)
            {
                kvp.Value.Switch(regionView, time);
            }
        }

        /// <summary>
        /// Appends without checking for duplicates; LayoutLandMarks takes the first match by ID and
        /// RemoveAll drops every copy.
        /// </summary>
        public void ScoutDiscover(List<LandmarkData> landmarks, bool accurateScouting)
        {
            _accurateScouting = accurateScouting;
            foreach (var landmark in landmarks)
            {
                LandmarksFound.Add(landmark);
            }
        }


        /// <summary>
        /// limit counts only icons actually added, so already tracked and weather landmarks do not
        /// use up addLimit. For example, with five landmarks, addLimit 2 and the first already
        /// tracked, the second and third are added.
        /// </summary>
        public void ScoutDiscoverTransient(List<LandmarkBehaviour> transientLandmarks, int addLimit, bool accurateScouting)
        {
            for (int limit = 0, current = 0; current < transientLandmarks.Count && limit < addLimit; current++)
            {
                var landmark = transientLandmarks[current];
                if (TransientLandmarkBehaviours.ContainsKey(landmark))
                {
                    continue;
                }

                if (landmark.IconType == eIconType.Weather)
                {
                    continue;
                }
                    
                

                // Uses the region the player is currently in, which must already be laid out, or
                // the indexer throws.
                ChartRegionObject chartRegionObject = RegionObjects[_locomotiveService.PlayerActor._characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion()];
                // The icon is created under the region object's parent, the scene root in
                // LayoutRegion, so the local position below is set in scene-root space.
                ChartLandmarkObject transientScoutedLandmark = _chartLandmarkFactory.Create(chartRegionObject.transform.parent);
                GameObject required = transientScoutedLandmark.gameObject;
                ChartLandmarkObject sceneObject =
                    required.GetComponent<ChartLandmarkObject>();
                required.name = "(Transient) " + landmark.name;
                required.transform.localPosition = ReturnPositionWithRegionOffset(_locomotiveService.PlayerActor._characterService.CurrentCharacter.GeneratedWorld
                                                       .GetCurrentRegion().WorldRegion.ToString(), landmark.transform.position) *
                                                   (_relativeUnit);
                // Keeps the world position while moving the icon under ChartView; the next line
                // then sets its world z to 0.
                required.transform.SetParent(chartRegionObject.ChartView, true);
                required.transform.position = new Vector3(required.transform.position.x,
                    required.transform.position.y, 0);
                
                // Here the Eleutheria flag comes from the region nearest the landmark's world
                // position, rather than from a segment's region as in LayoutLandMarks.
                var trimmedName = RegionLocationHelper.FindNearestRegion(landmark.transform.position, _worldDataRepository.GetAllRegions()).WorldRegion == WorldRegion.Eleutheria;
                
                // The transient icon gets a new runtime Landmark and LandmarkData built from the
                // behaviour, and uses the accurateScouting passed in, not the stored field.
                sceneObject.SetupSceneObject(new Landmark(landmark), new LandmarkData(landmark), _chartWindow.ChartCameraScript, this, accurateScouting, trimmedName);

                TransientLandmarkBehaviours.Add(landmark, required.gameObject);
                limit++;
            }
        }

        /// <summary>
        /// Ignores behaviours that are not tracked. For a DiscoveryBehaviour it also resets
        /// TransientFound, then destroys the icon and removes the key so a later scout can add a
        /// new one.
        /// </summary>
        public void ScoutClearTransient(LandmarkBehaviour landmarkBehaviour)
        {
            if (TransientLandmarkBehaviours.ContainsKey(landmarkBehaviour))
            {
                DiscoveryBehaviour dbs = landmarkBehaviour as DiscoveryBehaviour;
                if (dbs != null)
                {
                    dbs.TransientFound = false;
                }
                UnityEngine.Object.Destroy(TransientLandmarkBehaviours[landmarkBehaviour]);
                TransientLandmarkBehaviours.Remove(landmarkBehaviour);
            }
        }

        /// <summary>
        /// Returns null when the behaviour has no transient icon.
        /// </summary>
        public ChartLandmarkObject GetTransientLandmark(LandmarkBehaviour landmark)
        {
            if (TransientLandmarkBehaviours.ContainsKey(landmark))
                return TransientLandmarkBehaviours[landmark].GetComponent<ChartLandmarkObject>();

            return null;
        }


        /// <summary>
        /// The same root that LayoutRegion parents the region objects under.
        /// </summary>
        public Transform GetUiRoot()
        {
            return _chartWindow.GetSceneRoot();
        }
    }
}
