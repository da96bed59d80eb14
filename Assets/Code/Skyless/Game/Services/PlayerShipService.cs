/*
 * Looks up entries in the player ship library by quality id. When no entry has that id, the lookup
 * falls back to the first entry in the library. The matched entry supplies the blueprint sprite,
 * the prefab name used to load the locomotive resource, and the number of equipment slots per
 * category.
 */
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services {
    using Priderel = global::Priderel;
    public class PlayerShipService : IPlayerShipService {
        private readonly IPlayerShipLibrary _shipLibrary;
        private readonly IGameState _gameState;
        private readonly ILogger _logger;
        private ICharacterService _characterService;
        private List<Quality> _allQualitiesRequiredByEquipment;
        private bool _initialised = false;

        public PlayerShipService(
            IPlayerShipLibrary shipLibrary,
            IGameState gameState,
            ILogger logger
        ) {
            _shipLibrary = shipLibrary;
            _gameState = gameState;
            _logger = logger;
        }

        /// <summary>
        /// Because of the fallback in `GetShipFromLibrary`, `ship` is null only when the library
        /// has no ships; the warning and the null return happen only then.
        /// </summary>
        public Sprite ReturnShipBlueprint(int shipQualityId) {
            var ship = GetShipFromLibrary(shipQualityId);
            if (ship != null) {
                return ship.BluePrint;
            }
            _logger.LogWarning("Ship missing blueprint image (" + shipQualityId + ")");
            return null;
        }

        /// <summary>
        /// The name of the entry's GameObject is used as the resource name. No null check is made
        /// here, so the library must contain at least one ship.
        /// </summary>
        public String ReturnShipPrefabName(int shipQualityId) {
            var ship = GetShipFromLibrary(shipQualityId);
            return ship.gameObject.name;
        }

        private LocomotiveProperties GetShipFromLibrary(int qualityId) {
            // With an unknown id, the first ship's data is returned rather than null.
            return _shipLibrary.PlayerShips.FirstOrDefault((LocomotiveProperties x) => x.QualityId == qualityId) ?? _shipLibrary.PlayerShips.FirstOrDefault<LocomotiveProperties>();
        }

        /// <summary>
        /// Maps each slot category to the matching count on the ship entry; for example, `Bridge`
        /// returns `ship.Bridge`. Categories not listed return 0 slots.
        /// </summary>
        public int ReturnSlotCategoryCount(int qualityId, Priderel.Interfaces.Enums.Category cat) {
            var ship = GetShipFromLibrary(qualityId);
            if (cat == Priderel.Interfaces.Enums.Category.Auxiliary) {
                return ship.Auxiliary;
            }
            if (cat == Priderel.Interfaces.Enums.Category.Bridge) {
                return ship.Bridge;
            }
            if (cat == Priderel.Interfaces.Enums.Category.Plating) {
                return ship.Plating;
            }
            if (cat == Priderel.Interfaces.Enums.Category.SmallWeapon) {
                return ship.SmallWeapon;
            }
            if (cat == Priderel.Interfaces.Enums.Category.LargeWeapon) {
                return ship.LargeWeapon;
            }
            if (cat == Priderel.Interfaces.Enums.Category.Scout) {
                return ship.Scout;
            }
            return 0;
        }
    }
}
