/*
 * Declares the same MaxAdvanced and MinAdvanced strings as IQRequirement, without inheriting from
 * it.
 */
namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQRequirementWithAdvancedRangeLimits
    {
        string MaxAdvanced { get; set; }
        string MinAdvanced { get; set; }
    }
}
