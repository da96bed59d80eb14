/*
 * Converts one quality requirement into display data checked against a quality possessor. Whether
 * the possessor satisfies the requirement drives both IsLocked and Status. The formatter supplies
 * the icon and the tooltip, and quest tokens are then stripped from the tooltip. The class also
 * flags cost requirements and copies the quality's identity, availability text, nature, category
 * and minimum level.
 */
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;

using Priderel.Core.Interfaces;
using Enum = System.Enum;

namespace Priderel.Presentation.PresentationData
{
    public class QRequirementPresentation : EntityPresentation
    {
        public int RequirementLevel = 0;
        public int QualityId;

        public string QualityName;
        public string ImageName;
        public string Tooltip;
        public string AvailableAtMessage = string.Empty;
        public QRequirementPresentation(BaseQRequirement baseQRequirement, IPossessesQualities ipq, IStoryFormatter formatter)
            : base(baseQRequirement)
        {

            // Only requirements that implement the cost interface can be costs; for any other type
            // the cast gives null and IsCost is false.
            IQRequirementWithCost icost = baseQRequirement as IQRequirementWithCost;
            this.IsCost = icost != null && icost.IsCostRequirement;
            this.IsLocked = !baseQRequirement.SatifiesRequirements(ipq);
            this.QualityId = baseQRequirement.AssociatedQuality.Id;
            this.ImageName = formatter.GetRequirementIcon(baseQRequirement);
            this.QualityName = baseQRequirement.AssociatedQuality.Name;
            // IsCost has to be set first because it is passed to the formatter to shape this
            // tooltip.
            this.Tooltip = formatter.GetRequirementTooltip(baseQRequirement, ipq, this.IsCost);
            this.Tooltip = formatter.RemoveQuestTokens(this.Tooltip);
            this.AvailableAtMessage = baseQRequirement.AssociatedQuality.AvailableAt;
            this.Nature = baseQRequirement.AssociatedQuality.Nature;
            this.Category = baseQRequirement.AssociatedQuality.Category;
            this.Status = baseQRequirement.SatifiesRequirements(ipq)
                                           ? QRequirementStatus.Possessed 
                                           : QRequirementStatus.Missing;

            // Without a minimum, RequirementLevel keeps its default of 0, for example on a
            // requirement that has only a maximum.
            if (baseQRequirement.MinLevel != null)
            {
                this.RequirementLevel = baseQRequirement.MinLevel.Value;
            }   
        }

        public Category Category { get; set; }
        public Nature Nature { get; set; }

        public QRequirementStatus Status { get; set; }
        public bool IsCost { get; set; }
        public bool IsLocked { get; set; }
    }
}
