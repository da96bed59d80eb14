/*
 * Extends a difficulty requirement with a string advanced difficulty and a difficulty level worked
 * out for a given possessor, which may be null.
 */
using Priderel.Core.Interfaces;

namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQRequirementWithAdvancedDifficulty: IQRequirementWithDifficulty
    {
        string DifficultyAdvanced { get; set; }
        int? GetDifficultyLevelForQualityPossessor(IPossessesQualities ihq);
    }
}
