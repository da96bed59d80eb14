/*
 * Builds the message for an ordinary quality change. A description supplied by the quality comes
 * first. Then no level change is reported as unchanged, a change from a positive level as a gain
 * or loss, and anything else as a new quality. Inside each case, Circumstance and MinorLateral
 * categories and the Thing nature get their own wording. Thing names are pluralised unless the
 * relevant count is exactly 1.
 */
using System;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class StandardQualityChangeText
    {
        public static string GetStandardQualityChangeText(this IQualityChangeMessage changeMessage, Quality quality)
        {
            var descriptionFromQuality = quality.GetDescriptionForChange(changeMessage);

            if (!string.IsNullOrEmpty(descriptionFromQuality))
            {
                return "[em]" + descriptionFromQuality + "[/em]";
            }

            // Tested first, so changes that only move XP land here.
            if (changeMessage.LevelChange == 0)
            {
                return DescribeUnchanged(changeMessage, quality);
            }

            // Gains and losses from a positive level both take this path. For example, 3 to 0
            // reads "lost 3", while 0 to 3 is a new quality.
            if (changeMessage.LevelBefore > 0)
            {
                return DescribeIncrement(changeMessage, quality);
            }

            return DescribeNewQuality(changeMessage, quality);
        }

        private static string DescribeUnchanged(IQualityChangeMessage changeMessage, Quality quality)
        {
            if (quality.Nature == Nature.Thing)
            {
                // The singular name is used only when the held level is exactly 1.
                return (changeMessage.LevelBefore == 1 ? quality.Name : quality.Pluralize()) + " remains unchanged, at " + changeMessage.LevelBefore; 
            }

            return quality.Name + " remains unchanged, at " + changeMessage.LevelBefore;
        }

        private static string DescribeIncrement(IQualityChangeMessage changeMessage, Quality quality)
        {
            if (quality.Category == Category.Circumstance || quality.Category == Category.MinorLateral)
            {
                // Gained or lost comes from the sign of LevelChange, and the count is its
                // magnitude. For example, a change of -2 to level 5 reads "You've lost 2 Name. You
                // now have 5" plus the suffix.
                return "You've " + (changeMessage.LevelChange > 0 ? "gained" : "lost") + " " +
                       Math.Abs(changeMessage.LevelChange) + " " + quality.Name + ". You now have " + Math.Abs(changeMessage.LevelAfter)
                       + quality.CircumstanceOrMinorLateralQualityLevelDescription(changeMessage.LevelAfter) + ".";
            }

            if (quality.Nature == Nature.Thing)
            {
                return "You've " + (changeMessage.LevelChange > 0 ? "gained" : "lost") + " " +
                       Math.Abs(changeMessage.LevelChange) + " x " + (Math.Abs(changeMessage.LevelChange) == 1 ? quality.Name : quality.Pluralize()) + 
                    " (new total " + quality.QualityLevelDescription(changeMessage.LevelAfter) + ").";
            }
            return "You've " + (changeMessage.LevelChange > 0 ? "gained" : "lost") + " " +
                   Math.Abs(changeMessage.LevelChange) + " x " + quality.Name + " (new total " + quality.QualityLevelDescription(changeMessage.LevelAfter) + ").";
        }

        private static string DescribeNewQuality(IQualityChangeMessage changeMessage, Quality quality)
        {
            if (quality.Category == Category.Circumstance || quality.Category == Category.MinorLateral)
            {
                // Unlike the Thing branch, the raw LevelAfter is printed here, followed by the
                // category-specific suffix.
                return "You now have " + changeMessage.LevelAfter +" " + quality.Name +
                       quality.CircumstanceOrMinorLateralQualityLevelDescription(changeMessage.LevelAfter) + ".";
            }

            if (quality.Nature == Nature.Thing)
            {
                return "You now have " + quality.QualityLevelDescription(changeMessage.LevelAfter) +  " x "
                       + (Math.Abs(changeMessage.LevelAfter) == 1 ? quality.Name : quality.Pluralize());
            }

            return "You now have " + quality.QualityLevelDescription(changeMessage.LevelAfter) + " x " + quality.Name;
        }
    }
}
