/*
 * Builds the result message for a change in a quality's level, given the change message and the
 * quality. A description supplied by the quality for this change takes precedence. Otherwise the
 * branch depends on whether the level fell to zero, rose from zero, or moved between nonzero
 * levels. Within that branch, the quality's Category picks the wording. Loss and acquisition fill
 * composite format strings with the name; other changes use [q-name] tags.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class PyramidQualityChangeText
    {
        public static string GetPyramidQualityChangeText(this IQualityChangeMessage changeMessage, Quality quality)
        {
            var descriptionFromQuality = quality.GetDescriptionForChange(changeMessage);

            // Text supplied by the quality replaces all generated wording and is wrapped in [em].
            if (!string.IsNullOrEmpty(descriptionFromQuality))
            {
                return "[em]" + descriptionFromQuality + "[/em]";
            }

            // LevelAfter is tested before LevelBefore, so a change from 0 to 0 is described as a
            // loss.
            if (changeMessage.LevelAfter == 0)
            {
                return DescribeLoss(changeMessage, quality);
            }

            if (changeMessage.LevelBefore == 0)
            {
                return DescribeAcquisition(changeMessage, quality);
            }

            return DescribeIncrement(changeMessage, quality);
        }

        private static string DescribeLoss(IQualityChangeMessage changeMessage, Quality quality)
        {
            var output = string.Empty;
            // Each template takes the quality name as {0} in the string.Format call at the end.
            switch (quality.Category)
            {
                case Category.Route:
                    output = "You no longer have the route: <strong>{0}</strong>.";
                    break;
                case Category.Story:
                    output = "A twist in your tale! You are no longer <strong>{0}</strong>.";
                    break;
                default:
                    // A nonzero EffectiveLevelModifier means equipment still grants a level. The
                    // loss text then adds that level through QualityChangeDescription,
                    // concatenated outside the format placeholder.
                    if (changeMessage.EffectiveLevelModifier == 0)
                    {
                        output = "You've lost a quality: <strong>{0}</strong>.";
                    }
                    else
                    {
                        output = "You've lost a quality: <strong>{0}</strong>. (but your equipped items still give you an effective level of " + quality.QualityChangeDescription(changeMessage) + ").";
                    }

                    break;
            }
            return string.Format(output, quality.Name);
        }

        private static string DescribeAcquisition(IQualityChangeMessage changeMessage, Quality quality)
        {
            var output = string.Empty;
            switch (quality.Category)
            {
                case Category.Story:
                    output = "A twist in your tale! You are now <strong>{0}</strong>.";
                    break;
                case Category.Acquaintance:
                    output = "You've made a friend, or at least a contact: <strong>{0}</strong>.";
                    break;
                case Category.Accomplishment:
                    output = "An Accomplishment! You are now <strong>{0}</strong>.";
                    break;
                case Category.Venture:
                    output = "Begun a new venture! <strong>{0}</strong>";
                    break;
                case Category.Progress:
                    output = "<strong>{0}</strong> shows your progress in the venture.";
                    break;
                case Category.Ambition:
                    output = "Boldly done! You have chosen an Ambition! <strong>{0}</strong>";
                    break;
                case Category.Route:
                    output = "You've learnt a new route: <strong>{0}</strong>";
                    break;
                default:
                    output = "You've gained a new quality: <strong>{0}</strong> at {1}";
                    break;
            }

            // Every template receives the change description as {1}, but only the default one uses
            // it. string.Format ignores unused arguments.
            return string.Format(output, quality.Name, quality.QualityChangeDescription(changeMessage));
        }

        private static string DescribeIncrement(IQualityChangeMessage changeMessage, Quality quality)
        {
            // Routes reuse the acquisition wording even when moving between nonzero levels.
            if (quality.Category == Category.Route)
            {
                return DescribeAcquisition(changeMessage, quality);
            }

            // Level moves report the new level through QualityLevelDescription.
            if (changeMessage.LevelAfter > changeMessage.LevelBefore)
            {
                return "[q-name]" + quality.Name + "[/q-name]" + " has increased to " +
                       quality.QualityLevelDescription(changeMessage.LevelAfter) + "!";
            }

            if (changeMessage.LevelAfter < changeMessage.LevelBefore)
            {
                return "[q-name]" + quality.Name + "[/q-name]" + " has dropped to " +
                       quality.QualityLevelDescription(changeMessage.LevelAfter) + "!";
            }

            // The level is unchanged here, so direction comes from the sign of XPChange. A zero
            // XPChange reports "dropping".
            if (changeMessage.XPChange > 0)
            {
                return "[q-name]" + quality.Name + "[/q-name]" + " is increasing...";
            }

            return "[q-name]" + quality.Name + "[/q-name]" + " is dropping...";
        }
    }
}
