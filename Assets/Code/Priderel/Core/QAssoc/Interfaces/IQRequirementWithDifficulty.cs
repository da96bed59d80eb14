/*
 * Adds an optional integer difficulty level to a quality requirement.
 */
namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQRequirementWithDifficulty : IQRequirement
    {
        int? DifficultyLevel { get; set; }
    }
}
