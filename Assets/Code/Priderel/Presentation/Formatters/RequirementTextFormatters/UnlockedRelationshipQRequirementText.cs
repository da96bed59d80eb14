/*
 * Words met requirements on relationship-capable qualities as sentences beginning 'You unlocked
 * this because you're'.
 */
using Priderel.Core;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class UnlockedRelationshipQRequirementText
    {
        public static string DesribeMinAndMax(Quality quality, int min, int max, int currentLevel)
        {
            return "You unlocked this because you're " + quality.DescribeQuantity(currentLevel) + " " + "[em]" +
                   "(you needed " + min.DescribeRange(max) + ")" + "[/em]";
        }

        public static string DescribeMax(Quality quality, int max, int currentLevel)
        {
            // A max of 0 describes the quality at 0. A higher max describes it at 0 and states the
            // limit as a plain number, without the current level.
            if (max == 0)
                return "You unlocked this because you're not " + quality.DescribeQuantity(max);

            return "You unlocked this because you're not " + quality.DescribeQuantity(0) + " at more than " + max;
        }

        public static string DescribeMin(Quality quality, int min, int currentLevel)
        {
            if (min == 1)
                return "You unlocked this because you're " + quality.DescribeQuantity(min);
            // Above 1, the quality is described at level 1 and the minimum follows in em tags, for
            // example '(at a level of at least 3)'.
            return "You unlocked this because you're " + quality.DescribeQuantity(1) + " " + "[em]" +
                   "(at a level of at least " + min + ")" + "[/em]";
        }
    }
}
