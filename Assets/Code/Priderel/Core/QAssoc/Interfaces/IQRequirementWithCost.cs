namespace Priderel.Core.QAssoc.Interfaces
{
    /// <summary>
    /// A standalone interface, not derived from IQRequirement; it is combined with a requirement
    /// type.
    /// </summary>
    public interface IQRequirementWithCost
    {
        /// <summary>
        /// If not true, then TargetLevel and DifficultyLevel are used as the "cost".  Otherwise, the current level is used as the one being spent.
        /// </summary>
        bool IsCostRequirement { get; set; }
    }
}
