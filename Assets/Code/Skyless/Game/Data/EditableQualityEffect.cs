/*
 * Editor-side description of a change to one quality, either setting it to an amount or changing
 * it by that amount. AsQEffect turns this into a runtime BaseQEffect, looking up the quality
 * through the repository passed in. The dropdown and the set-by-id button work as in
 * EditableQuality, reading EditorController's qualities map.
 */
using System;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [Serializable]
    public class EditableQualityEffect
    {
        public enum QEffectType
        {
            SetToExactly,
            ChangeBy,
        }

        public EditableQualityEffect(int qualityId, int ammount)
        {
            QualityId = qualityId;
            Ammount = ammount;
        }

        [ValueDropdown("ValuesFunction")]
        public int QualityId;

        public int Ammount;
        
        /// <summary>
        /// If left unset, this defaults to SetToExactly, the first enum member, so AsQEffect takes
        /// its else branch.
        /// </summary>
        public QEffectType QualityEffectType;

        [Tooltip("This will set the QReq to the Quality matching the Id.")]
        [InlineButton("SetQReqById", "Set Target Quality")]
        public int TargetId;
        /// <summary>
        /// Copies TargetId into QualityId only if the map has that key; otherwise QualityId is
        /// unchanged and a message is logged.
        /// </summary>
        private void SetQReqById()
        {
            var qualities = EditorController.GetQualities();
            if (qualities.Keys.Contains(TargetId))
            {
                QualityId = TargetId;
            }
            else
            {
                Debug.Log("No Quality matching that Id was found!");
            }
        }

        /// <summary>
        /// The amount goes into exactly one field, chosen by type. ChangeBy with Ammount 3 sets
        /// Level to 3, while SetToExactly with Ammount 3 sets SetToExactly to 3. The other field
        /// keeps whatever value a new BaseQEffect starts with.
        /// </summary>
        public global::Priderel.Core.QAssoc.BaseClasses.BaseQEffect AsQEffect(global::Priderel.Core.DataInterfaces.IQualityRepository qualityRepository)
        {
            var returned = new global::Priderel.Core.QAssoc.BaseClasses.BaseQEffect()
            {
                AssociatedQuality = qualityRepository.Get(QualityId),
            };


            if (QualityEffectType == QEffectType.ChangeBy)
            {
                returned.Level = Ammount;
            }
            else
            {
                returned.SetToExactly = Ammount;
            }

            return returned;
        }

        /// <summary>
        /// Shows each map value as the label and stores its key as the quality id.
        /// </summary>
        private ValueDropdownList<int> ValuesFunction()
        {
            var qualities = EditorController.GetQualities();

            var returned = new ValueDropdownList<int>();

            foreach (var item in qualities)
            {
                returned.Add(item.Value, item.Key);
            }

            return returned;
        }
    }
}
