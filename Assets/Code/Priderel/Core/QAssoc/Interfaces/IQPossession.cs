using Priderel.Core.Interfaces;

namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQPossession : IQAssocWithLevel
    {
        /// <summary>
        /// VERY IMPORTANT: only values without SUCC pre/suffixes
        /// i.e XP, NOT succXP. SUCC added by front end.
        /// </summary>
        int XP { get; set; }

        int EffectiveLevel { get; }

        /// <summary>
        /// EffectiveLevel is read-only while its modifier is settable. The effective value
        /// therefore changes through EffectiveLevelModifier.
        /// </summary>
        int EffectiveLevelModifier { get; set; }

        /// <summary>
        ///  VERY IMPORTANT: Quality-allowed-on MUST be checked before any quality possession check
        /// </summary>
        bool MatchesQualityWithExactlySameLevel(IPossessesQualities ihq);

        /// <summary>
        /// Very important: TargetQualityId must always point to a Quality with Alterable==true
        /// </summary>
        Quality TargetQuality { get; set; }
        int? TargetLevel { get; set; }

        /// <summary>
        /// If TargetQuality is set and CompletionMessage is not null, this will be added to Events' Tooltip values in triggered stories
        /// </summary>
        string CompletionMessage { get; set; }

        /// <summary>
        /// Clone is typed as IQPossession, so callers holding a derived type must cast the copy
        /// back.
        /// </summary>
        IQPossession Clone();
    }
}
