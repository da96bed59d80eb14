/*
 * Builds the message shown after a challenge is resolved. The luck quality gets a fixed luck
 * message. Any other quality gets a success or failure line naming it, with a flavour note about
 * how much was learnt, chosen from the gap between difficulty and quality level. It extends the
 * difficulty result message and is called through BaseStoryFormatter.DescribeDifficultyResult.
 */
namespace Priderel.Presentation.Formatters
{
    using Priderel.Core;
    using Priderel.Interfaces.Enums;
    using Priderel.Interfaces.ResultInterfaces;

    public static class DifficultyResultText
    {
        public const string LUCK_QUALITY_NAME = "Luck";

        public static string GetDifficultyResultText(this IDifficultyResultMessage changeMessage, Quality quality)
        {
            // The name check runs first, so a luck quality never receives the difficulty-based
            // flavour.
            if (quality.Name == LUCK_QUALITY_NAME)
            {
                return GetLuckMessage(changeMessage.Succeeded);
            }
            return changeMessage.Succeeded
                ? GetSuccessMessage(quality, changeMessage.QualityLevel, changeMessage.DifficultyLevel,
                    changeMessage.RecentlyHadSecondChance)
                : GetFailureMessage(quality, changeMessage.QualityLevel, changeMessage.DifficultyLevel,
                    changeMessage.RecentlyHadSecondChance);
        }

        private static string GetLuckMessage(bool succeeded)
        {
            return succeeded ? "You were fortunate!" : "You were unlucky. Better luck next time...";
        }

        private static string GetSuccessMessage(Quality q, int qualityLevel, int difficultyLevel, bool hadSecondChance)
        {
            var flavourMessage = string.Empty;
            // The gap is difficulty minus quality level. A gap of 0 or more gives the risky note,
            // -3 or less the simple note, and -1 or -2 no note; for example, difficulty 4 against
            // level 7 gives -3. Both notes also need the difficulty reward scheme, and '&'
            // evaluates both sides.
            if (!hadSecondChance)
            {
                if ((difficultyLevel - qualityLevel >= 0) & q.UsesDifficultyRewardScheme())
                {
                    flavourMessage = "(Risky challenges mean you learn more.)";
                }
                if ((difficultyLevel - qualityLevel <= -3) & q.UsesDifficultyRewardScheme())
                {
                    flavourMessage = "(Simple challenges mean you don't learn so much.)";
                }
            }
            else
            {
                flavourMessage = "(But this was a second chance, so you'd already learnt from it.)";
            }
            // With no flavour note, the text still ends in a space after the '!'.
            return string.Format("You succeeded in a {0} challenge! {1}", q.Name, flavourMessage);
        }
        private static  string GetFailureMessage(Quality q, int qualityLevel, int difficultyLevel, bool hadSecondChance)
        {
            // Only basic abilities get flavour notes; every other category gets a fixed retry
            // message that includes the level.
            if (q.Category != Category.BasicAbility)
                return q.Name + " " + qualityLevel + " failed in a challenge! Try again and you may have better luck...";
            var flavourMessage = string.Empty;
            if (!hadSecondChance)
            {
                // Same thresholds as the success message, with failure wording.
                if ((difficultyLevel - qualityLevel >= 0) & q.UsesDifficultyRewardScheme())
                {
                    flavourMessage = "(When you try a challenge that's difficult for you, you learn more even when you fail) ";
                }
                if ((difficultyLevel - qualityLevel <= -3) & q.UsesDifficultyRewardScheme())
                {
                    flavourMessage = "(This challenge was old territory for you - you won't learn so much.) ";
                }
            }
            else
            {
                flavourMessage = "(This was a second chance, so you'd already learnt from it.)";
            }
            return q.Name + " " + qualityLevel + " failed in a challenge! " + flavourMessage;
        }
    }
}
