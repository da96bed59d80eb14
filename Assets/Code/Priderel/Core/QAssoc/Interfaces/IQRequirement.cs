using Priderel.Core.Interfaces;

namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQRequirement : IQAssoc
    {
        /// <summary>
        /// The int bounds are nullable. The Advanced strings are separate and, per the note below,
        /// ignored by SatifiesRequirements.
        /// </summary>
        int? MinLevel { get; set; }
        int? MaxLevel { get; set; }
        string MinAdvanced { get; set; }
        string MaxAdvanced { get; set; }
        bool SatisfiesMinLevelRequirement(IPossessesQualities ihq);
        bool SatisfiesMaxLevelRequirement(IPossessesQualities ihq);

        /// <summary>
        /// This method doesn't take advanced difficulty into account.
        /// In addition, note that each class derived from BaseQRequirement implements this method differently.
        /// </summary>
        bool SatifiesRequirements(IPossessesQualities ihq);
        /// <summary>
        /// Both return int?, so a possessor-specific bound may be absent and callers must handle
        /// null.
        /// </summary>
        int? GetMaxLevelForQualityPossessor(IPossessesQualities ihq);
        int? GetMinLevelForQualityPossessor(IPossessesQualities ihq);
    }
}
