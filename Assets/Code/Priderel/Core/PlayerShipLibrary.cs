/*
 * Uses the same lazy pattern as EquipmentLibrary for player ship properties. The first read of
 * IPlayerShipLibrary.PlayerShips sets each entry's AssociatedQuality from its QualityId via the
 * injected repository and fills the list that Awake created. Later reads return that list
 * unchanged.
 */
using System.Collections.Generic;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Player;
using UnityEngine;
using Zenject;

namespace Priderel.Core
{
    [CreateAssetMenu(fileName = "PlayerShipLibrary", menuName = "Skyless Objects/Ships/Player Ship Library",
        order = 1)]
    public class PlayerShipLibrary : ScriptableObject, IPlayerShipLibrary
    {
        [Inject] private readonly IQualityRepository _qualityRepository;

        private bool _initialised;

        public LocomotiveProperties[] PlayerShips;
        private List<LocomotiveProperties> _playerShips;

        public void Awake()
        {
            _playerShips = new List<LocomotiveProperties>();
        }

        IEnumerable<LocomotiveProperties> IPlayerShipLibrary.PlayerShips
        {
            get
            {
                // This guard limits the lookups and Add calls to a single pass, so repeated reads
                // never add duplicates to the cache.
                if (_initialised == false)
                {
                    foreach (var eq in PlayerShips)
                    {
                        var quality = _qualityRepository.Get(eq.QualityId);
                        eq.AssociatedQuality = quality;
                        _playerShips.Add(eq);
                    }

                    _initialised = true;
                }

                return _playerShips;
            }
        }
    }
}
