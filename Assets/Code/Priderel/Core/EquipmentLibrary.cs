/*
 * Wraps an editor-assigned array of Equipment. On the first read of IEquipmentLibrary.Equipment it
 * looks up each item's AssociatedQuality and requirement qualities through the injected quality
 * repository, then copies the items into a cached list. Later reads, and GetByQualityId, which
 * goes through the same property, return that cache. Awake must create the list, and injection
 * must be finished, before the first read.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;

namespace Priderel.Core
{
    using Zenject;

    [CreateAssetMenu(fileName = "EquipmentLibrary", menuName = "Skyless Objects/Equipment/Equipment Library", order = 1)]
    public class EquipmentLibrary : ScriptableObject, IEquipmentLibrary
    {
        [Inject] 
        private readonly IQualityRepository _qualityRepository;

        private bool _initialised;

        IEnumerable<IEquipment> IEquipmentLibrary.Equipment
        {
            get
            {
                // The _initialised flag makes the repository lookups and Add calls run once per
                // instance. Items added to the Equipment array afterwards are not picked up.
                if (_initialised == false)
                {
                    foreach (var eq in Equipment)
                    {
                        var quality = _qualityRepository.Get(eq.QualityId);
                        eq.AssociatedQuality = quality;

                        IEquipment obj = eq;
                        foreach (var req in obj.QualitiesRequired)
                        {
                            req.AssociatedQuality = _qualityRepository.Get(req.AssociatedQuality.Id);
                        }
                        
                        _equipment.Add(obj);
                    }

                    _initialised = true;
                }

                return _equipment;
            }
        }

        public IEquipment GetByQualityId(int qualityId)
        {
            // Matches on the AssociatedQuality set during initialisation and returns the first
            // match, or null if none matches.
            return ((IEquipmentLibrary) this).Equipment.FirstOrDefault(x => x.AssociatedQuality.Id == qualityId);
        }

        public void Awake()
        {
            _equipment = new List<IEquipment>();
        }


        private List<IEquipment> _equipment;
        public Equipment[] Equipment;

    }
}
