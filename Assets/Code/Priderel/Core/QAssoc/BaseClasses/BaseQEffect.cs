using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// A change to a quality: by Level (or the ChangeByAdvanced expression), or to SetToExactly (or SetToExactlyAdvanced),
	/// only while the possessor's level is within OnlyIfAtLeast..OnlyIfNoMoreThan. Enacted by the possessor
	/// (IPossessesQualities.EnactQEffect, QAssocPossessionExtensions.EnactQEffect), which keeps it within the quality's cap.
	/// </summary>
	public class BaseQEffect : Entity, IQEffect
	{
		public const int HEADLINE_PRIORITY = 1;
		public const int STANDARD_PRIORITY = 2;
		public const int HIDDEN_PRIORITY = 3;

		public virtual Quality AssociatedQuality { get; set; }

		public virtual int Level { get; set; }

		public virtual int? SetToExactly { get; set; }

		public virtual int? OnlyIfAtLeast { get; set; }

		public virtual int? OnlyIfNoMoreThan { get; set; }

		public virtual string SetToExactlyAdvanced { get; set; }

		public virtual string ChangeByAdvanced { get; set; }

		public virtual string OnlyIfAtLeastAdvanced { get; set; }

		public virtual string OnlyIfNoMoreThanAdvanced { get; set; }

		public virtual bool ForceEquip { get; set; }

		public virtual Quality TargetQuality { get; set; }

		public virtual int? TargetLevel { get; set; }

		public virtual string CompletionMessage { get; set; }

		/// <returns>The priority of the change message: hidden for hidden qualities, else standard</returns>
		public virtual int GetPriority(int qPosLevel)
		{
			// Hidden-category qualities get the hidden priority, everything else, a null quality
			// included, standard. HEADLINE_PRIORITY is never returned here.
			return AssociatedQuality != null && AssociatedQuality.Category == Category.Hidden ? HIDDEN_PRIORITY : STANDARD_PRIORITY;
		}

		/// <returns>True when the possessor's effective level lies within OnlyIfAtLeast and OnlyIfNoMoreThan (or their expressions)</returns>
		public virtual bool PossessorSatisfiesQualityRanges(IPossessesQualities ihq, ref CoreResultInfo coreResultInfo)
		{
			var level = ihq.GetEffectiveQualityLevel(AssociatedQuality);
			// An expression result, when the possessor yields one, overrides the fixed bound;
			// otherwise the fixed bound is used, and a null bound doesn't apply.
			var atLeast = ihq.TryGetExpressionResultForQualityPossessor(OnlyIfAtLeastAdvanced) ?? OnlyIfAtLeast;
			var noMoreThan = ihq.TryGetExpressionResultForQualityPossessor(OnlyIfNoMoreThanAdvanced) ?? OnlyIfNoMoreThan;

			// Bounds are inclusive: with atLeast 2 and noMoreThan 5, levels 2 through 5 pass and 6
			// fails.
			return (atLeast == null || level >= atLeast.Value) && (noMoreThan == null || level <= noMoreThan.Value);
		}

		public override string ToString()
		{
			var name = AssociatedQuality == null ? "?" : AssociatedQuality.Name;
			// Shows a set as "Name = 3" and a change with its sign, "Name +2" or "Name -1"; a zero
			// change reads "+0".
			return SetToExactly.HasValue ? name + " = " + SetToExactly.Value : name + " " + (Level >= 0 ? "+" : string.Empty) + Level;
		}
	}
}
