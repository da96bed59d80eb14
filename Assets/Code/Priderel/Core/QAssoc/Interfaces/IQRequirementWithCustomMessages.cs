/*
 * Adds settable locked and unlocked message strings to a quality requirement.
 */
namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQRequirementWithCustomMessages : IQRequirement
    {
        string CustomLockedMessage { get; set; }
        string CustomUnlockedMessage { get; set; }
    }
}
