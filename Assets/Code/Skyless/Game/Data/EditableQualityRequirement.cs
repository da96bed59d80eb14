/*
 * Two editor-side forms of a quality requirement, each converting to a BaseQRequirement whose
 * AssociatedQuality carries only the id. The plain form stores integer bounds, with -1 meaning no
 * bound, and maps between that and nullable bounds through Denormalise and Normalise. The rich
 * form stores its bounds as expression strings and evaluates them against a given quality
 * possessor on each conversion.
 */
using System;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [Serializable]
    public class RichEditableQualityRequirement
    {
        public RichEditableQualityRequirement()
        {

        }


        [ValueDropdown("ValuesFunction")]
        public int QualityId;

        public string MinLevel;
        public string MaxLevel;

        /// <summary>
        /// Bounds are computed at conversion time, so one requirement can yield different limits
        /// for different possessors; the possessor has to be passed on every call.
        /// </summary>
        public BaseQRequirement AsQRequirement(IPossessesQualities ihq)
        {

            return new BaseQRequirement()
            {
                AssociatedQuality = new Quality { Id = QualityId },
                MinLevel = QAssocExpressionParser.TryGetExpressionResultForQualityPossessor(ihq, MinLevel),
                MaxLevel = QAssocExpressionParser.TryGetExpressionResultForQualityPossessor(ihq, MaxLevel),
            };
        }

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

    [Serializable]
    public class EditableQualityRequirement
    {
        /// <summary>
        /// Nullable bounds are stored through Denormalise: null becomes -1, and a negative value
        /// becomes its absolute value.
        /// </summary>
        public EditableQualityRequirement(int qualityId, int? minLevel, int? maxLevel)
        {
            QualityId = qualityId;
            MinLevel = Denormalise(minLevel);
            MaxLevel = Denormalise(maxLevel);
        }

        [ValueDropdown("ValuesFunction")]
        public int QualityId;

        /// <summary>
        /// A stored -1 means no bound; any other value is a limit.
        /// </summary>
        public int MinLevel;
        public int MaxLevel;

        [Tooltip("This will set the QReq to the Quality matching the Id.")]
        [InlineButton("SetQReqById", "Set Target Quality")]
        public int TargetId;
        /// <summary>
        /// Copies TargetId into QualityId only when the map holds that key; otherwise it only logs.
        /// </summary>
        private void SetQReqById()
        {
            var qualities = EditorController.GetQualities();
            if(qualities.Keys.Contains(TargetId))
            {
                QualityId = TargetId;
            }
            else
            {
                Debug.Log("No Quality matching that Id was found!");
            }
        }

        /// <summary>
        /// AssociatedQuality carries only the id, so a caller that needs the full quality must look
        /// it up separately.
        /// </summary>
        public BaseQRequirement AsQRequirement()
        {
            return new BaseQRequirement()
            {
                AssociatedQuality = new Quality { Id = QualityId },
                MinLevel = Normalise(MinLevel),
                MaxLevel = Normalise(MaxLevel),

            };
        }

        /// <summary>
        /// Maps a nullable bound to the stored int: null gives -1, -3 gives 3, and 4 gives 4. This
        /// path never stores a negative number other than -1.
        /// </summary>
        public static int Denormalise(int? theInt)
        {
            return theInt == null ? -1 : Math.Abs(theInt.Value);
        }

        /// <summary>
        /// Reverses Denormalise for stored values: -1 gives null, 5 gives 5, and another negative
        /// such as -2 gives 2. Denormalise followed by Normalise returns null for null and the
        /// absolute value for anything else.
        /// </summary>
        public static int? Normalise(int theInt)
        {
            return theInt == -1 ? null : (int?)Math.Abs(theInt);
        }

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
