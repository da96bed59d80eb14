/*
 * Extension methods that assemble challenge and second-chance wording from fixed prefixes and
 * suffixes. BaseStoryFormatter uses them for challenge descriptions and second-chance offers.
 */
namespace Priderel.Presentation.Formatters
{
    using System.Text;
    using Priderel.Core;
    using Priderel.Presentation.Enums;

    public static class DifficultyTextFormatter
    {
        public const string LUCK_QUALITY_NAME = "Luck";
        private const string _luckPrefix = "A matter of luck: ";
        private const string _challengeSuffix = " challenge";
        private const string _secondChancePrefix = "Spend ";
        private const string _secondChancePrefixCannotAfford = "You need ";
        private const string _secondChanceSuffix = " to ensure a second chance...";

        /// <summary>
        /// Luck challenges read as the luck prefix followed by LuckDescription; all others read as
        /// DifficultyDescription followed by " challenge".
        /// </summary>
        public static string GetDescription(this ChallengeLevelDescription challengeLevelDescription,
           ChallengeType challengeType)
        {
            var challengeDescription = new StringBuilder();
            if (challengeType == ChallengeType.Luck)
            {
                challengeDescription.Append(_luckPrefix);
                challengeDescription.Append(challengeLevelDescription.LuckDescription);
            }
            else
            {
                challengeDescription.Append(challengeLevelDescription.DifficultyDescription);
                challengeDescription.Append(_challengeSuffix);
            }
            return challengeDescription.ToString();
        }

        /// <summary>
        /// When affordable, the text is "Spend ", then the quality's own description of the
        /// quantity, a space and the suffix. When unaffordable, "You need " replaces the first
        /// word.
        /// </summary>
        public static string GetSecondChanceDescription(this Quality secondChanceQuality, int quantity, bool canAfford)
        {
            var description = new StringBuilder();
            description.Append(canAfford ? _secondChancePrefix : _secondChancePrefixCannotAfford);
            description.Append(secondChanceQuality.DescribeQuantity(quantity) + " ");
            description.Append(_secondChanceSuffix);
            return description.ToString();
        }

    }
}
