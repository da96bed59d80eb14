/*
 * Builds the world as regions split into rings of segments, picks a scene for each undiscovered
 * segment, and swaps whole regions behind a loading screen. GenerateNewWorld and GenerateRegion
 * choose scene data per segment. The LoadRegion overload with arguments raises the loading screen
 * and stores the target region and callbacks; the parameterless LoadRegion runs once the panel has
 * faded in, unloads the old region and hands a collection of skybox, tutorial and segment scenes
 * to the scene loader, which reports progress to UpdateScreen. ShowSegment and HideSegment then
 * activate and deactivate loaded segment scenes, sharing the set of shown positions and the
 * pending stagger timers for each segment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using Skyless.Assets.Code.Skyless.AI;
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Loading;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Sirenix.Utilities;
using UniRx;
using UnityEngine.SceneManagement;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Random = UnityEngine.Random;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public partial class WorldGenerator : Controller, IWorldGenerator
    {
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly ISceneLoader _sceneLoader;
        private readonly IRandomUtility _randomUtility;
        private readonly ILogger _logger;
        private bool _isLogging;
        private readonly IConfiguration _configuration;
        private readonly IPresenterFactory<IFullscreenPanelPresenter> _fullscreenPresenterFactory;
        private readonly IPresenterFactory<IBasicLoadingScreenPresenter> _basicLoadingPresenterFactory;
        private readonly ISFXService _sfxService;
        private readonly MetaNodeGraph _metaNodeGraph;
        private readonly ISkyboxController _skyboxController;
        private readonly IAmbientColourService _ambientColourService;
        private readonly IGameState _gameState;
        /// <summary>
        /// Positions of segments counted as active. It is filled during a region load and by
        /// ShowSegment, emptied on a region switch and by Reset, and exposed live through
        /// ShownSegments.
        /// </summary>
        private HashSet<SegmentPosition> _shownSegments;
        private Region _currentRegion;
        private IBasicLoadingScreenPresenter _basicLoadingScreenPresenter;
        private IFullscreenPanelPresenter _fullscreenPanelPresenter;
        /// <summary>
        /// Timer subscriptions for each segment that switch its stagger objects on. HideSegment
        /// disposes them so a hidden segment's objects are not switched back on later.
        /// </summary>
        private Dictionary<Segment, List<IDisposable>> _staggerObservables;
        private GameObject _procGenStash;
        private const int MaxPlacementAttempts = 2000;
        /// <summary>
        /// Target region held between the two LoadRegion phases, because the second phase only runs
        /// after the fade-in.
        /// </summary>
        private Region _newRegion;
        private Action _beginLoadCallBack;
        private Action _endLoadCallBack;
        /// <summary>
        /// Set when a load starts and cleared only by FinishedLoading or FinishOpeningSequence.
        /// While it is set, further load requests are ignored.
        /// </summary>
        private bool Loading;
        private bool _inTutorial;

        public WorldGenerator(
            IWorldDataRepository worldDataRepository
            , ISceneLoader sceneLoader
            , IRandomUtility randomUtility
            , ILogger logger
            , IConfiguration configuration
            , IPresenterFactory<IFullscreenPanelPresenter> fullscreenPresenterFactory
            , IPresenterFactory<IBasicLoadingScreenPresenter> basicLoadingPresenterFactory
            , ISFXService sfxService
            , MetaNodeGraph metaNodeGraph
            , ISkyboxController skyboxController
            , IAmbientColourService ambientColourService
            , IGameState gameState
        )
        {
            _worldDataRepository = worldDataRepository;
            _sceneLoader = sceneLoader;
            _randomUtility = randomUtility;
            _logger = logger;
            _configuration = configuration;
            _fullscreenPresenterFactory = fullscreenPresenterFactory;
            _basicLoadingPresenterFactory = basicLoadingPresenterFactory;
            _sfxService = sfxService;
            _metaNodeGraph = metaNodeGraph;
            _skyboxController = skyboxController;
            _ambientColourService = ambientColourService;
            _gameState = gameState;
            // Both collections are created once here and are only cleared afterwards, never
            // replaced.
            _staggerObservables = new Dictionary<Segment, List<IDisposable>>();
            _shownSegments = new HashSet<SegmentPosition>();
        }

        /// <summary>
        /// Undiscovered segments across all rings have their scene cleared before any of them is
        /// generated. Because GenerateSegment treats the scenes already in a ring as taken, stale
        /// picks from an earlier pass therefore do not block choices; only discovered segments and
        /// those generated earlier in this pass count.
        /// </summary>
        public void GenerateRegion(Region region)
        {
            var needToGenerate = new List<Segment>();
            foreach (var ring in region.Segments)
            {
                foreach (var segment in ring)
                {
                    if (segment.Discovered == false)
                    {
                        segment.SkylessScene = null;
                        needToGenerate.Add(segment);
                    }
                }
            }
            needToGenerate.ForEach(GenerateSegment);
        }

        /// <summary>
        /// Start a process to unload current region and load new region
        /// </summary>
        /// <param name="region"></param>
        /// <param name="beginCallback"></param>
        /// <param name="endCallBack"></param>
        /// <param name="inTutorial"></param>
        public void LoadRegion(Region region, Action beginCallback, Action endCallBack, bool inTutorial = false)
        {
            // A request made while a load is running is dropped, so its callbacks are never stored
            // or invoked.
            if (Loading) return;
            _inTutorial = inTutorial;
            Loading = true;
            _newRegion = region;
            _fullscreenPanelPresenter =
                _fullscreenPresenterFactory.Create(Director.Creation, string.Empty);
            _basicLoadingScreenPresenter =
                _basicLoadingPresenterFactory.Create(_fullscreenPanelPresenter.FullscreenContainer, string.Empty);
            _basicLoadingScreenPresenter.SetImageAndTip(_inTutorial && Application.isEditor, Director);
            // The parameterless LoadRegion runs once the fullscreen panel has faded in, so the
            // unloading happens behind the loading screen.
            _fullscreenPanelPresenter.SetFadeInCallback(LoadRegion);
            _sfxService.ChangeSnapshot(SnapshotType.DipEnvironment);

            //save callbacks for later
            _beginLoadCallBack = beginCallback;
            // The begin callback runs in the second phase only when the region actually changes;
            // the end callback runs whenever loading finishes.
            _endLoadCallBack = endCallBack;
        }

        /// <summary>
        /// Actually load the region once the loading screen is up
        /// </summary>
        public void LoadRegion()
        {
            //store a local copy since the callback is delayed and it could change with User Magic
            var region = _newRegion;
            
            //don't reload the same region that you are in
            if (_currentRegion == region)
            {
                // Reloading the region already current skips all unloading and loading, but still
                // fades the screen out, clears Loading and fires the end callback. The begin
                // callback is not fired in this case.
                FinishedLoading();
                return;
            }
            _beginLoadCallBack?.Invoke();
            _sfxService.ChangeSnapshot(SnapshotType.DipEnvironment);
        
            //remove the current scene additively loaded scenes
            if (_currentRegion != null)
            {
                // Tearing down the old region clears the skybox, unloads each segment's additively
                // loaded scene, empties the meta node graph and forgets the shown segments.
                _skyboxController.ClearSkybox();

                foreach (var segment in _currentRegion.SegmentList())
                {
                    var scene = segment.SkylessScene;
                    //Remove additively loaded scenes
                    if (scene != null && scene.ScriptInstance != null) scene.ScriptInstance.UnloadScene();
                }

                _metaNodeGraph.ClearMetaNodeGraph();

                _shownSegments.Clear();
            }
            // The region becomes current before its scenes finish loading.
            _currentRegion = region;

            //load the new region additively
            var scenes = new List<SceneLoadingModel>();

            var regionData = _worldDataRepository.GetRegion(region);
            // The skybox scene is optional. When named, it is loaded first at the region's
            // position with a fourth argument of 0.
            if (!regionData.SkyboxScene.IsNullOrWhitespace())
            {
                var skyboxDataScene = new SceneData();
                skyboxDataScene.Region = region.WorldRegion;
                skyboxDataScene.SceneName = regionData.SkyboxScene;

                scenes.Add(new SceneLoadingModel(
                    null,
                    skyboxDataScene, 
                    _worldDataRepository.GetRegion(region).Position,
                    0));
            }

            // The tutorial scene loads only when the caller asked for tutorial mode and the region
            // names one.
            if (_inTutorial && !regionData.TutorialScene.IsNullOrWhitespace())
            {
                var tutorialData = new SceneData();
                tutorialData.Region = region.WorldRegion;
                tutorialData.SceneName = regionData.TutorialScene;

                scenes.Add(new SceneLoadingModel(
                    null,
                    tutorialData,
                    _worldDataRepository.GetRegion(region).Position,
                    0)); 
            }

            foreach (var segment in region.SegmentList())
            {
                // Segments without a scene are skipped entirely and are not added to the shown
                // set.
                if (segment.SkylessScene == null) continue;
                // The fourth loader argument is the segment index times its ring's arc; for
                // example, an arc of 60 and index 2 give 120.
                var segmentArc = GeographyConstants.GetSegmentArc(segment.ParentRegion.WorldRegion, segment.Position.Ring);
                var sceneData = _worldDataRepository.GetScene(segment.SkylessScene);

                if (sceneData != null)
                {
                    scenes.Add(new SceneLoadingModel(
                        segment.SkylessScene,
                        sceneData,
                        segment.SkylessScene.Position + _worldDataRepository.GetRegion(region).Position,
                        segment.Position.Index * segmentArc));
                }
                // A segment that has a scene but no scene data in the repository is still marked
                // as shown.
                _shownSegments.Add(segment.Position);
            }
            
            // LoadingGame stays true until FinishedLoading or FinishOpeningSequence resets it.
            _gameState.LoadingGame = true;
            _sceneLoader.LoadSceneCollection(scenes, UpdateScreen);
        }

        public void UnloadTutorialScene()
        {
            // Works on the current region, so it must be called after a region has been loaded.
            var regionData = _worldDataRepository.GetRegion(_currentRegion);
            if (!regionData.TutorialScene.IsNullOrWhitespace())
            {
                // The scene is unloaded only when it is found among the loaded scenes.
                if (SceneManager.GetSceneByName(regionData.TutorialScene).IsValid())
                {
                    SceneManager.UnloadSceneAsync(regionData.TutorialScene);
                }
            }
        }
        
        public void UpdateScreen(float progress)
        {
            // Progress is truncated rather than rounded, so 0.456 shows as "45%".
            _basicLoadingScreenPresenter.PercentageText.text = ((int) (progress * 100)) + "%";
            if (progress >= 1)
            {
                // On a first entry into the tutorial, the loading indicator stops and the screen
                // fades to black instead of finishing. Loading and LoadingGame then stay set until
                // FinishOpeningSequence is called.
                if (_gameState.EnteringTutorial && !_gameState.ViewedIntro)
                {
                    _basicLoadingScreenPresenter.StopIndicatorRotation();
                    Director.FadeToBlack(FadeTimes.Slow, TriggerTutorialIntro);
                }
                else
                {
                    FinishedLoading();
                }
            }
        }

        /// <summary>
        /// Runs after the fade to black and only hides the loading background; it does not end the
        /// load.
        /// </summary>
        private void TriggerTutorialIntro()
        {
            _basicLoadingScreenPresenter.HideLoadingBg();
        }
        
        /// <summary>
        /// Ends the tutorial-intro path that UpdateScreen leaves open. Unlike FinishedLoading, it
        /// resets the audio snapshot even while paused and uses the tutorial fade.
        /// </summary>
        public void FinishOpeningSequence()
        {
            _sfxService.ChangeSnapshot(SnapshotType.Default);
            
            _fullscreenPanelPresenter.FadeAndDestroyTutorial(HideScreen);
            Loading = false;
            _endLoadCallBack?.Invoke();
            _gameState.LoadingGame = false;
        }

        private void FinishedLoading()
        {
            //Don't change snapshot if the game is paused!
            if (!_gameState.GamePaused.Value)
                _sfxService.ChangeSnapshot(SnapshotType.Default);
            // The panel fades out and is destroyed by HideScreen once the fade completes.
            _fullscreenPanelPresenter.FadeAndDestroy(HideScreen);
            Loading = false;
            _endLoadCallBack?.Invoke();
            _gameState.LoadingGame = false;
        }
        
        private void HideScreen()
        {
            _fullscreenPanelPresenter.Destroy();
        }

        /// <summary>
        /// Only an undiscovered segment is given a new scene; a discovered one keeps whatever Clear
        /// leaves it with.
        /// </summary>
        public void GenerateSegment(Segment segment)
        {
            segment.Clear();
            var regionData = _worldDataRepository.GetRegion(segment.ParentRegion);
            if (!segment.Discovered)
            {
                var placedSceneDatas = new List<SceneData>();
                // Scenes already placed in the same ring are collected so that
                // GetSceneDataForSegment does not repeat them within the ring.
                foreach (var foundSegment in segment.ParentRegion.Segments[segment.Position.Ring].Where(x => x.SkylessScene != null))
                {
                    placedSceneDatas.Add(_worldDataRepository.GetScene(foundSegment.SkylessScene));
                }
                
                SceneData sceneData = null;
            
                // Ring 0 always takes the region's centre scene, rings 1 and 2 draw from the inner
                // and outer pools, and any other ring gets no scene.
                if (segment.Position.Ring == 0)
                {
                    sceneData = regionData.CenterSceneData;
                }
                else if (segment.Position.Ring == 1)
                {
                    sceneData = GetSceneDataForSegment(regionData.InnerSceneData, placedSceneDatas);
                }
                else if (segment.Position.Ring == 2)
                {
                    sceneData = GetSceneDataForSegment(regionData.OuterSceneData, placedSceneDatas);
                }

                if (sceneData != null)
                {
                    segment.AddScene(new SkylessScene(segment, sceneData, Vector2.zero, false));
                }
            }
        }

        private SceneData GetSceneDataForSegment(SceneData[] sceneDatas, List<SceneData> placedDatas)
        {
            // Returns null for a missing or empty pool, or when as many scenes are placed as the
            // pool holds.
            if (sceneDatas == null) return null;
            if (sceneDatas.Length == 0) return null;
            if(sceneDatas.Length == placedDatas.Count) return null;

            int randomChoice;
            // Draws random indices until one is not yet placed. For example, with 4 scenes of
            // which 2 are placed, each draw succeeds half the time.
            do
            {
                 randomChoice = _randomUtility.RandomInt(sceneDatas.Length);
            }
            while (placedDatas.Contains(sceneDatas[randomChoice]));

            return sceneDatas[randomChoice];
        }

        /// <summary>
        /// Set the scene active
        /// </summary>
        /// <param name="segment"></param>
        /// <param name="playerTransform">Used to stagger spawning gameobjects</param>
        public void ShowSegment(Segment segment, Transform playerTransform)
        {
            // The list is created up front so that timers can be stored now and disposed by
            // HideSegment later.
            if (!_staggerObservables.ContainsKey(segment)) _staggerObservables.Add(segment, new List<IDisposable>());

            if (segment.SkylessScene != null && segment.SkylessScene.ScriptInstance != null)
            {
                segment.SkylessScene.ScriptInstance.gameObject.SetActive(true);

                //Stagger enable the staggerablejobs, these are typically not spawned through the spawner yet.
                if (segment.SkylessScene.ScriptInstance.staggerEnableObjects != null)
                {
                    foreach (var go in segment.SkylessScene.ScriptInstance.staggerEnableObjects)
                    {
                        // Only inactive objects are scheduled; HideSegment deactivates them all,
                        // so each show staggers them again.
                        if (!go.activeSelf)
                        {
                            //Offset timing based on distance to player
                            var offset = 0f;
                            if (playerTransform != null)
                            {
                                // The delay in seconds is distance divided by staggerMaxDistance.
                                // For example, an object 15 units away with a maximum of 30
                                // appears after 0.5 s, and farther objects appear later.
                                offset = Vector3.Distance(go.transform.position, playerTransform.position);
                                offset /= segment.SkylessScene.ScriptInstance.staggerMaxDistance;
                            }
                            else
                            {
                                // Without a player transform, a random delay is used instead.
                                offset = _randomUtility.RandomFloat();
                            }

                            //Subscribe to the ObservableTimer so that we can dispose it later
                            _staggerObservables[segment].Add(
                                Observable.Timer(TimeSpan.FromSeconds(offset * 1))
                                    .Subscribe(x => { go.SetActive(true); })
                            );
                        }
                    }
                }

                //Add them to the set now while they are active ready to be updated.
                _shownSegments.Add(segment.Position);
            }
        }

        /// <summary>
        /// Exposes the live set itself, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<SegmentPosition> ShownSegments => _shownSegments;
        
        /// <summary>
        /// if segment is completely dorment, get rid of this so we don't update it.
        /// </summary>
        /// <param name="segmentPosition"></param>
        public void RemoveFromShownSegements(SegmentPosition segmentPosition)
        {
            _shownSegments.Remove(segmentPosition);
        }

        /// <summary>
        /// Since we never destroy a scene, just deactivate it
        /// </summary>
        /// <param name="segment"></param>
        public void HideSegment(Segment segment)
        {
            // Timers are disposed before deactivation so that no pending activation fires on a
            // hidden segment. The key is kept and only its list is emptied.
            if (_staggerObservables.ContainsKey(segment))
            {
                foreach (var o in _staggerObservables[segment])
                {
                    o.Dispose();
                }

                _staggerObservables[segment].Clear();
            }

            if (segment.SkylessScene != null && segment.SkylessScene.ScriptInstance != null)
            {
                var nodeGraph = segment.SkylessScene.ScriptInstance.NodeGraph;
                if (nodeGraph != null && nodeGraph.Actors != null)
                {
                    // Drops entries that are null or Unity objects that have already been
                    // destroyed, which compare equal to null, before each actor is visited.
                    nodeGraph.Actors.RemoveAll(x => x == null || x.Equals(null));
                    // The loop runs backwards, so removing later entries during the pass does not
                    // shift indices that are still to be visited.
                    for (var i = nodeGraph.Actors.Count - 1; i >= 0; i--)
                    {
                        var actor = nodeGraph.Actors[i];
                        if (actor.gameObject == null|| actor.gameObject.Equals(null)) continue;
                        // The agent behaviour may sit on the actor's object or on one of its
                        // parents.
                        var behaviour = actor.gameObject.GetComponent<AgentBehaviour>() ?? actor.gameObject.GetComponentInParent<AgentBehaviour>();

                        if (behaviour != null)
                        {
                            behaviour.Remove();
                        }
                    }
                }
                
                segment.SkylessScene.ScriptInstance.gameObject.SetActive(false);

                if (segment.SkylessScene.ScriptInstance.staggerEnableObjects != null)
                {
                    // Stagger objects are deactivated individually so that the next ShowSegment
                    // sees them as inactive and staggers them again.
                    foreach (var go in segment.SkylessScene.ScriptInstance.staggerEnableObjects.Where(x => x != null && !x.Equals(null)))
                    {
                        go.SetActive(false);
                    }
                }

                _shownSegments.Remove(segment.Position);
            }
        }

        /// <summary>
        /// Adds every region using the configuration and starts at the first region's centre
        /// segment. That segment is generated, taking the centre scene, and marked discovered so
        /// that GenerateRegion will not replace it. First throws if the repository returns no
        /// regions.
        /// </summary>
        public GeneratedWorld GenerateNewWorld()
        {
            var regions = _worldDataRepository.GetAllRegions();

            var world = new GeneratedWorld();

            foreach (var region in regions)
            {
                world.AddRegion(region, _configuration);
            }

            world.CurrentRegionId = regions.First().Id;
            world.CurrentSegmentPosition = new SegmentPosition(0,0);
            GenerateSegment(world.GetCurrentSegment());
            world.GetCurrentSegment().Discovered = true;

            return world;
        }

        public void ClearRegion()
        {
            // With no current region, the next load skips the teardown and treats any region as
            // new.
            _currentRegion = null;
        }
        
        public void Reset()
        {
            // Clears only the shown set; stagger timers and the current region are left as they
            // are.
            _shownSegments.Clear();

        }
    }
}
