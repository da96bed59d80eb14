namespace Priderel.Presentation.Enums
{
    /// <summary>
    /// Whether a branch is one of the player's plans (null on a branch that isn't planned)
    /// </summary>
    public enum PlanState
    {
        /// <summary>
        /// Active is 0, so an unset PlanState field reads as Active.
        /// </summary>
        Active,
        Complete
    }
}
