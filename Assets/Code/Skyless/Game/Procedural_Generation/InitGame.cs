/*
 * Starts a game scene by making sure a current character exists, creating a temporary save when
 * running in the editor, then setting up the world and placing the player. Placement remaps a few
 * stored region and port ids, sets the ambient colour, shows the HUDs, initialises the UI
 * controllers and services, and picks one of three starts: docked at a saved port, the tutorial
 * start after first-time character creation, or the configured start location. Afterwards it
 * unloads the title scene, makes this scene active, and checks equipment slots and the stored game
 * version. Start then assigns DLC items and sets up and tears down achievements.
 */
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using Zenject;
using Sirenix.OdinInspector;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.DataInterfaces;

using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class InitGame : MonoBehaviour
    {
        readonly IFileHelper _fileHelper;
        [Inject] public IWorldGenerator WorldGenerator;

        [Inject] private ILocomotiveService _locomotiveService;
        [Inject] private IWorldManager _worldManager;
        [Inject] private IDebugController _debugController;
        [Inject] private IVesselNameService _vesselNameService;
        [Inject] private IWorldDataRepository _worldDataRepository;
        [Inject] private ICharacterService _characterService;
        [Inject] private ICharacterRepository _characterRepository;
        [Inject] private IConfiguration _config;
        [Inject] private ISettingRepository _settingRepository;
        [Inject] private IAreaRepository _areaRepository;
        [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
        [Inject] private IPersonaRepository _personaRepository;
        [Inject] private IQualityRepository _qualityRepository;

        [Inject] private IHUDController _hudController;
        [Inject] private IOfficerHudController _officerHudController;
        [Inject] private IStoryletController _storyletController;
        [Inject] private IShopController _shopController;
        [Inject] private IShipyardController _shipyardController;

        [Inject] private IFooterController _footerController;
        [Inject] private IChartController _chartController;

        [Inject] private IHoldController _holdController;
        [Inject] private IProspectsAndBargainsService _prospectsAndBargainsService;
        [Inject] private IEquipmentService _equipmentService;

        [Inject] private IAvailableDiscoveries _availableDiscoveries;
        [Inject] private IScoutService _scoutService;

        [Inject] private IInteractionPrompt _interactionPrompt;

        [Inject] private IExoticEffectService _exoticEffectService;

        [Inject] private ITooltip _tooltip;
        [Inject] private IOnScreenMessageService _messageService;
        [Inject] private IGameState _gameState;

        [Inject] private MetaNodeGraph _metaNodeGraph;

        [Inject] private IDlcService _dlcService;

        [Inject] private ITutorialService _tutorialService;
        [Inject] private IAmbientColourService _ambientColourService;
        [Inject] private IControllerService _controllerService;
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;

        [Inject] private IPreferencesService _preferencesService;
        [Inject] private ISFXService _sfxService;
        [Inject] private IAchievementService _achievementService;

        [Space(10)]
        public string TestCharacterName = "Testing Character";
        public int TestCharacterPersonaID = 8596;

        [HideInInspector]
        public Dictionary<string, BinaryReader> LoadedRepos = new Dictionary<string, BinaryReader>();

        /// <summary>
        /// Runs CheckForCharacter first because the DLC assignment and the chart-warning copy below
        /// both read the current character.
        /// </summary>
        private void Start()
        {
            CheckForCharacter();

            _dlcService.AssignDlcItems();
            _gameState.HasViewedChartWarning.Value = _characterService.CurrentCharacter.HasViewedChartWarning;

            _achievementService.Init();
            // Achievement observables are set up by Init just above and disposed through this
            // trigger once the game returns to the title screen.
            _gameState.ReturningToTitleScreen.BindSingleTrigger(() => { _achievementService.DisposeOfObserveables(); }, true);
        }

        /// <summary>
        /// With a current character, startup continues at once. In the editor, a "Temporary
        /// Character" save is created first so a scene can run without a prior save. Outside the
        /// editor with no character, ContinueStartup is never reached.
        /// </summary>
        private void CheckForCharacter()
        {
            if (_characterService.CurrentCharacter != null)
            {
                ContinueStartup();
                return;
            }

            if (UnityEngine.Application.isEditor)
            {
                _characterService.CreateNewSave("Temporary Character", false, string.Empty, false);

                ContinueStartup();
            }
        }

        private void ContinueStartup()
        {
            // True only when the character holds the InTutorial quality at exactly level 1. Level
            // 0 or level 2 both give false.
            _gameState.EnteringTutorial = _characterService.CurrentCharacter.HasQualityAtExactLevel(_wellKnownQualityProvider.InTutorial(), 1);
            _worldManager.Initialise(_gameState.EnteringTutorial);
            ExecuteOnLoad();
        }

        /// <summary>
        /// Rewrites the saved port id for three specific region and port pairs. In one region two
        /// ports map to new ids, and in another region one port does. Every other pair is left
        /// unchanged.
        /// </summary>
        private void RegenIDSaveFix()
        {
            if (_characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId == "25d750b5-bb46-409c-8a94-5676bad0df17")
            {
                if (_characterService.CurrentCharacter.GeneratedWorld.CurrentPortId == "d1c6e57c-ee23-45e6-b94a-e6ecf8d78f6d")
                {
                    _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId = "fbbe2385-9207-4bbb-870c-358bbd755341";
                }
                else if(_characterService.CurrentCharacter.GeneratedWorld.CurrentPortId == "039b9a23-952d-4305-a427-de3c302bd210")
                {
                    _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId = "692cba21-55a3-4b38-b493-ba8849d0d123";
                }
            }

            if (_characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId == "7e3ccf00-f0a8-47c1-b444-33e2f84a82b1" && _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId == "495ca56d-e543-417b-a431-8e3ce0a4f8cc")
            {
                _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId = "1105d366-d1b5-41c1-991c-c0092ec40498";
            }
        }

        public void ExecuteOnLoad()
        {           
            // Runs before anything reads the current segment or port, so the rest of the load sees
            // the remapped ids.
            RegenIDSaveFix();
            
            _ambientColourService.SegmentChange(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment());

            _hudController.DisplayHUD();
            _officerHudController.DisplayHud(_footerController);

            // Controllers are initialised before the branches below, which call
            // CheckForStartingEvent, DisplayFooter and chart initialisation on them.
            InitialiseScripts();

            // A non-empty port id means the save ended docked. The player is flagged for
            // placement, and no locomotive or chart is created here.
            if (!string.IsNullOrEmpty(_characterService.CurrentCharacter.GeneratedWorld.CurrentPortId))
            {            
                _gameState.ReturningFromFirstTimeCharacterCreation = false;
                _gameState.IsDocked.Value = true;
                _characterService.CurrentCharacter.PlayerAwaitingPlacement = true;
            }
            else if (_gameState.ReturningFromFirstTimeCharacterCreation)
            {
                //Tutorial
                _characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId = "9f50ee22-a594-4c42-939c-022cbe2fb677";
                _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId = "8576ef12-9e4d-4f30-8116-db5eb80f9543";
                _characterService.CurrentCharacter.GeneratedWorld.LocationName = "New Winchester";
                _characterService.CurrentCharacter.GeneratedWorld.CurrentSegmentPosition = new SegmentPosition(0,0);

                // The tutorial location is saved before the locomotive is created at the
                // character-creation entrance, so the stored position already points at the start
                // port.
                _characterService.Save(true);

                _gameState.ReturningFromFirstTimeCharacterCreation = false;
                _gameState.IsDocked.Value = false;
                
                _locomotiveService.CreateLocomotive(_gameState.CharacterCreationEntrance, 0);
                _chartController.Initialise();

                _storyletController.CheckForStartingEvent();
                _footerController.DisplayFooter();
            }
            else
            {
                // The ordinary undocked start places the locomotive at the configured start
                // location with the same follow-up steps as the tutorial branch.
                _gameState.IsDocked.Value = false;
                _locomotiveService.CreateLocomotive(_config.PlayerStartLocation, 0f);
                _chartController.Initialise();

                _storyletController.CheckForStartingEvent();
                _footerController.DisplayFooter();
            }

            Scene scene = SceneManager.GetSceneByName("Title Screen"); //Scene is unloaded and nulled out
            // Unloading is only attempted when the lookup returns a scene with a name and a path.
            // This skips the call when the title scene is not present.
            if (scene.name != null && scene.path != null)
            {
                SceneManager.UnloadSceneAsync(scene);
            }

            // Made active after the title scene is unloaded, so "Init Game" stays the active
            // scene.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Init Game"));

            _equipmentService.VerifyCharacterSlots();
            // When the preference service's version check against the configured game version
            // returns true, input controls are forcibly reset.
            if(_preferencesService.VerifyGameVersion(_config.GameVersion))
            { 
                _runtimeInputHandler.ForceControlReset();
            }
        }

        /// <summary>
        /// The order matters at the end: the controller service receives the storylet controller,
        /// the hold controller and the tutorial service, so it is initialised after the storylet
        /// and tutorial ones.
        /// </summary>
        private void InitialiseScripts()
        {
            _tooltip.Init();
            _messageService.Init();
            _storyletController.InitController();
            _shopController.InitController();
            _shipyardController.InitController();

            // Discoveries are reset on every load rather than carried over from a previous scene.
            _availableDiscoveries.ResetDiscoveries();

            _exoticEffectService.Init();

            _scoutService.InitScoutService();

            _prospectsAndBargainsService.Init();

            _metaNodeGraph.Init();

            _vesselNameService.InitVesselNameService();

            _tutorialService.Init();
            _sfxService.Init();
            _controllerService.InitControllerService(_storyletController, _holdController, _tutorialService);
        }

        public void DestroyWorld()
        {

        }
    }
}
