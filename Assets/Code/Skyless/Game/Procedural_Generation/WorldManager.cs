/*
 * Keeps the visible world around the player in step with the player's position. Initialisation
 * resets the world generator, generates each available region (or every region in editor mode),
 * loads the current region's scenes and runs UpdatePlayerLocation on every time tick. On each tick
 * the player's position is mapped to a ring and index segment, and the shown segments are matched
 * to those within the configured layout distance. Moving into a different segment records the new
 * scene and position, may show an entrance message, sets the ambience and starts an ambient colour
 * change. Subscriptions are kept in _disposables and disposed when the game returns to the title
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class WorldManager : IWorldManager
    {
        private readonly ICharacterService _characterService;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IGameState _gameState;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly ILocomotiveService _player;
        private readonly IWorldGenerator _worldGenerator;
        private readonly ITime _time;
        private readonly IConfiguration _configuration;
        private readonly IOnScreenMessageService _onScreenMessageService;
        private readonly IRandomUtility _randomUtility;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IAmbientColourService _ambientColourService;
        /// <summary>
        /// Guard for CheckSegmentsLoaded: it is set while the shown segments are being matched up,
        /// so a call made during that work returns at once instead of acting on a half-updated
        /// shown list.
        /// </summary>
        private bool _changingSegments;
        /// <summary>
        /// The entrance message last shown on screen; while it is still active, no new entrance
        /// message is displayed, so quick segment changes don't stack messages.
        /// </summary>
        private TransientMessage segmentChangeMessage;

        public float MoveTime = 3f;
        /// <summary>
        /// Subscriptions owned by this manager (the tick subscription and the title-screen
        /// watcher); Dispose ends them all and starts a fresh list.
        /// </summary>
        private IList<IDisposable> _disposables = new List<IDisposable>();

        public WorldManager(ICharacterService characterService, IWorldDataRepository worldDataRepository,
            IGameState gameState, IMusicService musicService, ISFXService sfxService,
            ILocomotiveService locoService, IWorldGenerator worldGenerator, ITime time,
            IConfiguration configuration, IOnScreenMessageService onScreenMessageService, IRandomUtility randomUtility, IWellKnownQualityProvider wellKnownQualityProvider,
            IAmbientColourService ambientColourService)
        {
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterService = characterService;
            _worldDataRepository = worldDataRepository;
            _gameState = gameState;
            _musicService = musicService;
            _sfxService = sfxService;
            _player = locoService;
            _worldGenerator = worldGenerator;
            _time = time;
            _configuration = configuration;
            _onScreenMessageService = onScreenMessageService;
            _randomUtility = randomUtility;
            _ambientColourService = ambientColourService;
            // Called only after every dependency field has been assigned.
            SceneLoader.ManualInject(this);
            _changingSegments = false;
        }

        /// <summary>
        /// Read through the current character on every access, so it follows whichever character is
        /// current rather than one captured at construction.
        /// </summary>
        private Classes.GeneratedWorld _generatedWorld => _characterService.CurrentCharacter.GeneratedWorld;

        /// <summary>
        /// With partialInit true, only the upfront work runs: no ambience is set and no
        /// title-screen watcher is made, so the tick subscription stays alive until LateInitialise
        /// is called and that event fires.
        /// </summary>
        public void Initialise(bool partialInit)
        {
            UpfrontInitialisation();
            if (!partialInit)
            {
                LateInitialise();
            }
        }

        private void UpfrontInitialisation()
        {
            _disposables = new List<IDisposable>();
            _worldGenerator.Reset();
            foreach (var region in _characterService.CurrentCharacter.GeneratedWorld.Regions)
            {
                var regionData = _worldDataRepository.GetRegion(region);
                // Regions whose data is not marked Available are skipped unless the configuration
                // is in editor mode, in which case every region in the list is generated.
                if (regionData.Available || _configuration.EditorMode)
                {
                    _worldGenerator.GenerateRegion(region);
                }
            }

            // Both branches load scenes for the region returned by GetCurrentRegion on the same
            // generated world, whether or not a CurrentRegionId is set.
            if (!string.IsNullOrEmpty(_characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId))
            {
                LoadScenesForRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion());
            }
            else
            {
                LoadScenesForRegion(_generatedWorld.GetCurrentRegion());
            }
            // Buffer(1) wraps each tick in a one-item list, so UpdatePlayerLocation runs once per
            // tick; the subscription is stored so that Dispose can stop it.
            _disposables.Add(_time.WhenTicks
                .Buffer(1)
                .Subscribe(x =>
                {
                    UpdatePlayerLocation();
                }));
        }

        public void LateInitialise()
        {
            // Sets the current segment's ambience right away, then disposes every held
            // subscription when ReturningToTitleScreen first reports true; that also disposes this
            // watcher, since it sits in the same list.
            PlayMusicAndAtmos(true);
            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x)
                .Subscribe(y =>
                {
                    Dispose();
                }));
        }

        private void Dispose()
        {
            // Disposes every held subscription, including the one whose event led here, then
            // replaces the list so a later initialisation starts with no old entries.
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
        }

        private void WarpPlayerToRegion(Vector2 pos)
        {
            // The Vector2 converts to a Vector3 with z set to 0, so the player's depth is reset as
            // well as the position moved.
            _player.PlayerTransform.position = pos;
        }

        public void UpdatePlayerLocation()
        {
            // In play-test mode the world is never updated from the player's position.
            if (_gameState.PlayTestMode)
            {
                return;
            }

            // With no player transform, CheckSegmentsLoaded gets an empty target list, so it hides
            // every shown segment that still exists in the region.
            if (_player.PlayerTransform == null)
            {
                CheckSegmentsLoaded(null, null);
                return;
            }

            RegionData previousRegion = _worldDataRepository.GetRegion(_characterService.CurrentCharacter.GeneratedWorld
                .GetCurrentRegion());
            RegionData regionData = previousRegion;

            // Maps the player's world position onto the ring and index of the current region's
            // segment grid; the same position then indexes Segments[Ring][Index] below.
            SegmentPosition occupiedSegment =
                global::Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers.RegionLocationHelper.GetOccupiedSegment(
                    _player.PlayerTransform.position, regionData);

            Classes.Segment segment = _generatedWorld.GetCurrentRegion().Segments[occupiedSegment.Ring][occupiedSegment.Index];

            //on each map refresh, make sure occupied segment is showing
            //(and that all adjacent segments are also displayed)
            CheckSegmentsLoaded(_player.PlayerTransform, regionData);

            // A segment change is handled only when the occupied ring or index differs from the
            // world's current segment; while the player stays in one segment, only the loaded set
            // is checked.
            if (_generatedWorld.GetCurrentSegment().Position.Ring != occupiedSegment.Ring
                || _generatedWorld.GetCurrentSegment().Position.Index != occupiedSegment.Index
                || regionData != previousRegion)
            {
                ChangingSegment(segment);
            }
        }

        /// <summary>
        /// Matches the generator's shown segments to those within LayoutDistance of the player by
        /// set difference. Example: shown {(0,1),(0,2)} and targets {(0,2),(1,0)} hide (0,1), show
        /// (1,0) and leave (0,2) alone.
        /// </summary>
        private void CheckSegmentsLoaded(Transform player, RegionData regionData)
        {
            if (_changingSegments)
            {
                return;
            }

            _changingSegments = true;
            var targetSegments = new List<SegmentPosition>();
            Region region = _generatedWorld.GetCurrentRegion();
            if (player != null)
            {
                targetSegments = global::Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers.RegionLocationHelper.GetOccupiedSegments(player.position, regionData, _configuration.LayoutDistance).ToList();
            }

            // ToList takes both differences once, before the loops below call into the generator,
            // so the sets don't shift if those calls change ShownSegments.
            List<SegmentPosition> segmentsToHide = _worldGenerator.ShownSegments.Except(targetSegments, new SegmentPositionComparer()).ToList();
            List<SegmentPosition> segmentsToShow = targetSegments.Except(_worldGenerator.ShownSegments, new SegmentPositionComparer()).ToList();

            foreach (var segmentPosition in segmentsToHide)
            {
                // A shown position can lie outside the current region's grid, for example ring 3
                // when the region has rings 0 to 2. Such entries are only dropped from the shown
                // list, with no HideSegment call, because there is no segment to index.
                if (region.Segments.Count <= segmentPosition.Ring)
                {
                    _worldGenerator.RemoveFromShownSegements(segmentPosition);
                    continue;
                }

                if (region.Segments[segmentPosition.Ring].Count <= segmentPosition.Index)
                {
                    _worldGenerator.RemoveFromShownSegements(segmentPosition);
                    continue;
                }
                
                _worldGenerator.HideSegment(region.Segments[segmentPosition.Ring][segmentPosition.Index]);
            }

            foreach (var segmentPosition in segmentsToShow)
            {
                // The player transform passed here is null on the no-player path from
                // UpdatePlayerLocation, but that path has no targets, so nothing is shown then.
                _worldGenerator.ShowSegment(region.Segments[segmentPosition.Ring][segmentPosition.Index], player);
            }

            // Cleared only after both loops, so the guard covers all of the matching work.
            _changingSegments = false;
        }

        /// <summary>
        /// Order matters here. The scene name and entrance message use newSegment directly, while
        /// PlayMusicAndAtmos reads the ambience through GetCurrentSegment, so it runs after
        /// UpdateCharacterPosition(newSegment).
        /// </summary>
        private void ChangingSegment(Classes.Segment newSegment)
        {
            _characterService.CurrentCharacter.CurrentSkylessScene = newSegment.SkylessScene.Name;
            // A message that is no longer active and enabled is forgotten, which lets this segment
            // change show a new one; a message that is still active blocks a new one.
            if (segmentChangeMessage != null &&
                !segmentChangeMessage.isActiveAndEnabled)
            {
                segmentChangeMessage = null;
            }
            if (segmentChangeMessage == null)
            {
                SceneData sceneData = _worldDataRepository.GetScene(newSegment.SkylessScene);
                // Scenes with no entrance messages show nothing; otherwise one message is picked
                // at random and shown on its own.
                if (sceneData.EntranceMessages.Count > 0)
                {
                    string messageChosen = _randomUtility.RandomTake(sceneData.EntranceMessages);
                    segmentChangeMessage = _onScreenMessageService.Display(new List<string>() { messageChosen }, false, null);
                }
            }
            _generatedWorld.UpdateCharacterPosition(newSegment);
            PlayMusicAndAtmos(false);
            _ambientColourService.SegmentChange(newSegment);

        }

        public void LoadScenesForRegion(global::Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes.Region region)
        {
            // Cutscenes are skipped while the character holds the tutorial quality at any level.
            bool skipCutscenes = _characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.InTutorial());
            _worldGenerator.LoadRegion(region, null, null, skipCutscenes);
        }

        /// <summary>
        /// Applies the current segment's ambience on request, outside the normal segment-change
        /// path.
        /// </summary>
        public void ForceOpeningTutorialAtmos()
        {
            PlayMusicAndAtmos(true);
        }

        /// <summary>
        /// Only the atmosphere is set here, from the ambience of the current segment's scene with a
        /// value of 1f.
        /// </summary>
        private void PlayMusicAndAtmos(bool interrupt)
        {
            SkylessScene skylessScene = _generatedWorld.GetCurrentSegment().SkylessScene;

            //atmos
            SceneData sceneData = _worldDataRepository.GetScene(skylessScene);

            _sfxService.SetAtmosphere(sceneData.Ambience, 1f);
        }
    }
}
