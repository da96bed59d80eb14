using System;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result.DifficultyMessages;

namespace Priderel.Core.Arbiters
{
	/// <summary>
	/// Judges challenges. The odds (the target number, in percent) of a challenge on a quality at a difficulty are
	/// 60% when the possessor's effective level equals the difficulty, in proportion to the level otherwise, within 0..100;
	/// a Luck challenge's difficulty is simply its chance of failing. A challenge is passed when a d100 rolls the target number or under.
	/// </summary>
	public class ChallengeArbiter
	{
		public const string LUCK_QUALITY_NAME = "Luck";
		public const int PERCENT_AT_EQUAL_LEVEL = 60;

		/// <summary>
		/// Worked numbers: effective level 3 at difficulty 5 gives floor(60*3/5) = 36. Level 10 at
		/// difficulty 5 gives 120, clamped to 100. A null difficulty always gives 100.
		/// </summary>
		public int GetTargetNumberForDifficultyAndQuality(Quality quality, IPossessesQualities ipq, int? difficultyLevel)
		{
			if (difficultyLevel == null)
			{
				return 100;
			}

			// Luck is matched by exact, case-sensitive name and is tested before the zero check.
			// Difficulty 30 gives 70, and -5 gives 105, clamped to 100.
			if (quality.Name == LUCK_QUALITY_NAME)
			{
				return Clamp(100 - difficultyLevel.Value);
			}

			// Keeps the division below from dividing by zero or by a negative difficulty.
			if (difficultyLevel.Value <= 0)
			{
				return 100;
			}

			var level = ipq.GetEffectiveQualityLevel(quality);
			// The double cast keeps the fraction until Floor. A negative level gives a negative
			// number, which Clamp turns into 0.
			return Clamp((int)Math.Floor(PERCENT_AT_EQUAL_LEVEL * (double)level / difficultyLevel.Value));
		}

		/// <summary>
		/// Rolls the challenge for the possessor.
		/// </summary>
		/// <returns>A DifficultyRollSuccessMessage or a DifficultyRollFailureMessage</returns>
		public DifficultyRollMessage JudgeChallenge(IQRequirementWithAdvancedDifficulty requirement, IPossessesQualities ipq, bool recentlyHadSecondChance)
		{
			var quality = requirement.AssociatedQuality;
			var difficulty = requirement.GetDifficultyLevelForQualityPossessor(ipq);
			var target = GetTargetNumberForDifficultyAndQuality(quality, ipq, difficulty);
			// The level is read only for the message. The target number already includes it.
			var level = ipq.GetEffectiveQualityLevel(quality);

			if (Dice.Instance.RollDice(100) <= target)
			{
				// A null difficulty is reported as 0 in both messages.
				return new DifficultyRollSuccessMessage(quality, level, difficulty ?? 0, recentlyHadSecondChance);
			}

			return new DifficultyRollFailureMessage(quality, level, difficulty ?? 0, recentlyHadSecondChance);
		}

		private static int Clamp(int percent)
		{
			return Math.Max(0, Math.Min(100, percent));
		}
	}
}
