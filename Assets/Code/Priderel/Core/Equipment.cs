/*
 * Holds one piece of equipment's tier, quality id and list of editable quality requirements. When
 * read through IRequiresQualities, that list is turned into BaseQRequirement objects.
 * AddQualityRequired and RemoveQualityRequired edit the list, keyed by quality id, and OpenFor
 * tests a quality possessor against the converted requirements. AssociatedQuality is never set in
 * this class; it is assigned from outside, as EquipmentLibrary does from QualityId.
 */
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Game.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Priderel.Core
{
    using Priderel.Core.Interfaces;
    using Priderel.Core.QAssoc.BaseClasses;
    using Priderel.Core.QAssoc.Interfaces;
    using Priderel.Core.QAssocExtensions;

    public class Equipment : MonoBehaviour, IQAssoc, IEquipment, IRequiresQualities
    {
        public Equipment()
        {
            // Starts with an empty list, so the add, remove and lookup methods never meet a null
            // list on a freshly constructed instance.
            QualitiesRequired = new List<EditableQualityRequirement>();
        }
        
        /// <summary>
        /// Defaults to tier 1 when no other value is assigned.
        /// </summary>
        public int EquipmentTier = 1;

        public int QualityId;

        public List<EditableQualityRequirement> QualitiesRequired;

        public Quality AssociatedQuality { get; set; }

        /// <summary>
        /// Converted lazily: each enumeration calls AsQRequirement again and yields new
        /// BaseQRequirement objects, so changes made to those objects are not written back to
        /// QualitiesRequired.
        /// </summary>
        IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired
        {
            get
            {
                return QualitiesRequired
                    .Select(x => x.AsQRequirement());
            }
        }

        /// <summary>
        /// Works as insert-or-update keyed by q.Id, so this method adds at most one entry per
        /// quality. A null bound is stored as -1 through Denormalise, so AddQualityRequired(q,
        /// null, 4) gives MinLevel -1 and MaxLevel 4.
        /// </summary>
        public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
        {
            var foundReq = QualitiesRequired.FirstOrDefault(x => x.QualityId == q.Id);
            if (foundReq == null)
            {
                QualitiesRequired.Add(new EditableQualityRequirement(q.Id,minLevel,maxLevel));   
            }
            else
            {
                // For an existing entry both bounds are overwritten, so passing null clears a
                // previously set bound back to -1.
                foundReq.MinLevel = EditableQualityRequirement.Denormalise(minLevel);
                foundReq.MaxLevel = EditableQualityRequirement.Denormalise(maxLevel);
            }
        }

        /// <summary>
        /// Removes only the first entry with q.Id, and does nothing if there is none.
        /// </summary>
        public void RemoveQualityRequired(Quality q)
        {
            var found = QualitiesRequired.FirstOrDefault(x => x.QualityId == q.Id);

            if (found != null)
            {
                QualitiesRequired.Remove(found);
            }
        }

        public bool OpenFor(IPossessesQualities c)
        {
            // Checks against the converted sequence rather than the raw list, so stored -1 bounds
            // reach the check as null.
            return ((IRequiresQualities)this).QualitiesRequired.OpenFor(c);
        }

        /// <summary>
        /// Any exception thrown while reading gameObject is logged and turned into a null result,
        /// so callers have to handle null.
        /// </summary>
        public GameObject GameObject
        {
            get
            {
                try
                {
                    return gameObject;
                }
                catch (System.Exception e)
                {
                    Debug.Log("Equipment Exception: " + e.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Exposes the same public field, so a value set on EquipmentTier shows through IEquipment.
        /// </summary>
        int IEquipment.EquipmentTier
        {
            get
            {
                return EquipmentTier;
            }
        }
    }
}
