using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// A possessor's hold on a quality: its level, its pyramid XP towards the next level, and the
	/// modifier that equipped things add on top of the level.
	/// </summary>
	public class BaseQPossession : Entity, IQPossession
	{
		public virtual Quality AssociatedQuality { get; set; }

		public virtual int Level { get; set; }

		public virtual int XP { get; set; }

		public virtual int EffectiveLevelModifier { get; set; }

		public virtual int EffectiveLevel
		{
			// Level 3 with modifier 2 reads as 5; a negative modifier lowers it.
			get { return Level + EffectiveLevelModifier; }
		}

		/// <summary>The possessor's own name for this possession (a named ship, say); empty when it has none</summary>
		public virtual string Name { get; set; }

		public virtual Quality TargetQuality { get; set; }

		public virtual int? TargetLevel { get; set; }

		public virtual string CompletionMessage { get; set; }

		public virtual bool MatchesQualityWithExactlySameLevel(IPossessesQualities ihq)
		{
			// Compares the unmodified level and the XP, so equipment modifiers don't affect the
			// match.
			return ihq.GetUnmodifiedQualityLevel(AssociatedQuality) == Level && ihq.GetQualityXP(AssociatedQuality) == XP;
		}

		/// <returns>The possession's own name, else the quality's; with the suffix, an own name is followed by the quality's name</returns>
		public virtual string GetPossessionName(bool withSuffix)
		{
			if (string.IsNullOrEmpty(Name))
			{
				// With no own name this dereferences AssociatedQuality, so it must be set.
				return AssociatedQuality.Name;
			}

			return withSuffix ? Name + " (" + AssociatedQuality.Name + ")" : Name;
		}

		public virtual IQPossession Clone()
		{
			// Shallow copy: the clone shares AssociatedQuality and TargetQuality with the
			// original.
			return (IQPossession)MemberwiseClone();
		}

		public override string ToString()
		{
			return (AssociatedQuality == null ? "?" : AssociatedQuality.Name) + " " + Level;
		}
	}
}
