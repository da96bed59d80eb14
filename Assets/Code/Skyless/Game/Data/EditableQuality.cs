/*
 * Editor-side pairing of a quality id with an amount. Odin fills the QualityId dropdown from
 * ValuesFunction and runs SetQReqById from the inline button next to TargetId; both read the
 * qualities map from EditorController.
 */
using System;
using System.Linq;
using Priderel.Core;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [Serializable]
    public class EditableQuality
    {
        public EditableQuality(int qualityId,int ammount)
        {
            QualityId = qualityId;
            Ammount = ammount;
        }
        
        [ValueDropdown("ValuesFunction")]
        public int QualityId;

        public int Ammount;

        [Tooltip("This will set the QReq to the Quality matching the Id.")]
        [InlineButton("SetQReqById", "Set Target Quality")]
        public int TargetId;

        /// <summary>
        /// Copies TargetId into QualityId only when the map contains that key; otherwise QualityId
        /// keeps its value and a message is logged.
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
        /// Adds each map entry with its value as the shown label and its key as the stored id.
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
