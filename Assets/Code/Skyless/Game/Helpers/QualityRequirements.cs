/*
 * Checks a serialized quality requirement against a character's quality levels and, optionally,
 * against whether the quality is equipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    [Serializable]
    public class QualityRequirement
    {
        public int Id;
        /// <summary>
        /// A value of -1 means no bound, and it becomes a null level in the base requirement.
        /// </summary>
        public int Min = -1;
        public int Max = -1;
        public bool MustBeEquipped;
        public bool MustBeUnequipped;

        /// <summary>
        /// The equip checks run first, and each can fail on its own. If they pass, the result is
        /// the base level check alone. With an empty equipped list, MustBeEquipped always fails and
        /// MustBeUnequipped always passes.
        /// </summary>
        public bool Test(IQualityRepository qualityRepository,
            IPossessesQualities possessesQualities,
            IEnumerable<Quality> currentCharacterEquippedThings)
        {
            var requirement = new BaseQRequirement
            {
                MaxLevel = Max == -1 ? null : (int?) Max,
                MinLevel = Min == -1 ? null : (int?) Min,
                AssociatedQuality = qualityRepository.Get(Id)
            };
            
            // This result is used only in the log messages below. The return value comes from the
            // final call.
            var meetsBaseRequirements = requirement.SatifiesRequirements(possessesQualities);

            if (MustBeEquipped)
            {
                // Fails unless some equipped quality has this Id.
                if (currentCharacterEquippedThings.All(x => x.Id != Id))
                {
                    UnityEngine.Debug.Log("Should be equipped, but isn't! Meets Req: " + meetsBaseRequirements);
                    return false;
                }
                UnityEngine.Debug.Log("Should be equipped and IS. Meets Req: " + meetsBaseRequirements);
            }

            if (MustBeUnequipped)
            {
                // Fails if any equipped quality has this Id.
                if (currentCharacterEquippedThings.Any(x => x.Id == Id))
                {
                    UnityEngine.Debug.Log("Should be unequipped, but isn't! Meets Req: " + meetsBaseRequirements);
                    return false;
                }
                UnityEngine.Debug.Log("Should be unequipped and IS. Meets Req: " + meetsBaseRequirements);
            }
            
            return requirement.SatifiesRequirements(possessesQualities);
        }
    }
}
