/*
 * Standard is an alias of Challenge, so both are 0 and compare equal; Luck is 1.
 */
namespace Priderel.Presentation.Enums
{
    public enum ChallengeType
            {
                Challenge,
                Luck,
                Standard = Challenge

            };
}
