/*
 * Spawns the player's controller prefab, attaches a locomotive prefab chosen from the character's
 * equipped locomotive quality, and keeps both instances in `_player` and `_loco`. Most members
 * forward to `_player`, so `CreateLocomotive` must run first; only `PlayerActor` and
 * `PlayerTransform` tolerate a missing player. `SwitchLocomotive` changes which locomotive quality
 * the character holds and rebuilds the prefab in the old pose. It then clamps hull and crew to the
 * new ship's limits. The remaining methods build rich-text strings comparing two stat or price
 * values.
 */
using System;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services {
    public class LocomotiveService : ILocomotiveService {

        /// <summary>
        /// Resource paths for `Resources.Load` and the prefab factories; `Locomotives` is a folder
        /// prefix that is joined to a prefab name or to `DefaultLocomotive`.
        /// </summary>
        private static class PrefabLocations {
            public const String Controller = "Prefabs/Player/PlayerController";
            public const String Locomotives = "Prefabs/Player/Locomotives/";
            public const String DefaultLocomotive = "defaultship";
        }

        private readonly ICharacterService _characterService;
        private readonly PrefabFactory<PlayerController> _playerPrefabFactory;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IQualityRepository _qualityRepository;
        private readonly IWorldDataRepository _wdr;
        private readonly IRandomUtility _randomUtility;
        private readonly IMusicService _musicService;
        private readonly PrefabFactory<LocomotiveProperties> _locoPrefabFactory;
        private readonly MetaNodeGraph _metaNodeGraph;
        private readonly IPlayerShipService _playerShipService;
        private readonly IUIRedrawService _redrawService;
        private readonly IHUDController _hudController;
        /// <summary>
        /// Both are set by `CreateLocomotive`; `_loco` is replaced each time `SwitchLocomotive`
        /// runs.
        /// </summary>
        private PlayerController _player;
        private LocomotiveProperties _loco;
        private bool _engagedInCombat = false;
        private ReactiveProperty<int> _hostileAgents = new IntReactiveProperty(0);

        public LocomotiveService(
            ICharacterService characterService,
            PrefabFactory<PlayerController> playerPrefabFactory,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IQualityRepository qualityRepository,
            IWorldDataRepository wdr,
            IRandomUtility randomUtility,
            IMusicService musicService,
            PrefabFactory<LocomotiveProperties> locoPrefabFactory,
            MetaNodeGraph metaNodeGraph,
            IPlayerShipService playerShipService,
            IUIRedrawService redrawService,
            IHUDController hudController
        ) {
            _characterService = characterService;
            _playerPrefabFactory = playerPrefabFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _qualityRepository = qualityRepository;
            _wdr = wdr;
            _randomUtility = randomUtility;
            _musicService = musicService;
            _locoPrefabFactory = locoPrefabFactory;
            _metaNodeGraph = metaNodeGraph;
            _playerShipService = playerShipService;
            _hudController = hudController;
            _redrawService = redrawService;
        }

        public PlayerController PlayerActor => _player;

        /// <summary>
        /// Returns null before `CreateLocomotive` has run, whereas `PlayerMomentum` and the other
        /// forwarding members dereference `_player` directly.
        /// </summary>
        public Transform PlayerTransform => _player == null ? null : _player.Trans;

        public PlayerMomentum PlayerMomentum => _player.CurrentMomentum;

        public void SetNameAndWarp(String name) {
            _player.WarpPortName = name;
            _player.TryToWarp();
        }

        public Int32 HostileAgents {
            get { return _hostileAgents.Value; }
            // `SetValueAndForceNotify` publishes to subscribers even when the count is unchanged,
            // so setting 2 twice notifies twice.
            set { _hostileAgents.SetValueAndForceNotify(value); }
        }

        /// <summary>
        /// The controller must exist before the locomotive is attached to it, and it is enabled at
        /// `startingPos` after that. Only the z rotation is replaced, keeping the x and y angles
        /// the prefab spawned with.
        /// </summary>
        public void CreateLocomotive(Vector3 startingPos, float zRot) {
            _player = _playerPrefabFactory.Create(PrefabLocations.Controller);
            var locoQuality = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            _loco = GetLocomotive(locoQuality);
            _player.AddLocomotive(_loco);
            _player.EnablePlayer(startingPos);
            var eulerRot = _player.transform.eulerAngles;
            _player.transform.eulerAngles = new Vector3(eulerRot.x, eulerRot.y, zRot);
            // Starting weapons are granted for a first captain, or when the generated world
            // records no current port.
            if (_characterService.CurrentCharacter.FirstCaptain || _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId == null) {
                _characterService.AssignStartingWeapons();
            }
        }

        public DockingState CurrentDockingState() => _player.CurrentDockingState();

        public void TriggerDiscoveryInteraction() => _player.TryingToInteract();

        /// <summary>
        /// Looks up the character's possession entry for the current-locomotive quality and returns
        /// the quality of whatever is equipped there.
        /// </summary>
        public Quality ReturnLocoQuality() => _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.AssociatedQuality;

        public void ResetLocomotive() => _player.ResetPlayer();

        /// <summary>
        /// Can return null when no graph covers the player's position, which is why
        /// `GetNearestNode` checks the result.
        /// </summary>
        public NodeGraph GetCurrentNodeGraph() {
            return _metaNodeGraph.GetGraphForPoint(_player.Trans.position);
        }

        public PathNode GetNearestNode() {
            var graph = GetCurrentNodeGraph();
            return graph == null ? null : graph.GetClosestNode(_player.Trans.position);
        }

        /// <summary>
        /// Drops the currently equipped locomotive quality to level 0, then grants the new one at
        /// level 1 and equips it.
        /// </summary>
        public void SwitchLocomotive(Quality newLoco) {
            _player.LightsOn = true;
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(
                _qualityRepository.Get(
                    _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive()).Id
                ),
                0
            );
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(newLoco, 1);
            _characterService.CurrentCharacter.EquipThing(newLoco, false);
            // This is read after `EquipThing`, so it is the locomotive now equipped, not the one
            // being replaced.
            var prevLoco = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            // The pose is captured before `DestroySelf`, so the new prefab can be placed exactly
            // where the old one was.
            var qualityPos = _loco.Trans.position;
            var qualityRot = _loco.Trans.eulerAngles;
            _loco.DestroySelf();
            _loco = GetLocomotive(prevLoco);
            _player.AddLocomotive(_loco);
            _loco.Trans.position = qualityPos;
            _loco.Trans.eulerAngles = qualityRot;
            // Runs last, so the limits come from the newly equipped locomotive's enhancements.
            SetTrainLimits();
        }

        /// <summary>
        /// Any `MaxHull` enhancement on the equipped locomotive refills Hull to that value. Hull is
        /// then clamped to the effective max hull, and Crew to Quarters. For example, with hull 30
        /// and max hull 20, hull becomes 20; with crew 12 and quarters 10, crew becomes 10. Values
        /// already within limits are left alone.
        /// </summary>
        private void SetTrainLimits() {
            var prevLoco = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            foreach (var kvp in prevLoco.Enhancements) {
                if (kvp.Key == _wellKnownQualityProvider.MaxHull()) {
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), kvp.Value);
                }
            }
            var hullLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
            var maxhullLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
            var crewLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
            var quartersLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());

            if (hullLevel > maxhullLevel)
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), maxhullLevel);
            if (crewLevel > quartersLevel)
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(), quartersLevel);

            // The HUD is refreshed after the crew clamp so the quarters display matches the new
            // levels.
            _hudController.ForceUpdateQuarters();
        }

        /// <summary>
        /// The ship service maps the quality id to a prefab name. The `Resources.Load` result is
        /// only used to test whether that prefab exists; if it does not, the default locomotive
        /// path is used, and the factory creates from whichever path was chosen.
        /// </summary>
        private LocomotiveProperties GetLocomotive(PossessionPresentation locoQuality) {
            var shipNameByFriendlyName = _playerShipService.ReturnShipPrefabName(locoQuality.QualityId);
            var locationString = PrefabLocations.Locomotives + shipNameByFriendlyName;
            var locoPrefab = Resources.Load(PrefabLocations.Locomotives + shipNameByFriendlyName);
            if (locoPrefab == null) {
                locationString = PrefabLocations.Locomotives + PrefabLocations.DefaultLocomotive;
            }

            return _locoPrefabFactory.Create(locationString);
        }

        /// <summary>
        /// The difference is rounded to one decimal. For current 3.0 and new 4.26, the difference
        /// is 1.26, shown as green "+1.3". A difference of 0.04 is still positive but rounds to
        /// "+0". The final "0" is reached only when the difference is NaN, because every comparison
        /// above is then false.
        /// </summary>
        public String ReturnTradeDifference(float currentLevel, float newLevel) {
            var difference = newLevel - currentLevel;
            string returnValue = Math.Round(difference, 1).ToString();

            if (difference == 0) {
                return "-";
            }

            if (difference < 0) {
                return "<color=#C83C31>" + returnValue + "</color>";
            }

            if (difference > 0) {
                return "<color=#c1f19a>+" + returnValue + "</color>";
            }

            return "0";
        }

        /// <summary>
        /// Rounds away from zero at two decimals. -0.123 floors to -0.13, and 0.121 ceils to +0.13.
        /// Colours and the NaN fallthrough match `ReturnTradeDifference`.
        /// </summary>
        public String ReturnTradeDifferenceNoRound(float currentLevel, float newLevel) {
            var difference = newLevel - currentLevel;
            if (difference == 0) {
                return "-";
            }

            if (difference < 0) {
                float floorNumber = Mathf.Floor(difference * 100) / 100;
                var returnValue = floorNumber.ToString();
                return "<color=#C83C31>" + returnValue + "</color>";
            }

            if (difference > 0) {
                float ceilNumber = Mathf.Ceil(difference * 100) / 100;
                return "<color=#c1f19a>+" + ceilNumber.ToString() + "</color>";
            }

            return "0";
        }

        /// <summary>
        /// Returns the end of a sentence. The value is the current value minus the purchased value,
        /// so current 100 and purchased 250 gives "cost you -150 sovereigns.", keeping the minus
        /// sign. A positive difference gives "gain you +X sovereigns."
        /// </summary>
        public String ReturnCostDifference(int currentLocoValue, int purchasedLocoValue) {
            float value = currentLocoValue - purchasedLocoValue;
            if (value < 0) {
                return $"cost you {value} sovereigns.";
            }

            if ((int)value == 0) {
                return $"not cost or gain you anything as both locomotives are the same value.";
            }

            return $"gain you +{value} sovereigns.";
        }

        public void UpdateHold() {
            _redrawService.UiRedraw();
        }

        public void EnsureWeaponsAreEquipped() {
            _player.EnsureWeaponsStayEquippedWhenChangingLocomotives();
        }
    }
}
