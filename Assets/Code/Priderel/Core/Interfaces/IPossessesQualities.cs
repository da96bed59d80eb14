using System.Collections.Generic;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Interfaces
{
    /// <summary>
    /// Implemented by anything that can hold qualities. The level getters split into unmodified and
    /// effective variants.
    /// </summary>
    public interface IPossessesQualities
    {

        /// <summary>
        /// Names which QualityAllowedOn kind this possessor is, such as Character or Persona.
        /// </summary>
        QualityAllowedOn PossessorType { get; }

        IEnumerable<BaseQPossession> QualitiesPossessed { get; }

        string Name { get; set; }

        int OwnQualitiesCount { get; }

        /// <returns>True if this possessor is capable of possessing the named Quality</returns>
        bool IsQualityAllowedOnThis(Quality q);

        /// <returns>True if this possessor has that Quality at all</returns>
        bool HasQualityAtAll(Quality q);

        /// <returns>0 if this possessor doesn't have that Quality</returns>
        int GetUnmodifiedQualityLevel(Quality q);
        int GetUnmodifiedQualityLevel(int qualityId);

        /// <summary>
        /// Character Qualities can be limited by their persona etc, always use this for the effective quality level
        /// </summary>
        int GetEffectiveQualityLevel(Quality q);
        /// <summary>
        /// The name and id overloads return the effective level, not the unmodified one. Persona
        /// limits therefore apply here too.
        /// </summary>
        int GetEffectiveQualityLevel(string qualityName);
        int GetEffectiveQualityLevel(int qualityId);

        bool HasQualityAtLevelOrHigher(Quality q, int minLevel);

        bool HasQualityAtLevelOrLower(Quality quality, int maxLevel);

        bool HasQualityAtExactLevel(Quality q, int level);

        bool QualitiesIdenticalWith(IPossessesQualities ihq);

        int GetQualityXP(Quality q);

        IQualityChangeMessage EnactQEffect(IQEffect qEffect);
    }
}
