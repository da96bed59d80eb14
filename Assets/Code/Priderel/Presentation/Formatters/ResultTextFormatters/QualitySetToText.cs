/*
 * Builds the message for a quality set directly to a level. A description supplied by the quality
 * comes first. Otherwise a positive LevelAfter is worded by category in DescribeSetTo. Zero or a
 * negative level is worded as a removal in DescribeRemoval.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class QualitySetToText
    {
        public static string GetQualitySetToText(this IQualityChangeMessage changeMessage, Quality quality)
        {
            var descriptionFromQuality = quality.GetDescriptionForChange(changeMessage);

            if (!string.IsNullOrEmpty(descriptionFromQuality))
            {
                return "[em]" + descriptionFromQuality + "[/em]";
            }

            // Only strictly positive levels count as set; a negative LevelAfter is reported as a
            // removal.
            if (changeMessage.LevelAfter > 0)
            {
                return DescribeSetTo(quality, changeMessage.LevelAfter);
            }

            return DescribeRemoval(quality);
        }

        private static string DescribeSetTo(Quality quality, int setToLevel)
        {
            switch (quality.Category)
            {
                // Accomplishments and routes get fixed wording. Every other category reports the
                // level through QualityLevelDescription.
                case Category.Accomplishment:
                    return "You have a new Accomplishment..." + quality.Name + "!";
                case Category.Route:
                    return (setToLevel == 0 ? "You no longer have the route: <strong>" : "You've learnt a new route: <strong>") + quality.Name + "</strong>" ;
                default:
                    return "An occurrence! Your '" + quality.Name + "' Quality is now " + quality.QualityLevelDescription(setToLevel) + "!";
            }
        }

        private static string DescribeRemoval(Quality quality)
        {
            // Removal wording depends on category: Progress is reported as reset, Route as a lost
            // route, and anything else as gone.
            if (quality.Category == Category.Progress)
            {
                return "'" + quality.Name + "' has been reset: a conclusion, or a new beginning?";
            }

            if (quality.Category == Category.Route)
            {
                return "You no longer have the route: <strong>" + quality.Name + "</strong>";
            }

            return "Your '" + quality.Name + "' Quality has gone!";
        }
    }
}
