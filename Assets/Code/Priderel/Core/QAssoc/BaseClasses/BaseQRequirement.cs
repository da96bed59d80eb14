using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// A lock on a quality: the possessor's effective level must be at least MinLevel and at most MaxLevel
	/// (or the values of the MinAdvanced / MaxAdvanced expressions for that possessor); an unset bound doesn't apply.
	/// </summary>
	public class BaseQRequirement : Entity, IQRequirement
	{
		public virtual Quality AssociatedQuality { get; set; }

		public virtual int? MinLevel { get; set; }

		public virtual int? MaxLevel { get; set; }

		public virtual string MinAdvanced { get; set; }

		public virtual string MaxAdvanced { get; set; }

		public virtual int? GetMinLevelForQualityPossessor(IPossessesQualities ihq)
		{
			// An expression result takes precedence over MinLevel; a null from both means no lower
			// bound.
			return ihq.TryGetExpressionResultForQualityPossessor(MinAdvanced) ?? MinLevel;
		}

		public virtual int? GetMaxLevelForQualityPossessor(IPossessesQualities ihq)
		{
			return ihq.TryGetExpressionResultForQualityPossessor(MaxAdvanced) ?? MaxLevel;
		}

		public virtual bool SatisfiesMinLevelRequirement(IPossessesQualities ihq)
		{
			var min = GetMinLevelForQualityPossessor(ihq);
			return min == null || ihq.HasQualityAtLevelOrHigher(AssociatedQuality, min.Value);
		}

		public virtual bool SatisfiesMaxLevelRequirement(IPossessesQualities ihq)
		{
			var max = GetMaxLevelForQualityPossessor(ihq);
			return max == null || ihq.HasQualityAtLevelOrLower(AssociatedQuality, max.Value);
		}

		public virtual bool SatifiesRequirements(IPossessesQualities ihq)
		{
			// Both bounds must hold; when neither bound nor expression yields a value, the
			// requirement is always met.
			return SatisfiesMinLevelRequirement(ihq) && SatisfiesMaxLevelRequirement(ihq);
		}

		public override string ToString()
		{
			// Prints only the fixed bounds, "-" for unset, as "Name 2..-"; the advanced
			// expressions aren't shown.
			return (AssociatedQuality == null ? "?" : AssociatedQuality.Name) + " " + (MinLevel.HasValue ? MinLevel.ToString() : "-") + ".." +
			       (MaxLevel.HasValue ? MaxLevel.ToString() : "-");
		}
	}
}
