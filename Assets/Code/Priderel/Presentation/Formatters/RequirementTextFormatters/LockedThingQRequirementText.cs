/*
 * Words unmet requirements on qualities of Nature Thing for RequirementTextFor.
 */
using Priderel.Core;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class LockedThingQRequirementText
    {
        public static string DesribeMinAndMax(Quality quality, int min, int max, int currentLevel)
        {
            return "You need " + quality.DescribeRange(min, max) + DescribeCurrentLevel(currentLevel);
        }

        public static string DescribeMax(Quality quality, int max, int currentLevel)
        {
            // A max of 0 passes 'any' to DescribeThingQuantity instead of stating a number.
            if (max == 0)
                return "You can't do this when you have " + quality.DescribeThingQuantity(max, "any");

            return "You can't do this when you have more than " + quality.DescribeQuantity(max);
        }

        public static string DescribeMin(Quality quality, int min, int currentLevel, bool isCost)
        {
            // Cost wording takes priority over every other case.
            if (isCost)
            {
                return "This will cost " + quality.DescribeCostQuantity(min);
            }

            // isCost is always false at this point, so this reads 'You need '. Unlike larger
            // minimums, it leaves out the current level.
            if (min == 1)
                return DescribeRequirementType(isCost) + quality.DescribeQuantity(min);
            return DescribeRequirementType(false) + quality.DescribeQuantity(min) + DescribeCurrentLevel(currentLevel);
        }

        public static string DescribeRequirementType(bool isCost)
        {
            return isCost ? "This will cost " : "You need ";
        }

        private static string DescribeCurrentLevel(int currentLevel)
        {
            // Unlike the numeric-stat version, the space comes before the em tag: 3 gives '
            // [em](you have 3)[/em]'.
            if (currentLevel <= 0)
                return string.Empty;

            return " " + "[em]" + "(you have " + currentLevel + ")" + "[/em]";
        }
    }
}
