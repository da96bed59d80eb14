/*
 * Moves the player between docked and undocked play at a port. DockPlayer and DockAtStart hand
 * CompleteDocking to the player's locomotive actor, which calls it back to finish docking. That
 * callback records the port in the generated world, switches setting, resets hunger, saves, shows
 * the port index, enters the port's first area, checks storylets and notifies prospects and
 * bargains. UndockPlayer runs the other way: it clears the docked flag, saves, disposes UI
 * presenters and moves the character to the configured high-wilderness area and setting before
 * telling the actor. State is shared through the injected game state and the current character.
 */
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;


namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class DockingService : IDockingService
    {
        private readonly ICharacterService _characterService;
        private readonly IIndexController _indexController;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IAreaRepository _areaRepository;
        private readonly IStoryletController _storyletController;
        private readonly ILocomotiveService _locomotiveService;
        private readonly IShopController _shopController;

        private readonly IMusicService _musicService;
        private readonly IConfiguration _configuration;
        private readonly IGameState _gameState;
        private readonly ISettingRepository _settingRepository;
        private readonly IProspectsAndBargainsService _prospectsAndBargainsService;

        public DockingService(ICharacterService characterService, IIndexController indexController,
                              IWellKnownQualityProvider wellKnownQualityProvider,
                              IAreaRepository areaRepository,
                              IStoryletController storyletController, ILocomotiveService locomotiveService,
                              IShopController shopController, IMusicService musicService,
                              IConfiguration configuration,
                              IGameState gameState, ISettingRepository settingRepository, 
                              IProspectsAndBargainsService prospectsAndBargainsService)
        {
            _characterService = characterService;
            _indexController = indexController;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _areaRepository = areaRepository;
            _storyletController = storyletController;
            _locomotiveService = locomotiveService;
            _shopController = shopController;

            _musicService = musicService;
            _configuration = configuration;
            _gameState = gameState;
            _settingRepository = settingRepository;
            _prospectsAndBargainsService = prospectsAndBargainsService;
        }

        /// <summary>
        /// Game state changes only once the actor invokes CompleteDocking with the port and the
        /// major flag.
        /// </summary>
        public void DockPlayer(PortBehaviour dock, bool major)
        {
            _locomotiveService.PlayerActor.PrepareToDock(dock, CompleteDocking, major);
        }

        public void DockAtStart(PortBehaviour dock, bool major)
        {
            // Used when play starts at a dock. The actor still calls CompleteDocking, so the same
            // save, index and storylet steps run as for a normal dock.
            _locomotiveService.PlayerActor.DockOnStart(dock, CompleteDocking);
        }

        public DockingState ReturnDockingState()
        {
            return _locomotiveService.CurrentDockingState();
        }

        public void TriggerDiscoveryInteraction()
        {
            _locomotiveService.TriggerDiscoveryInteraction();
        }

        /// <summary>
        /// Step order matters here. The port id, location name, setting and hunger are updated
        /// before the save, and the index display, default area, storylet check and bazaar
        /// notification come after it.
        /// </summary>
        private void CompleteDocking(PortBehaviour dock, bool major)
        {
            _gameState.IsMajorDock = major;
            _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId = dock.InstanceId;
            _characterService.CurrentCharacter.GeneratedWorld.LocationName = dock.LandmarkName;
            _gameState.IsDocked.Value = true;
            MoveToDockSetting(dock.SettingId);
            // basic down-trickle of necessary stats, like Hunger
            SetHunger();

            // Major docks call Save(true) and minor docks call Save(false); in either case saving
            // is skipped only when PlayTestMode is true.
            if (major)
            {
                // at each major port, we save the game!
                if (_gameState.PlayTestMode != true)
                {
                    _characterService.Save(true);
                }
            }
            else
            {
                if (_gameState.PlayTestMode != true)
                {
                    _characterService.Save(false);
                }
            }
            
            _indexController.DisplayIndex(dock);
            MoveToDefaultArea(dock.ListofAreas);

            _storyletController.StoryletCheck();
            
            // Prospects and bargains are told last, after the character is already in the port's
            // setting and area.
            _prospectsAndBargainsService.PlayerDocked(dock.SettingId, dock.BazaarItemTags);
        }

        public bool ChangingLocomotives()
        {
            return _gameState.ChangingLocomotives;
        }

        /// <summary>
        /// Clears the flag that ChangingLocomotives reports; this class never sets it back to true.
        /// </summary>
        public void FinishedChangingLocomotives()
        {
            _gameState.ChangingLocomotives = false;
        }

        /// <summary>
        /// The docked flag goes false before saving, and the character is moved to the wilderness
        /// only after the save, with the actor told last.
        /// </summary>
        public void UndockPlayer(PortBehaviour dock, bool major)
        {
            _gameState.IsDocked.Value = false;
            _characterService.Save(major);
            StubMoveToUndockArea();
            _storyletController.UpdateStoryletNotifierNumber();

            _locomotiveService.PlayerActor.SetAsUndocked(dock);
        }

        public void SetPortAvailableForWarp()
        {
            // This class only ever sets the flag to true.
            _gameState.HavePortToWarpTo = true;
        }

        /// <summary>
        /// First() throws InvalidOperationException on an empty list, so every port must list at
        /// least one area id.
        /// </summary>
        private void MoveToDefaultArea(System.Collections.Generic.List<int> areaIds)
        {
            //default to the first area.
            _characterService.CurrentCharacter.MoveToArea(_areaRepository.Get(areaIds.First()));
        }
        
        private void MoveToDockSetting(int settingId)
        {
            _characterService.CurrentCharacter.Setting = _settingRepository.Get(settingId);
        }
        
        /// <summary>
        /// Disposes the index, storylet and shop presenters before the area and setting switch to
        /// the configured high-wilderness ids.
        /// </summary>
        private void StubMoveToUndockArea()
        {
            _indexController.DisposePresenter();
            _storyletController.DisposePresenter();
            _shopController.DisposePresenter();
            _characterService.CurrentCharacter.MoveToArea(_areaRepository.Get(_configuration.HighWildernessAreaId));
            _characterService.CurrentCharacter.Setting =
                _settingRepository.Get(_configuration.HighWildernessSettingId);
        }

        private void ReduceTerror()
        {
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Terror(), 0);
        }

        /// <summary>
        /// Hunger is acquired at level 0 at every dock. HungerPangs is acquired at level 30 only
        /// when its effective level is above 0: pangs at 5 or at 45 both become 30, while pangs at
        /// 0 stay at 0.
        /// </summary>
        private void SetHunger()
        {
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hunger(), 0);
            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.HungerPangs()) > 0)
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.HungerPangs(), 30);
            }
        }
    }
}
