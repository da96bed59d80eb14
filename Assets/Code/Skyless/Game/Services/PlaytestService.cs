/*
 * Builds a throwaway game state so a single scene opened in the Unity editor can be played without
 * the normal startup flow. Playtesting decides whether that applies and sets the game-state flags.
 * InitialisePlaytesting then applies audio preferences and starts helper services. It also hands
 * _repositoryManager.Initialise a callback that creates a test character, wraps the open scene in
 * a one-region, one-segment world, brings up HUD, controllers and input, and attaches the scene to
 * that world. The segment built there is kept in _segment for SetAmbientColour, which does nothing
 * until that callback has run.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
    using global::Priderel.Core.DataInterfaces;
    using global::Priderel.Core.Provider;
    using global::Skyless.Assets.Code.Priderel.Data;
    using global::Skyless.Assets.Code.Skyless.Audio.Helpers;
    using global::Skyless.Assets.Code.Skyless.Audio.Interfaces;
    using global::Skyless.Assets.Code.Skyless.Game.Config;
    using global::Skyless.Assets.Code.Skyless.Game.Data;
    using global::Skyless.Assets.Code.Skyless.Game.Handlers;
    using global::Skyless.Assets.Code.Skyless.Game.PlayerInput;
    using global::Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
    using global::Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
    using global::Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
    using global::Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
    using global::Skyless.Assets.Code.Skyless.Game.Spawning;
    using global::Skyless.Assets.Code.Skyless.UI;
    using global::Skyless.Assets.Code.Skyless.UI.Controllers;
    using global::Skyless.Assets.Code.Skyless.UI.Interfaces;
    using global::Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
    using global::Skyless.Assets.Code.Skyless.Utilities.Logging;
    using global::Skyless.Game.Data;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using System;
    using System.Linq;
    using ILogger = global::Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

    public class PlaytestService : IPlaytestService
    {
        private readonly IGameState _gameState;
        private readonly IHUDController _hudController;
        private readonly IOfficerHudController _officerHudController;
        private readonly IFooterController _footerController;
        private readonly ICharacterService _characterService;
        private readonly IRepositoryManager _repositoryManager;
        private readonly IDebugController _debugController;
        private readonly ILogger _logger;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IPersonaRepository _personaRepository;
        private readonly IUIDirector _uiDirector;
        private readonly IStoryletController _storyletController;
        private readonly IShopController _shopController;
        private readonly IShipyardController _shipyardController;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IChartController _chartController;
        private readonly MetaNodeGraph _metaNodeGraph;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IConfiguration _configuration;
        private readonly IScoutService _scoutService;
        private readonly IEquipmentService _equipmentService;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IPreferencesService _preferencesService;
        private readonly IAvailableDiscoveries _availableDiscoveries;
        private readonly IExoticEffectService _exoticEffectService;
        private readonly IProspectsAndBargainsService _prospectsAndBargainsService;
        private readonly ITooltip _tooltip;
        private readonly IOnScreenMessageService _messageService;
        private readonly IAmbientColourService _ambientColourService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IPlayerInput _playerInput;
        /// <summary>
        /// The only field assigned after construction; it stays null until the repository callback
        /// in InitialisePlaytesting stores the playtest segment.
        /// </summary>
        private Segment _segment;
        private readonly IVesselNameService _vesselNameService;
        private readonly ITutorialService _tutorialService;
        private readonly IControllerService _controllerService;
        private readonly IHoldController _holdController;
        private readonly IAchievementService _achievementService;


        /// <summary>
        /// Only stores dependencies and does no work, so nothing is initialised until
        /// InitialisePlaytesting is called.
        /// </summary>
        public PlaytestService(IGameState gameState, IHUDController hudController, IOfficerHudController officerHudController, IFooterController footerController, ICharacterService characterService, IRepositoryManager repositoryManager, IDebugController debugController, ILogger logger, IWellKnownQualityProvider wellKnownQualityProvider, IStoryletController storyletController, IShopController shopController, IShipyardController shipyardController, IEquipmentService equipmentService, ILocomotiveService locomotiveService, IChartController chartController, IMusicService musicService, ISFXService sfxService, IWorldDataRepository worldDataRepository, IPreferencesService preferencesService, MetaNodeGraph metaNodeGraph, IConfiguration configuration, IScoutService scoutService, ICharacterUpdateHandler characterUpdateHandler, IAvailableDiscoveries availableDiscoveries, IExoticEffectService exoticEffectService, IProspectsAndBargainsService prospectsAndBargainsService, ITooltip tooltip, IOnScreenMessageService messageService, IRuntimeInputHandler runtimeInputHandler, IPlayerInput playerInput, IUIDirector uiDirector, ITutorialService tutorialService, IAmbientColourService ambientColourService, IVesselNameService vesselNameService, IPersonaRepository personaRepository, IControllerService controllerService, IHoldController holdController, IAchievementService achievementService)
        {
            _gameState = gameState;
            _hudController = hudController;
            _officerHudController = officerHudController;
            _footerController = footerController;
            _characterService = characterService;
            _repositoryManager = repositoryManager;
            _debugController = debugController;
            _logger = logger;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _storyletController = storyletController;
            _shopController = shopController;
            _shipyardController = shipyardController;
            _locomotiveService = locomotiveService;
            _chartController = chartController;
            _metaNodeGraph = metaNodeGraph;
            _configuration = configuration;
            _scoutService = scoutService;
            _equipmentService = equipmentService;
            _musicService = musicService;
            _sfxService = sfxService;
            _preferencesService = preferencesService;
            _worldDataRepository = worldDataRepository;
            _availableDiscoveries = availableDiscoveries;
            _exoticEffectService = exoticEffectService;
            _prospectsAndBargainsService = prospectsAndBargainsService;
            _tooltip = tooltip;
            _messageService = messageService;
            _personaRepository = personaRepository;
            _runtimeInputHandler = runtimeInputHandler;
            _playerInput = playerInput;
            _uiDirector = uiDirector;
            _ambientColourService = ambientColourService;
            _vesselNameService = vesselNameService;
            _tutorialService = tutorialService;
            _controllerService = controllerService;
            _holdController = holdController;
            _achievementService = achievementService;
        }


        /// <summary>
        /// Outside the editor it returns false without touching the game state. In the editor both
        /// flags are set to true first and cleared on the first match below, so PlayTestMode and
        /// AgentDebugVisible always end equal to the returned value.
        /// </summary>
        public bool Playtesting()
        {
            if (!UnityEngine.Application.isEditor)
                return false;

            _gameState.PlayTestMode = true;
            _gameState.AgentDebugVisible = true;

            //If the scene is Today, then set it all to false, we want real testing
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            {
                // sceneCount covers every loaded scene, so with additive loading a match in any of
                // them turns playtest mode off; e.g. scenes with build indices 3 and 1 loaded
                // together give false.
                if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).buildIndex == 1)
                {
                    _gameState.PlayTestMode = false;
                    _gameState.AgentDebugVisible = false;
                    break;
                }
            }

            return _gameState.PlayTestMode;
        }

        /// <summary>
        /// Pushes stored audio preferences into the music and SFX services before anything else
        /// starts, so ambience started later in InitialisePlaytesting uses the saved levels.
        /// MusicLoop is stored as an int and only the value 1 turns looping on.
        /// </summary>
        private void SetupPlayerPrefs()
        {
            _musicService.SetVolume(_preferencesService.MusicVol);
            _musicService.ToggleLoop(_preferencesService.MusicLoop == 1);
            _sfxService.SetVolume(_preferencesService.SFXVol);
            _preferencesService.SetupPreferences();
        }

        /// <summary>
        /// Starts these services ahead of the repository callback, so they are already initialised
        /// when it builds the character, world and UI.
        /// </summary>
        private void InitialiseScripts()
        {
            _tooltip.Init();
            _messageService.Init();
            _availableDiscoveries.ResetDiscoveries();
            _exoticEffectService.Init();
            _scoutService.InitScoutService();
            _sfxService.Init();
            _vesselNameService.InitVesselNameService();
        }

        /// <summary>
        /// Preferences, script init and achievement setup run directly in this call. The character
        /// and world setup runs inside the callback passed to _repositoryManager.Initialise,
        /// whenever that invokes it.
        /// </summary>
        public void InitialisePlaytesting(SceneBehaviour currentScene)
        {
            _logger.Log($"<b><color=#FFC300FF>Alert:</color> Testing scene from editor, generating temporary character.</b>");

            SetupPlayerPrefs();

            InitialiseScripts();

            _repositoryManager.Initialise(
                () =>
                {
                    // Marks the idents as seen and creates the test character, then seeds it with
                    // fixed quality levels and banked items through the well-known quality keys.
                    _gameState.HasViewedIdents = true;
                    _characterService.CreateCharacter("Test character", false, false);
                    _characterService.CurrentCharacter.FirstCaptain = true;


                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.KeyOfDreams(), 1);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Sovereigns(), 11000);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.BankStorage(), 1);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Iron(), 110);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hearts(), 110);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Mirrors(), 110);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Veils(), 110);
                    // Fuel and Supplies are seeded twice: 30 each in BankedItems and level 100
                    // each as qualities, which are separate stores.
                    _characterService.CurrentCharacter.BankedItems.Add(_wellKnownQualityProvider.Fuel(), 30);
                    _characterService.CurrentCharacter.BankedItems.Add(_wellKnownQualityProvider.Supplies(), 30);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.MaxHold(), 220);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Fuel(), 100);
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Supplies(), 100);

                    // The first region from world data serves as the template; PlaceDummyScene
                    // later sets a region id taken from the scene's own data.
                    var firstRegion = _worldDataRepository.GetAllRegions().FirstOrDefault();
                    var region = new Region(firstRegion, _configuration);
                    // One segment at grid position (0,0) holds a SkylessScene built from the open
                    // scene's data with a zero offset.
                    var segment = new Segment(region, new SegmentPosition(0, 0));
                    segment.SkylessScene = new SkylessScene(segment, currentScene.ScenesData, new Vector2(0f, 0f));

                    // Segments is a list of lists, and here it holds one inner list with one
                    // segment. PlaceDummyScene reads it as Segments[0][0] and the discovery loop
                    // below walks Segments[0], so both depend on this shape.
                    region.Segments = new(); //to avoid "Segments is a null value exception"
                    region.Segments.Add(new()); //Adds an entry to the sublist
                    region.Segments[0].Add(segment);

                    // The fresh world contains only this region, and its current region id and
                    // segment position point at that region and at (0,0).
                    _characterService.CurrentCharacter.GeneratedWorld = new();
                    _characterService.CurrentCharacter.GeneratedWorld.Regions.Add(region);
                    _characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId = region.Id;
                    _characterService.CurrentCharacter.GeneratedWorld.CurrentSegmentPosition = new SegmentPosition(0, 0);
                    // Kept so SetAmbientColour can use it once this callback has run.
                    _segment = segment;
                    // The officer HUD receives the footer controller before DisplayFooter runs.
                    // The controller service is handed the storylet, hold and tutorial objects
                    // only after the storylet controller and tutorial service have been
                    // initialised.
                    _hudController.DisplayHUD();
                    _officerHudController.DisplayHud(_footerController);
                    _storyletController.InitController();
                    _shopController.InitController();
                    _shipyardController.InitController();

                    _footerController.DisplayFooter();
                    _prospectsAndBargainsService.Init();
                    _tutorialService.Init();

                    _controllerService.InitControllerService(_storyletController, _holdController, _tutorialService);
                    // Arrow icons are set once from the current gamepad state, then BindTriggers
                    // gets one callback that shows them and one that hides them.
                    _uiDirector.ToggleArrowIcons(_gameState.GamepadActive.Value);
                    _gameState.GamepadActive.BindTriggers(() => _uiDirector.ToggleArrowIcons(true), () => _uiDirector.ToggleArrowIcons(false));

                    // Input bindings are set up after the UI director and controllers are ready,
                    // and are given both the player input and the UI director.
                    _runtimeInputHandler.SetupBinding(_playerInput, _uiDirector);

                    // With a scene, a locomotive is created at its start position before the scene
                    // is attached to the world and its ambience starts.
                    if (currentScene != null)
                    {
                        _locomotiveService.CreateLocomotive(currentScene.StartPosition);
                        PlaceDummyScene(currentScene);
                        PlayMusicAndAtmos(currentScene.ScenesData); //Start ambience
                    }

                    // The chart is initialised only after the world and scene exist. Every segment
                    // in the first region's first row is then marked discovered, which here is the
                    // single segment.
                    _chartController.Initialise();

                    foreach (var worldSegment in _characterService.CurrentCharacter.GeneratedWorld.Regions[0].Segments[0])
                    {
                        worldSegment.Discovered = true;
                    }

                    // FindObjectsOfType returns the active NodeZoneAgentSpawn components in the
                    // loaded scenes. Each is ticked once at the very end of setup, after
                    // PlaceDummyScene has set up the node graph.
                    var npcZones = UnityEngine.Object.FindObjectsOfType<NodeZoneAgentSpawn>();
                    foreach (var npcZone in npcZones)
                    {
                        npcZone.Tick();
                    }
                });

            // These run in this call after Initialise returns; nothing in this method makes them
            // wait for the callback above.
            _achievementService.Init();
            _achievementService.PlaytestSetup();
        }

        /// <summary>
        /// Applies ambient colour for the playtest segment; it is a no-op until the repository
        /// callback has stored _segment.
        /// </summary>
        public void SetAmbientColour()
        {
            if (_segment != null)
                _ambientColourService.SegmentChange(_segment);
        }
        /// <summary>
        /// Scene data holds the ambience volume in decibels, and it is converted to a linear value
        /// before being passed to SetAtmosphere.
        /// </summary>
        private void PlayMusicAndAtmos(SceneData sceneData)
        {
            _sfxService.SetAtmosphere(sceneData.Ambience, AudioHelper.DecibelToLinear(sceneData.AmbienceVolumeDb));
        }

        /// <summary>
        /// Links the open scene to the single world segment: sets a region id, connects the
        /// SkylessScene and the scene behaviour both ways, sets up any skybox, then builds the node
        /// graph. It is called from the repository callback after the world has been stored on the
        /// character.
        /// </summary>
        private void PlaceDummyScene(SceneBehaviour scene)
        {
            SkylessCharacter currentCharacter = _characterService.CurrentCharacter;
            // Relies on the one-region, one-segment layout built in the callback.
            Segment segment = currentCharacter.GeneratedWorld.Regions[0].Segments[0][0];

            SkylessScene skylessScene = segment.SkylessScene;

            // ScenesData.Region is cast to int and used as an index into GetAllRegions, so its
            // numeric value must match the order the regions come back in; e.g. a value of 2 takes
            // the third region's id.
            scene.SkylessScene.ParentSegment.ParentRegion.Id = _worldDataRepository.GetAllRegions()[(int)scene.ScenesData.Region].Id;

            // The behaviour is assigned to the SkylessScene before the data handover, and both
            // happen before the node graph setup reads skylessScene.
            skylessScene.AssignScriptInstance(scene);
            scene.SceneDataHandover(skylessScene);

            // A skybox is optional; scenes without one skip its setup.
            SkyboxSceneBehaviour sky = UnityEngine.Object.FindObjectOfType<SkyboxSceneBehaviour>();
            if (sky != null)
                sky.Setup();

            // Init comes before Setup, and the graph is built from the scene that now has its
            // behaviour assigned.
            _metaNodeGraph.Init();
            _metaNodeGraph.Setup(skylessScene);
        }
    }
}
