/*
 * Builds display data for a quality a character possesses. The possession's effective level drives
 * the name, image, level and level text, and the formatter supplies descriptions, next-level
 * percentage and appearance. It also records the quality's enhancements, whether it is equipped or
 * equippable, and whether it has a use event. Quest and objective qualities get an extra pass that
 * resolves the per-level description and, once completed, strips quest tokens from it.
 */
using System;
using System.Linq;
using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Skyless.Assets.Code.Priderel.Presentation.Constants;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.Enums;
using Priderel.Interfaces.Enums;
using System.Collections.Generic;

namespace Priderel.Presentation.PresentationData
{
    public class PossessionPresentation : EntityPresentation
    {
        /// <summary>
        /// The base constructor receives the quality, not the possession, so Id equals QualityId.
        /// </summary>
        public PossessionPresentation(BaseQPossession qPossession, Character character, IStoryFormatter formatter) : base(qPossession.AssociatedQuality)
        {
            var quality = qPossession.AssociatedQuality;

            QualityId = quality.Id;
            // A null or empty tag puts the quality in the default group.
            QualityGroup = string.IsNullOrEmpty(quality.Tag) ? PresentationConstants.DEFAULT_QUALITY_GROUP_TAG : quality.Tag;
            Name = qPossession.GetPossessionName(true);
            NameWithoutSuffix = qPossession.GetPossessionName(false);
            BaseName = qPossession.AssociatedQuality.Name;
            ImageName = quality.GetImageForLevel(qPossession.EffectiveLevel);
            Category = quality.Category;
            Nature = quality.Nature;
            Description = formatter.GetQualityDescription(quality);
            Level = qPossession.EffectiveLevel;
            NextLevelPercent = formatter.GetQualityNextLevelPercent(qPossession);
            LevelAndModifier = formatter.GetQualityLevelAndModifier(qPossession);
            LevelDescription = formatter.GetQualityLevelDescription(qPossession);
            DescriptionExpanded = formatter.GetExpandedQualityDescription(qPossession);
            Appearance = formatter.GetQualityCategoryAppearance(quality);

            // Keyed by the enhancing quality; Dictionary.Add throws ArgumentException if two
            // enhancements name the same quality.
            Enhancements = new Dictionary<Quality, int>();
            foreach (var enhancement in qPossession.AssociatedQuality.Enhancements)
            {
                Enhancements.Add(enhancement.AssociatedQuality, enhancement.Level);
            }

            bool isEquipped = false;
            // A null character is allowed and counts as not equipped.
            if (character != null)
                isEquipped = character.EquippedThings.Contains(quality);

            // Equipped takes priority over equippable; a quality that is neither is
            // NeverEquippable.
            EquipmentStatus = isEquipped
                ? EquipmentStatus.Equipped
                : quality.IsEquippable ? EquipmentStatus.Equippable : EquipmentStatus.NeverEquippable;

            // UsableStoryId stays 0 when there is no use event.
            if (quality.UseEvent != null)
            {
                UsableStoryId = quality.UseEvent.Id;
                ItemUseStatus = ItemUseStatus.Usable;
            }
            else
            {
                ItemUseStatus = ItemUseStatus.NeverUsable;
            }

            // Other categories leave LevelDescriptionOnly null and QuestCompleted false.
            if( Category == Category.Quest || Category == Category.Objective)
            {
                AssignQuestValues(qPossession, formatter, character);
            }
        }

        public string Name { get; set; }

        public string NameWithoutSuffix { get; set; }

        public string BaseName { get; set; }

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

        public int UsableStoryId { get; set; }

        public QualityAppearance Appearance { get; set; }

        public Dictionary<Quality, int> Enhancements { get; set; }
        public int QualityId { get; set;}
        public string QualityGroup {get; set;}

        public string LevelDescriptionOnly { get; set; }

        public bool QuestCompleted { get; set; }
        /// <summary>
        /// Both the description text and the completion check use the effective level, so they
        /// describe the same level.
        /// </summary>
        private void AssignQuestValues(BaseQPossession qPossession, IStoryFormatter formatter, Character character)
        {
            LevelDescriptionOnly = qPossession.AssociatedQuality.GetDescriptionForLevel(qPossession.EffectiveLevel);
            // variable substitution happens before quest tokens stripped
            if(!string.IsNullOrEmpty(LevelDescriptionOnly)){
                LevelDescriptionOnly = formatter.ReplaceDynamicVariableNameTokens(LevelDescriptionOnly, character);
            }
            QuestCompleted = formatter.HasBeenCompleted(qPossession.AssociatedQuality, qPossession.EffectiveLevel);
            // This runs even when the level description was null or empty, and that value is
            // passed to RemoveQuestTokens as it is.
            if(QuestCompleted){
                LevelDescriptionOnly = formatter.RemoveQuestTokens(LevelDescriptionOnly);
            }
        }
    }
}
