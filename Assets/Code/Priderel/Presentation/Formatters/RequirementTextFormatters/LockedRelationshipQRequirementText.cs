/*
 * Words unmet requirements on relationship-capable qualities, stating levels rather than
 * quantities.
 */
using Priderel.Core;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class LockedRelationshipQRequirementText
    {
        public static string DesribeMinAndMax(Quality quality, int min, int max, int currentLevel)
        {
            // Equal bounds read 'exactly level 4'; unequal ones read like 'level 2-5'.
            var toSay = (min == max) ? "exactly level " + min : "level " + min + "-" + max;
            return "You need to be " + quality.DescribeQuantity(0) + " at " + toSay + DescribeCurrentLevel(currentLevel);
        }

        public static string DescribeMax(Quality quality, int max, int currentLevel)
        {
            // Neither max branch appends the current level.
            if (max == 0)
                return "You can't do this when you're " + quality.DescribeQuantity(max);

            return "You can't do this when you you're " + quality.DescribeQuantity(0) + " at more than " + max;
        }

        public static string DescribeMin(Quality quality, int min, int currentLevel)
        {
            // A min of 1 gives the shorter sentence without the current level.
            if (min == 1)
                return "You need to be " + quality.DescribeQuantity(min);
            return "You need " + quality.DescribeQuantity(min) + DescribeCurrentLevel(currentLevel);
        }

        private static string DescribeCurrentLevel(int currentLevel)
        {
            // Empty at level 0 or below; otherwise, for example, '[em] (you're at level 3)[/em]'.
            if (currentLevel <= 0)
                return string.Empty;

            return "[em]" + " (you're at level " + currentLevel + ")" + "[/em]";
        }
    }
}
