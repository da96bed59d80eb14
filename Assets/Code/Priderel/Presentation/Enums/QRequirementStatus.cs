/*
 * Possessed is an alias of Unlocked (0) and Missing an alias of Locked (1); NeedsAspect is 2.
 */
namespace Priderel.Presentation.Enums
{
    public enum QRequirementStatus
    {
        Unlocked,
        Locked,
        NeedsAspect,
        Possessed = Unlocked,
        Missing = Locked
    }
}
