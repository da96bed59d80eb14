/*
 * Describes a quality effect with a level and priority: bounds on when it applies, a
 * set-to-exactly value, a target quality and level, and a completion message. Each of the three
 * plain limits has a string Advanced counterpart, and ChangeByAdvanced stands alone.
 * PossessorSatisfiesQualityRanges checks a possessor and can replace the caller's result info
 * through ref.
 */
using Priderel.Core.Interfaces;
using Priderel.Core.Result;

namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQEffect : IQAssocWithLevel, IQAssocWithPriority
    {
        int Id { get; }
        bool ForceEquip { get; set; }
        string SetToExactlyAdvanced { get; set; }
        string ChangeByAdvanced { get; set; }
        string OnlyIfAtLeastAdvanced { get; set; }
        string OnlyIfNoMoreThanAdvanced { get; set; }
        int? OnlyIfAtLeast { get; set; }
        int? OnlyIfNoMoreThan { get; set; }
        int? SetToExactly { get; set; }
        Quality TargetQuality { get; set; }
        int? TargetLevel { get; set; }
        string CompletionMessage { get; set; }

        bool PossessorSatisfiesQualityRanges(IPossessesQualities ihq, ref CoreResultInfo coreResultInfo);
    }
}
