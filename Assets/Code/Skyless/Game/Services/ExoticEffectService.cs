/*
 * Turns marker strings from storylet effects into deferred scene transitions.
 * ProcessExoticEffectsString records an Action in one of two slots (game end or return) plus a
 * caption. Callers fetch them through ReturnGameEndEffect, ReturnGameEndText and
 * ReturnReturnAction and run them later; only the region-move marker acts at once, warping the
 * player. The end-game path either rebuilds a fresh tutorial character or hands off to the death
 * screen, and the character-creation path swaps every non-UI scene for the CharacterCreation
 * scene. The return paths fade and then place the ship just inside a region's edge, and each
 * stored action clears its own slot when it runs.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Result;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Component = UnityEngine.Component;
using Debug = UnityEngine.Debug;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using Event = Priderel.Core.Event;

#endregion

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class ExoticEffectService : IExoticEffectService
    {
        private readonly ILocomotiveService _locomotiveService;
        private readonly ICharacterService _characterService;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IDeathInterstitialController _deathController;
        private readonly IUIDirector _uiDirector;
        private readonly ILogger _logger;
        private readonly ICharacterCreationController _characterCreationController;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IGameState _gameState;
        private readonly ISFXService _sfxService;
        private readonly IConfiguration _config;
        private readonly IPersonaRepository _personaRepository;
        private readonly IWorldGenerator _worldGenerator;
        private readonly IAchievementService _achievementService;
        private readonly IControllerService _controllerService;
        /// <summary>
        /// Overwritten with the controller passed in on every ProcessExoticEffectsString call.
        /// </summary>
        private IStoryletController _storyletController;

        /// <summary>
        /// Markers matched by exact string equality; the region-move marker is matched by substring
        /// instead.
        /// </summary>
        public const string END_GAME = "[GAME_END_EFFECT]";
        public const string DEPART_THE_GRAVEYARD_OF_STARS = "[DEPART_THE_GRAVEYARD_OF_STARS]";
        public const string RETURN_TO_TUTORIAL = "[RETURN_TO_TUTORIAL]";
        public const string CHARCREATE_EFFECT = "[CHARCREATE_EFFECT]";
        private const string INIT_GAME = "Init Game";
        /// <summary>
        /// Filled by END_GAME or CHARCREATE_EFFECT; if both markers arrive in turn, the later one
        /// wins and _gameEndText holds its matching caption.
        /// </summary>
        private Action _gameEndEffect;

        /// <summary>
        /// Filled by DEPART_THE_GRAVEYARD_OF_STARS or RETURN_TO_TUTORIAL and read through
        /// ReturnReturnAction.
        /// </summary>
        private Action _returnEffect;
        private Action _insantEffect;
        private string _gameEndText;


        public ExoticEffectService(
            IDeathInterstitialController deathController,
            IUIDirector uiDirector,
            ILogger logger,
            ILocomotiveService locomotiveService,
            ICharacterService characterService,
            IWorldDataRepository worldDataRepository,
            ICharacterCreationController characterCreationController,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IGameState gameState,
            ISFXService sfxService,
            IConfiguration config,
            IPersonaRepository personaRepository,
            IWorldGenerator worldGenerator,
            IAchievementService achievementService,
            IControllerService controllerService)
        {
            _worldGenerator = worldGenerator;
            _gameState = gameState;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _deathController = deathController;
            _uiDirector = uiDirector;
            _logger = logger;
            _locomotiveService = locomotiveService;
            _characterService = characterService;
            _worldDataRepository = worldDataRepository;
            _characterCreationController = characterCreationController;
            _sfxService = sfxService;
            _config = config;
            _personaRepository = personaRepository;
            _achievementService = achievementService;
            _controllerService = controllerService;
            // Init runs here so the three action slots start out null.
            Init();
        }

        #region Events (Exotic Effect Service Action)

        /// <summary>
        /// Clears the pending action slots so nothing queued earlier will run; _gameEndText keeps
        /// whatever caption it last held.
        /// </summary>
        public void Init()
        {
            _gameEndEffect = null;
            _returnEffect = null;
            _insantEffect = null;
        }

        #endregion Events (Exotic Effect Service Action)

        #region Processes

        /// <summary>
        /// Returns a success result without reading the event; marker handling happens in
        /// ProcessExoticEffectsString.
        /// </summary>
        public CoreResultInfo ProcessExoticEffects(Event theEvent)
        {
            return new CoreResultInfo(true);
        }

        /// <summary>
        /// Each check is independent, so a string matching several markers sets several slots, and
        /// one matching none only updates the stored storylet controller. Nothing queued here runs
        /// until a caller invokes the returned action.
        /// </summary>
        public void ProcessExoticEffectsString(string exoticEffect, IStoryletController storyletController)
        {
            _storyletController = storyletController;

            if (exoticEffect == END_GAME)
            {
                _gameEndEffect = EndGame;
                _gameEndText = "End game...";
            }

            if (exoticEffect == DEPART_THE_GRAVEYARD_OF_STARS)
            {
                _returnEffect = ReturnFade;
            }

            if (exoticEffect == RETURN_TO_TUTORIAL)
            {
                _returnEffect = TutReturnFade;
            }

            if (exoticEffect == CHARCREATE_EFFECT)
            {
                _gameEndEffect = CharacterCreationEffect;
                _gameEndText = "Begin";
            }

            // The destination is taken from after the first comma, e.g. "[MOVE_TO_REGION],abc"
            // warps to "abc"; a string without a comma makes the index throw. Unlike the other
            // markers, this one takes effect immediately.
            if (exoticEffect.Contains("[MOVE_TO_REGION]"))
            {
                var destinationString = exoticEffect.Split(',')[1];
                _locomotiveService.PlayerActor.Warp(destinationString);
            }
        }

        /// <summary>
        /// Returns null when nothing is queued, so callers must check before invoking.
        /// </summary>
        public Action ReturnGameEndEffect()
        {
            return _gameEndEffect;
        }

        public string ReturnGameEndText()
        {
            return _gameEndText;
        }

        public Action ReturnInsantEffect()
        {
            return _insantEffect;
        }

        #endregion Processes

        #region Game End Effects / Actions

        /// <summary>
        /// Queued by CHARCREATE_EFFECT. The slot is cleared right after the crossfade is requested
        /// rather than when its callback runs, so fetching it again during the fade returns null.
        /// </summary>
        private void CharacterCreationEffect()
        {
            if (_gameState.EnteringTutorial)
            {
                _gameState.EnteringTutorial = false;
            }
            _uiDirector.Crossfade(FadeTimes.Slow, CharacterCreationSceneSetup);
            _gameEndEffect = null;
        }

        /// <summary>
        /// Runs as the crossfade callback.
        /// </summary>
        private void CharacterCreationSceneSetup()
        {
            // A character with no current port is given a fixed starting region, port, location
            // name and segment (0,0) before creation begins.
            if (String.IsNullOrEmpty(_characterService.CurrentCharacter.GeneratedWorld.CurrentPortId))
            {
                _characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId = "9f50ee22-a594-4c42-939c-022cbe2fb677";
                _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId = "8576ef12-9e4d-4f30-8116-db5eb80f9543";
                _characterService.CurrentCharacter.GeneratedWorld.LocationName = "New Winchester";
                _characterService.CurrentCharacter.GeneratedWorld.CurrentSegmentPosition = new SegmentPosition(0, 0);
            }

            _gameState.ReturningFromFirstTimeCharacterCreation = true;
            // The entrance position is read from the ship before its scene is unloaded below.
            _gameState.CharacterCreationEntrance = _locomotiveService.PlayerActor.transform.position;

            // Listeners on the old ReturningToTitleScreen see true before
            // InitGameStateReactiveProperties replaces that property; the later false goes to the
            // new instance, so only subscribers made after the reset observe it.
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);

            // The unload list is built before CharacterCreation is loaded, so the new scene is
            // never in it; only the scene named UI survives.
            var sceneCount = SceneManager.sceneCount;

            var scenesToUnload = new List<Scene>();

            for (var i = 0; i < sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI")
                {
                    scenesToUnload.Add(scene);
                }
            }

            SceneManager.LoadSceneAsync("CharacterCreation", LoadSceneMode.Additive);

            scenesToUnload.ForEach(x => { SceneManager.UnloadSceneAsync(x); });

            _gameState.InitGameStateReactiveProperties();
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(false);

            // Clears the generated region and sets the in-tutorial quality to level 0 before
            // creation starts.
            _worldGenerator.ClearRegion();

            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.InTutorial(), 0);

            _characterService.CurrentCharacter.AtEvent = null;

            // CharacterCreationReturn is passed as the return callback; it adds the Init Game
            // scene back.
            _characterCreationController.Initialise(null, CharacterCreationReturn, _characterService.CurrentCharacter.LegacyMode, _characterService.CurrentCharacter);
        }

        /// <summary>
        /// Adds Init Game additively on top of the loaded scenes and leaves title-screen mode.
        /// </summary>
        private void CharacterCreationReturn()
        {
            SceneManager.LoadSceneAsync(INIT_GAME, LoadSceneMode.Additive);
            _gameState.TitleScreen = false;
        }

        /// <summary>
        /// Queued by END_GAME. A character holding the in-tutorial quality at exactly level 1
        /// restarts the tutorial via HandleTutorialDeath. Any other level, including the 0 set
        /// during character creation, goes to the death controller's creation scene.
        /// </summary>
        private void EndGame()
        {
            _logger.Log("Exotic Effect For End Game Called");

            if (_characterService.CurrentCharacter.HasQualityAtExactLevel(_wellKnownQualityProvider.InTutorial(), 1))
            {
                _uiDirector.FadeToBlack(FadeTimes.Slow, HandleTutorialDeath);
            }
            else
            {
                _uiDirector.Crossfade(FadeTimes.Slow, _deathController.CreationScene);
            }

            _gameEndEffect = null;
        }

        /// <summary>
        /// Builds a new tutorial run after a tutorial death. Name, legacy flag and lineage folder
        /// are read first because CreateCharacter runs later, and the folder is written back onto
        /// CurrentCharacter afterwards.
        /// </summary>
        private void HandleTutorialDeath()
        {
            var legacy = _characterService.CurrentCharacter.LegacyMode;
            var folderName = _characterService.CurrentCharacter.LineageFolderName;
            var name = _characterService.CurrentCharacter.Name;

            // Atmosphere audio is stopped over one second before the scenes unload.
            _sfxService.StopAtmosphere(1f);
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);

            // Unlike CharacterCreationSceneSetup, no replacement scene is loaded at this point;
            // Init Game is loaded only after the final crossfade.
            var sceneCount = SceneManager.sceneCount;

            var scenesToUnload = new List<Scene>();

            for (var i = 0; i < sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI")
                {
                    scenesToUnload.Add(scene);
                }
            }

            scenesToUnload.ForEach(x => { SceneManager.UnloadSceneAsync(x); });
            _gameState.InitGameStateReactiveProperties();
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(false);

            // Once the new character exists, the tutorial persona's quality effects, both tutorial
            // qualities at level 1, and then the configured vessel name, fuel and supplies are
            // applied in that order. The vessel name goes onto the possession equipped in the
            // current-locomotive quality.
            _characterService.CreateCharacter(name, legacy, true);

            var tutorialPersona = _personaRepository.Get(_config.TutorialPersona);
            tutorialPersona.BestowQualityEffects(_characterService.CurrentCharacter);

            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(
                _wellKnownQualityProvider.InTutorial(), 1);
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(
                _wellKnownQualityProvider.TutorialStage(), 1);

            _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.Name = _config.StartingVesselName;
            _characterService.CurrentCharacter.PercentageThroughFuel = _config.StartingFuelGauge;
            _characterService.CurrentCharacter.PercentageThroughSupply = _config.StartingSuppliesGauge;

            _gameState.EnteringTutorial = true;
            _characterService.CurrentCharacter.LineageFolderName = folderName;
            _characterService.CurrentCharacter.FirstCaptain = true;
            _characterService.CurrentCharacter.AwaitingChoices = false;
            _gameState.ViewedIntro = true;

            _uiDirector.Crossfade(FadeTimes.Medium, () =>
        {
        SceneManager.LoadSceneAsync(INIT_GAME, LoadSceneMode.Additive);
    });
        }

        #endregion Game End Effects / Actions

        #region Return to Title

        /// <summary>
        /// Returns the queued return action, or null when none is pending.
        /// </summary>
        public Action ReturnReturnAction()
        {
            return _returnEffect;
        }

        // from the graveyard of stars, return to the starting location (normal)
        private void ReturnFade()
        {
            // The achievement check runs before the fade starts.
            _achievementService.OverTheEdgeCheck();

            // The slot is cleared before fading, so the return fires once even if it is fetched
            // again during the fade.
            _returnEffect = null;
            _uiDirector.Crossfade(FadeTimes.Slow, ReturnHome);
        }

        /// <summary>
        /// Queued by RETURN_TO_TUTORIAL. Unlike ReturnHome, it uses the configured
        /// TutorialReturnRadius and neither clears the main panel nor unpauses.
        /// </summary>
        private void TutReturnFade()
        {
            _returnEffect = null;
            _uiDirector.Crossfade(FadeTimes.Slow, ReturnToTut);
        }

        private void ReturnToTut()
        {
            WarpBack(_config.TutorialReturnRadius);
        }

        /// <summary>
        /// Warps to the current region's own radius, then closes the main panel and forces
        /// GamePaused false, which GameState binds to the time scale.
        /// </summary>
        private void ReturnHome()
        {
            var currentRegionData = _worldDataRepository.GetRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion());

            WarpBack(currentRegionData.Radius);

            _uiDirector.ClearPassedPanel(PanelOrder.MainPanel);
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }

        /// <summary>
        /// Places the ship on the line from the region centre through its current position,
        /// starting dis units out and stepping 100 units inward until a point has no solid
        /// collider. It then turns the ship to face inward.
        /// </summary>
        private void WarpBack(float dis)
        {
            var currentRegionData =
                _worldDataRepository.GetRegion(_characterService.CurrentCharacter.GeneratedWorld
                    .GetCurrentRegion());

            var toPlayerPath = (Vector2)_locomotiveService.PlayerActor.transform.position -
                               _worldDataRepository
                                   .GetRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion())
                                   .Position;

            // Example: a player directly right of the centre gives toPlayerPath (1,0). SignedAngle
            // to (0,1) is 90, negated to -90 and wrapped to 270, and rotating (0,1) by 270 degrees
            // about z yields (1,0), the unit direction toward the player.
            var rotation1 = Vector2.SignedAngle(toPlayerPath, new Vector2(0, 1));
            rotation1 = -rotation1;
            if (rotation1 < 0)
            {
                rotation1 = 360 + rotation1;
            }

            var vectorToWarp = Quaternion.Euler(0f, 0f, rotation1) * new Vector3(0, 1f);

            var warping = true;
            var newPosition = new Vector3();
            // At most 101 samples (i = 0 to 10000), e.g. dis 500 tries 500, 400, 300 and so on
            // from the centre. If every sample is blocked, the last one tried (dis - 10000) is
            // kept.
            for (var i = 0f; warping && i <= 10000; i += 100)
            {
                newPosition = (Vector3)currentRegionData.Position + vectorToWarp * (dis - i);
                // Trigger colliders are ignored; any non-trigger collider at the point marks it
                // blocked and the loop continues.
                var hits = Physics2D.OverlapPointAll(newPosition);
                warping = false;
                foreach (var item in hits)
                {
                    if (!item.isTrigger)
                    {
                        warping = true;
                    }
                }
                // Draws an editor line from the centre to each sample, red when blocked and green
                // when clear, lasting 100 seconds.
                Debug.DrawLine(_worldDataRepository.GetRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion()).Position, newPosition, warping ? Color.red : Color.green, 100f);
            }

            _locomotiveService.PlayerTransform.position = newPosition;
            // rotation1 - 180 turns the transform's up axis toward the region centre; in the
            // example, 90 degrees points up along (-1,0).
            _locomotiveService.PlayerTransform.eulerAngles = new Vector3(0, 0, rotation1 - 180);
        }

        #endregion Return to Title
    }
}
