/*
 * Sends out the equipped scout when the scout hotkey is pressed, charges supplies, and after the
 * scout's travel time reports what it found. LaunchScout checks game state, supplies and the
 * equipped scout through GetScout, spends supplies, plays the outbound animation and sound, and
 * schedules ScoutArrives on a UniRx timer. ScoutArrives turns the scout's Bravery and Curiosity
 * into a search range and a find limit. It first collects persistent landmarks from the current
 * region's scene data, then fills any remaining quota with transient discoveries under
 * DiscoveryRoot, and shows a result message. ScoutIsScouting is set on launch and cleared on
 * arrival, and LaunchScout does nothing while it is set; InitScoutService must run before the
 * hotkey works.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.Result;
using Priderel.Presentation.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Art.Animations.Animator_Wranglers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class ScoutService : IScoutService
    {
        private readonly IPlayerInput _playerInput;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IFooterController _footerController;
        private readonly IChartController _chartController;
        private readonly IHUDController _hudController;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IConfiguration _configuration;
        private readonly ISFXService _sfxService;
        private readonly IOnScreenMessageService _onScreenMessageService;
        private readonly IRandomUtility _randomUtility;
        private readonly IGameState _gameState;
        private readonly IEquipmentService _equipmentService;
        private readonly IScoutLibrary _scoutLibrary;
        /// <summary>
        /// Its transform's direct children are scanned for DiscoveryBehaviour components by
        /// GetLandmarksOther.
        /// </summary>
        private readonly DiscoveryRoot _discoveryRoot;
        private readonly ITutorialService _tutorialService;
        private readonly IControllerService _controllerService;

        public ScoutService(
            IPlayerInput playerInput, 
            ILocomotiveService locomotiveService, 
            IFooterController footerController, 
            IChartController chartController, 
            ICharacterService characterService, 
            IWellKnownQualityProvider wellKnownQualityProvider, 
            IWorldDataRepository worldDataRepository,
            IConfiguration configuration,
            IScoutLibrary scoutLibrary,
            ISFXService sfxService, 
            IOnScreenMessageService onScreenMessageService, 
            IRandomUtility randomUtility, 
            IGameState gameState, 
            IEquipmentService equipmentService,  
            DiscoveryRoot discoveryRoot,
            ITutorialService tutorialService,
            IHUDController hudController,
            IControllerService controllerService
            )
        {
            _hudController = hudController;
            _tutorialService = tutorialService;
            _playerInput = playerInput;
            _locomotiveService = locomotiveService;
            _footerController = footerController;
            _chartController = chartController;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _worldDataRepository = worldDataRepository;
            _configuration = configuration;
            _scoutLibrary = scoutLibrary;
            _sfxService = sfxService;
            _onScreenMessageService = onScreenMessageService;
            _randomUtility = randomUtility;
            _gameState = gameState;
            _equipmentService = equipmentService;
            _discoveryRoot = discoveryRoot;
            _controllerService = controllerService;
        }

        /// <summary>
        /// Call once before use: it subscribes the scout hotkey and registers disposal of that
        /// subscription for when the game returns to the title screen.
        /// </summary>
        public void InitScoutService()
        {
            BindHotkeys();

            _gameState.ReturningToTitleScreen.BindSingleTrigger(() =>
            {
                DisposeOfScoutService();
            }, true);
        }

        /// <summary>
        /// Holds the hotkey subscription; it is null until BindHotkeys runs, so
        /// DisposeOfScoutService relies on InitScoutService having been called first.
        /// </summary>
        private IDisposable _disposable;

        void BindHotkeys()
        {
            _disposable =
                _playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Scout)
                .Subscribe(y => LaunchScout());
        }

        void DisposeOfScoutService()
        {
            _disposable.Dispose();
        }

        /// <summary>
        /// Set by LaunchScout once a scout leaves and cleared at the end of ScoutArrives; while
        /// true, further launches return without spending supplies.
        /// </summary>
        public bool ScoutIsScouting { get; set; }

        public void LaunchScout()
        {
            // Presses are ignored while time is stopped, the debug screen is open, or the main or
            // side panel is active.
            if (_gameState.TimeStopped || _gameState.InDebugScreen || _controllerService.MainPanelActive() || _controllerService.SidePanelActive()) return;
            
            // Refused only when both conditions hold: no whole supply left and partial progress
            // not above the cost. Example with cost 10: supplies 0 and PercentageThroughSupply 15
            // allows the launch, but 10 refuses it because the test is <=.
            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies()) <= 0 
                && _characterService.CurrentCharacter.PercentageThroughSupply <= _configuration.SuppliesConsumedByScout)
            {
                _onScreenMessageService.Display(new List<string>(){"You do not have enough supplies!"}, false, null);
                return;
            }


            Result<Scout> scoutResult = GetScout();
            if (scoutResult)
            {
                // This check follows GetScout, so a "no scout" message still appears while a scout
                // is out, but a busy launch returns silently before any supplies are taken.
                if (ScoutIsScouting)
                    return;

                _hudController.StartStartSuppliesFollowDrop();
                _characterService.CurrentCharacter.PercentageThroughSupply -= _configuration.SuppliesConsumedByScout;    
                     
                float timeTaken = scoutResult.Content.TimeTaken;
                // Arrival is scheduled TimeTaken seconds later; this timer subscription is not
                // stored in _disposable, so disposing the service does not cancel it.
                Observable.Timer(TimeSpan.FromSeconds(timeTaken)).Subscribe(x =>
                {
                    ScoutArrives(scoutResult.Content);
                });

                // false selects the outbound form of the animation.
                SpawnAnimation(scoutResult.Content.AnimationPrefab, false);
                _sfxService.Play(scoutResult.Content.ScoutSounds);
                ScoutIsScouting = true;
            }
            else
                _onScreenMessageService.Display(new List<string>{scoutResult.Message}, false, null);
        }

        /// <summary>
        /// Public, so it can also be called directly; it is the only place that clears
        /// ScoutIsScouting.
        /// </summary>
        public void ScoutArrives(Scout scout)
        {
            // Exactly 1 selects the level-1 value and any other value selects level 2; Acuity
            // below takes effect only when it equals exactly 2.
            float rangeInKms = scout.Bravery == 1
                ? _configuration.SearchRangeLevel1
                : _configuration.SearchRangeLevel2;

            int itemFindingLimit = scout.Curiosity == 1
                ? _configuration.ItemsFoundLevel1
                : _configuration.ItemsFoundLevel2;

            bool acuityActivated = scout.Acuity == 2;

            int totalFound = 0;

            // Persistent landmarks come first and are already capped at itemFindingLimit inside
            // GetLandmarksPersistent.
            var worldLandmarksPersistent = GetLandmarksPersistent(rangeInKms, itemFindingLimit);
            _chartController.ScoutDiscover(worldLandmarksPersistent, acuityActivated);
            totalFound = worldLandmarksPersistent.Count;

            // Transient discoveries only fill the remaining quota. Example: limit 5 with 3
            // persistent finds passes a quota of 2 to ScoutDiscoverTransient.
            if (totalFound < itemFindingLimit)
            {
                List<LandmarkBehaviour> worldLandmarksNotPersistent = GetLandmarksOther(rangeInKms);
                _chartController.ScoutDiscoverTransient(worldLandmarksNotPersistent, itemFindingLimit - totalFound, acuityActivated);
                // Caps the reported count at the limit. Example: limit 5, 3 persistent and 4
                // transient gives Min(5, 7) = 5.
                totalFound = Math.Min(itemFindingLimit, totalFound + worldLandmarksNotPersistent.Count);
            }

            if (totalFound == 0)
            {
                // Falls back to the default text when there is no NothingFound set or its weighted
                // pick yields no messages or an empty first message.
                bool has = scout.NothingFound != null;

                AmbientMessageData outcome = new AmbientMessageData(new List<string>(), false);
                if (has)
                {
                    outcome = scout.NothingFound.ReturnWeightedMessage(_randomUtility, _characterService);
                    if (outcome.Messages.Count == 0 || string.IsNullOrEmpty(outcome.Messages[0]))
                        has = false;
                }

                _onScreenMessageService.Display(has ? outcome.Messages : new List<string> { "Nothing Found" }, outcome.HideDate, _sfxService.SFXList.NothingFoundMessage);
            }
            else
            {
                // The tutorial and footer are only notified when at least one thing was found.
                _tutorialService.ScoutUpdate(totalFound);
                bool has = scout.SomethingFound != null;

                AmbientMessageData outcome = new AmbientMessageData(new List<string>(), false);
                if (has)
                {
                    outcome = scout.SomethingFound.ReturnWeightedMessage(_randomUtility, _characterService);
                    if (outcome.Messages.Count == 0 || string.IsNullOrEmpty(outcome.Messages[0]))
                        has = false;
                }
               
                _onScreenMessageService.Display(has ? outcome.Messages : new List<string>(){"Something Found"}, outcome.HideDate, null);
                // The footer chart notification grows by the capped count, not by the raw number
                // of matches.
                _footerController.ChartNotificationAdd(totalFound);
            }

            // Cleared last, after messages are shown, so a new launch becomes possible only once
            // arrival is fully handled.
            ScoutIsScouting = false;
        }

        /// <summary>
        /// Matches direct children of DiscoveryRoot whose 2D distance to the player is strictly
        /// below the radius, skipping weather icons, used discoveries and ones already found. Each
        /// match is flagged TransientFound, so later scouts will not find it again.
        /// </summary>
        public List<LandmarkBehaviour> GetLandmarksOther(float searchRadius)
        {
            var foundList = new List<LandmarkBehaviour>();

            for (int i = 0; i < _discoveryRoot.transform.childCount; i++)
            {
                DiscoveryBehaviour d = _discoveryRoot.transform.GetChild(i).GetComponent<DiscoveryBehaviour>();
                if (d != null
                    && Vector2.Distance(d.transform.position, _locomotiveService.PlayerTransform.position) < searchRadius
                    && d.IconType != eIconType.Weather
                    && !d.BeenUsed
                    && !d.TransientFound)
                {
                    d.TransientFound = true;
                    foundList.Add(d);
                }
            }

            return foundList;
        }

        /// <summary>
        /// A landmark's world position is its local position rotated about z by the segment's
        /// rotation plus the region's position. Secret landmarks are kept only with a Horror or
        /// Wonder icon, weather is excluded, and the distance test is inclusive (&lt;=). Sorting is
        /// nearest first within each scene only, while the limit counts across the whole region, so
        /// scenes visited earlier take precedence over nearer landmarks in later scenes.
        /// </summary>
        public List<LandmarkData> GetLandmarksPersistent(float searchRadius, int findLimit)
        {
            var currentRegion = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion();
            Vector2 regionPosition = _worldDataRepository.GetRegion(currentRegion).Position;
            int count = 0;

            var result = new List<LandmarkData>();


            foreach (var row in currentRegion.Segments)
            {
                foreach (var segment in row)
                {
                    var sceneKey = segment.SkylessScene;
                    if (sceneKey == null) continue;
                    var sceneData = _worldDataRepository.GetScene(sceneKey);
                    if (sceneData != null)
                    {
                        foreach (LandmarkData landmark in sceneData.LandmarkDatas
                            .Where(x =>
                                       (x.Type != LandmarkType.Secret || x.IconType == eIconType.Horror || x.IconType == eIconType.Wonder)
                                        && x.IconType != eIconType.Weather
                                        && Vector2.Distance(_locomotiveService.PlayerTransform.position, (Vector2)(Quaternion.Euler(0,0,segment.GetRotation()) * x.LocalPosition) + regionPosition) <= searchRadius)
                            .OrderBy(x => Vector2.Distance(_locomotiveService.PlayerTransform.position, (Vector2)(Quaternion.Euler(0, 0, segment.GetRotation()) * x.LocalPosition) + regionPosition)))
                        {
                            // break leaves only this scene's loop; once count reaches the limit,
                            // every later scene also breaks at its first landmark.
                            if (count >= findLimit)
                                break;

                            var landmarkId = landmark.ID;
                            // Landmarks already discovered in the scene key or already on the
                            // chart are skipped without counting toward the limit.
                            if (sceneKey.Landmarks.Any(x => x.InstanceId == landmarkId && x.IsDiscovered))
                                continue;

                            if (_chartController.LandmarksFound.Any(x => x.ID == landmark.ID))
                                continue;

                            count++;
                            result.Add(landmark);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Fails with the same message both when the equipment service reports no scout equipped
        /// and when the library has no Scout for the equipped possession's Id; the possession is
        /// only dereferenced after ScoutEquipped returns true.
        /// </summary>
        private Result<Scout> GetScout()
        {
            PossessionPresentation originalPossession = _characterService.GetPossessionsForSlot(_wellKnownQualityProvider.Scout()).FirstOrDefault(x => x.EquipmentStatus == EquipmentStatus.Equipped);
            bool equippedIsNotNull = _equipmentService.ScoutEquipped();

            if (!equippedIsNotNull)
                return Result<Scout>.Failure("We have no scout on board!");

            var scout = _scoutLibrary.GetByQualityId(originalPossession.Id);

            return scout != null ? Result<Scout>.Success(scout) : Result<Scout>.Failure("We have no scout on board!");
        }

        /// <summary>
        /// A null prefab spawns nothing. Otherwise the instance is placed at the player, given a
        /// rotation of RandomFloat()*360 degrees about z, and must carry a ScoutAnimation
        /// component.
        /// </summary>
        private void SpawnAnimation(GameObject prefab, bool returning)
        {
            if (prefab != null)
            {
                GameObject spawnedItem = GameObject.Instantiate(prefab);
                spawnedItem.transform.position = _locomotiveService.PlayerTransform.position;
                spawnedItem.transform.rotation = Quaternion.Euler(0, 0, _randomUtility.RandomFloat()*360);

                spawnedItem.GetComponent<ScoutAnimation>().StartAnimation(returning, _locomotiveService.PlayerTransform);
            }
        }
    }
}
