/*
 * Builds the sentences shown for a met requirement on a quality counted as a quantity. The wording
 * depends on whether the requirement gives a minimum, a maximum or both. The "you needed" clause
 * is wrapped in [em] tags.
 */
using Priderel.Core;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class UnlockedThingQRequirementText
    {
        public static string DesribeMinAndMax(Quality quality, int min, int max, int currentLevel)
        {
            return "You unlocked this with " + quality.DescribeQuantity(currentLevel) + " " + "[em]" +
                   "(you needed " + QualityQuantityExtensions.DescribeRange(min, max) + ")" + "[/em]";
        }

        public static string DescribeMax(Quality quality, int max, int currentLevel)
        {
            // A maximum of 0 means the quality must be absent, so the text describes a quantity of
            // zero and has no "you needed" clause.
            if (max == 0)
            {
                return "You unlocked this by having " + quality.DescribeQuantity(max);
            }

            if (currentLevel == 0)
            {
                // Holding none under a positive maximum passes "no" to DescribeThingQuantity
                // instead of using the plain quantity wording.
                return "You unlocked this by having " + quality.DescribeThingQuantity(currentLevel, "no") + " " + "[em]" + "(you needed " + max + " at most)" + "[/em]";
            }

            return "You unlocked this with " + quality.DescribeQuantity(currentLevel) + " " + "[em]" + "(you needed " + max + " at most)" + "[/em]";
        }

        public static string DescribeMin(Quality quality, int min, int currentLevel, bool isCost)
        {
            // For a cost, min is the price to pay, so the unlock wording is replaced entirely.
            if (isCost)
            {
                return "This will cost " + quality.DescribeCostQuantity(min);
            }

            // With a minimum of 1, the text names a single unit and then gives the full amount
            // held. For example, min 1 and currentLevel 4 give "with 1 Name (you have 4 in all)".
            if (min == 1)
            {
                return "You unlocked this with " + min + " " + quality.Name + " " + "[em]" +
                       "(you have " + currentLevel + " in all)" + "[/em]";
            }

            return "You unlocked this with " + quality.DescribeQuantity(currentLevel) + " " + "[em]" +
                   "(you needed " + min + ")" + "[/em]";
        }
    }
}
