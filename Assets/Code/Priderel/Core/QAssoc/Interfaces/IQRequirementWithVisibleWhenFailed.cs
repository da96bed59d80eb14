/*
 * Adds a flag for whether a requirement stays visible after it fails.
 */
namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQRequirementWithVisibleWhenFailed: IQRequirement
    {
        bool VisibleWhenRequirementFailed { get; set; }


    }
}
