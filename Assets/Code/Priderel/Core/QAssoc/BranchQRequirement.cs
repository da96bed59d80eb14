using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// A branch's requirement: a lock (MinLevel/MaxLevel), a cost, or a challenge against DifficultyLevel
	/// (or the DifficultyAdvanced expression), judged by the ChallengeArbiter.
	/// </summary>
	public class BranchQRequirement : BaseQRequirement, IQRequirementWithAdvancedDifficulty, IQRequirementWithCost,
		IQRequirementWithVisibleWhenFailed, IQRequirementWithCustomMessages
	{
		public virtual int? DifficultyLevel { get; set; }

		public virtual string DifficultyAdvanced { get; set; }

		/// <summary>
		/// Marks this requirement as a cost rather than a lock or a challenge.
		/// </summary>
		public virtual bool IsCostRequirement { get; set; }

		/// <summary>
		/// When true, the branch stays shown even though this requirement fails.
		/// </summary>
		public virtual bool VisibleWhenRequirementFailed { get; set; }

		public virtual string CustomLockedMessage { get; set; }

		public virtual string CustomUnlockedMessage { get; set; }

		public virtual int? GetDifficultyLevelForQualityPossessor(IPossessesQualities ihq)
		{
			// The expression result wins over DifficultyLevel; a null from both means no
			// difficulty is set.
			return ihq.TryGetExpressionResultForQualityPossessor(DifficultyAdvanced) ?? DifficultyLevel;
		}
	}
}
