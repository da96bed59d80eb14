/*
 * Reports the use of a second-chance quality after a challenge. Success says the cost was spent
 * anyway. Failure names the challenged quality and says the spend offers a new outcome. Both
 * describe secondChanceCost via DescribeQuantity.
 */
using Priderel.Core;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class SecondChanceResultText
    {
        public static string GetSecondChanceResultText(this Quality secondChancequality, Quality challengedQuality, bool succeeded, int secondChanceCost)
        {
            if (succeeded)
            {
                return "You succeeded! ...but used up " + secondChancequality.DescribeQuantity(secondChanceCost) + " anyway.";
            }

            return "You failed a " + challengedQuality.Name + " challenge...but using " + secondChancequality.DescribeQuantity(secondChanceCost) + " has given you a chance to change the outcome!";
        }
    }
}
