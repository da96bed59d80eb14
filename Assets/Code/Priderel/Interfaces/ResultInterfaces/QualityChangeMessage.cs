/*
 * Records what one effect did to one quality possession: its level, XP, effective modifier and
 * cap. The constructor fills every value from the before and after possessions and from the
 * effect's quality, counting a missing possession as level 0 and XP 0. Subclasses only add
 * relationship details or override IsSetToExactly. GetPresentation hands the message to the
 * formatter's quality-result method.
 */
using Priderel.Core;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Result;
using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Interfaces.ResultInterfaces
{
	/// <summary>
	/// What an effect did to a possession: its level and XP before and after. The kinds of change
	/// (standard, pyramid, capped, explicitly set, relationship) are the subclasses in Priderel.Core.Result.QualityChangeMessages.
	/// </summary>
	public class QualityChangeMessage : CoreMessage, IQualityChangeMessage
	{
		public QualityChangeMessage(IQPossession before, IQPossession after, IQEffect qEffect)
		{
			var quality = qEffect.AssociatedQuality;
			QualityId = quality.Id;
			RelevantQualityId = quality.Id;
			Image = quality.Image;
			// A quality without a cap is recorded as 0.
			Cap = quality.Cap ?? 0;
			LevelBefore = before == null ? 0 : before.Level;
			XPBefore = before == null ? 0 : before.XP;
			LevelAfter = after == null ? 0 : after.Level;
			// The XP difference, with a null possession counting as 0 XP. For example, XP 5 before
			// and 2 after gives −3.
			XPChange = (after == null ? 0 : after.XP) - XPBefore;
			EffectiveLevelModifier = after == null ? 0 : after.EffectiveLevelModifier;
			// Negative when the level fell, or when the level is unchanged and either XP fell or
			// the effect's own Level is below zero. For example, level 3 to 3 with XP 5 to 2
			// counts as negative.
			IsNegative = LevelChange < 0 || (LevelChange == 0 && (XPChange < 0 || qEffect.Level < 0));
			// The priority comes from the effect, given the level reached after the change.
			Priority = qEffect.GetPriority(LevelAfter);
			ForceCapped = ForceCapped.False;
		}

		public int LevelBefore { get; protected set; }

		public int LevelAfter { get; protected set; }

		public int LevelChange
		{
			// Computed on each read from the stored levels. For example, 2 before and 5 after
			// gives 3.
			get { return LevelAfter - LevelBefore; }
		}

		public int QualityId { get; protected set; }

		public int XPBefore { get; protected set; }

		public int XPChange { get; protected set; }

		public int EffectiveLevelModifier { get; set; }

		public int Priority { get; protected set; }

		public ForceCapped ForceCapped { get; protected set; }

		public int Cap { get; protected set; }

		public bool IsNegative { get; protected set; }

		public virtual bool IsSetToExactly
		{
			get { return false; }
		}

		public string ObjectName { get; protected set; }

		public int RelationshipLevel { get; protected set; }

		public bool ForRelationship { get; protected set; }

		public override IResultPresentation GetPresentation(IResultFormatter formatter)
		{
			return formatter.GetQualityResult(this);
		}
	}
}
