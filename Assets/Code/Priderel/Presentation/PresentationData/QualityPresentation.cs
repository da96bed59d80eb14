/*
 * Describes a quality for display, with or without a possession of it. Without a possession it
 * shows the quality's own name, base image and formatted description. With one, it uses the
 * possession's name and the image for its effective level. It then adds the level, progress
 * percent, level texts and expanded description from the formatter, plus the possession id.
 * EquipmentStatus and ItemUseStatus are not set here and keep their defaults until assigned later.
 */
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Core.QAssoc;
using Entity = Priderel.Core.Entity;

namespace Priderel.Presentation.PresentationData
{
    public class QualityPresentation : EntityPresentation
    {
        public QualityPresentation(Quality quality, IStoryFormatter formatter, BaseQPossession qPossession = null)
            : base(quality)
        {
            // A null possession is allowed and gives a bare quality view, in which Level,
            // NextLevelPercent and the level texts stay at 0 or null.
            bool hasPossession = qPossession != null;

            this.Name = hasPossession ? qPossession.GetPossessionName(true) : quality.Name;
            this.ImageName = hasPossession ? quality.GetImageForLevel(qPossession.EffectiveLevel) : quality.Image;
            this.Category = quality.Category;
            this.Nature = quality.Nature;
            this.Description = formatter.GetQualityDescription(quality);

            if (hasPossession)
            {
                this.Level = qPossession.EffectiveLevel;
                this.NextLevelPercent = formatter.GetQualityNextLevelPercent(qPossession);
                this.LevelAndModifier = formatter.GetQualityLevelAndModifier(qPossession);
                this.LevelDescription = formatter.GetQualityLevelDescription(qPossession);
                this.DescriptionExpanded = formatter.GetExpandedQualityDescription(qPossession);
                this.QualityPossessedId = qPossession.Id;
            }
        }

        public string Name { get; set; }
        public string ImageName { get; set; }
        public Category Category { get; set; }
        public Nature Nature { get; set; }
        public int Level { get; set; }
        public int NextLevelPercent { get; set; }
        public string LevelAndModifier { get; set; }
        public string LevelDescription { get; set; }

        public string Description { get; set; }
        public string DescriptionExpanded { get; set; }

        public EquipmentStatus EquipmentStatus { get; set; }


        public ItemUseStatus ItemUseStatus { get; set; }
        public int QualityPossessedId { get; set; }
    }
}
