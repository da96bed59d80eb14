using System;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.Strategies
{
	/// <summary>
	/// Pyramid numbers: reaching level n from n-1 takes n change points (XP), or the quality's
	/// PyramidNumberIncreaseLimit when that is set and lower. Lost points take levels away in the same measure.
	/// </summary>
	public class XPChangeStrategy
	{
		/// <returns>The change points from one level to another; negative when going down</returns>
		public int GetCostForIncreaseFromTo(int fromLevel, int toLevel, int? increaseLimit)
		{
			if (toLevel < fromLevel)
			{
				return -GetCostForIncreaseFromTo(toLevel, fromLevel, increaseLimit);
			}

			var cost = 0;
			for (var level = fromLevel + 1; level <= toLevel; level++)
			{
				cost += CostOfLevel(level, increaseLimit);
			}

			return cost;
		}

		/// <summary>
		/// Adds the change points to the possession and moves its level up or down as they fill or empty; never below 0 nor past the quality's cap.
		/// </summary>
		public void SetNewLevelForXPChange(IQPossession qPossession, int xpChange)
		{
			var quality = qPossession.AssociatedQuality;
			var limit = quality.PyramidNumberIncreaseLimit;
			var cap = quality.Cap;
			var level = qPossession.Level;
			var xp = qPossession.XP + xpChange;

			// Example, no limit: level 2, XP 1, change +5 gives XP 6; level 3 costs 3, leaving XP
			// 3 at level 3, which is below the 4 that level 4 needs.
			while (xp > 0 && xp >= CostOfLevel(level + 1, limit) && (cap == null || level < cap.Value))
			{
				xp -= CostOfLevel(level + 1, limit);
				level++;
			}

			// Going down refunds the cost of the level being lost. For example, level 3, XP 0,
			// change -2 gives -2+3 = 1 at level 2.
			while (xp < 0 && level > 0)
			{
				xp += CostOfLevel(level, limit);
				level--;
			}

			// Points still negative at level 0 are dropped rather than carried.
			if (xp < 0)
			{
				xp = 0;
			}

			// This also pulls a level already above the cap down to it; a capped possession keeps
			// no spare XP.
			if (cap != null && level >= cap.Value)
			{
				level = cap.Value;
				xp = 0;
			}

			qPossession.Level = level;
			qPossession.XP = xp;
		}

		private static int CostOfLevel(int level, int? increaseLimit)
		{
			// A limit of 0 or less counts as no limit. With limit 3, levels 1 to 5 cost 1, 2, 3,
			// 3, 3.
			return increaseLimit.HasValue && increaseLimit.Value > 0 ? Math.Min(level, increaseLimit.Value) : level;
		}
	}
}
