/*
 * Extension methods on Quality that turn XP into progress figures. The cost of a level step comes
 * from XPChangeStrategy, using the quality's PyramidNumberIncreaseLimit.
 */
using System;
using Priderel.Core;
using Priderel.Core.Strategies;

namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class DifficultyResultPercentages
    {
        public static double GetPercentageXP (this Quality associatedQuality, int levelBefore, int levelAfter,    double xpPoints)
        {
            var fromLevel = levelBefore;
            // When the level did not move, progress is measured against the next step. For
            // example, before 3 and after 3 give the step 3 to 4.
            var toLevel = levelAfter == levelBefore ? levelAfter + 1 : levelAfter;

            var xpChangeStrategy = new XPChangeStrategy();
            var cost = xpChangeStrategy.GetCostForIncreaseFromTo(fromLevel, toLevel, associatedQuality.PyramidNumberIncreaseLimit);

            // Gives the XP as a percentage of the step cost, rounded to a whole number.
            return Math.Round((xpPoints / cost) * 100);
        }

        public static string GetXPTooltip(this Quality associatedQuality, int levelBefore, int levelAfter, int initialXP, int xpIncrease)
        {
            var toLevel = levelAfter == levelBefore ? levelAfter + 1 : levelAfter;
            var fromLevel = toLevel - 1;
            var xpAfterChange = initialXP + xpIncrease;
                
            var xpChangeStrategy = new XPChangeStrategy();

            // After a level change, the cost is that of the step above the new level. Otherwise it
            // is after to after+1. For example, before 2 and after 3 cost the step 3 to 4.
            var cost = levelBefore != levelAfter
                ? xpChangeStrategy.GetCostForIncreaseFromTo(toLevel,    toLevel+1, associatedQuality.PyramidNumberIncreaseLimit)
                : xpChangeStrategy.GetCostForIncreaseFromTo(fromLevel, toLevel,    associatedQuality.PyramidNumberIncreaseLimit);
            
            // The amount still needed is the step cost's magnitude minus the XP held after this
            // change.
            int xpNeededToLevelUp = Math.Abs(cost) - xpAfterChange;
            return xpAfterChange + " change " + (xpAfterChange == 1 ? "point" : "points") + ", " + xpNeededToLevelUp + " more needed to reach level " + (levelAfter + 1);
        }
    }
}
