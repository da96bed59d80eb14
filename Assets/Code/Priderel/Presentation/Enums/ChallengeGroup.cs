/*
 * None is 0, so a default ChallengeGroup is None; the tiers follow as 1 to 3.
 */
namespace Priderel.Presentation.Enums
{
    public enum ChallengeGroup
    {
        None,
        easy,
        medium,
        hard
    };
}
