/*
 * Gives the text and states shown for qualities: level and modifier text, descriptions, progress
 * to the next level as an int percentage, equipment status and category appearance. Most of these
 * methods take a BaseQPossession.
 */
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Presentation.Enums;

namespace Priderel.Presentation.Interfaces
{
    public interface IDescribesQualities
    {
        string GetQualityLevelAndModifier(BaseQPossession qPossession);
        string GetQualityLevelDescription(BaseQPossession qPossession);
        int GetQualityNextLevelPercent(BaseQPossession qPossession);
        string GetQualityDescription(Quality quality);
        string GetExpandedQualityDescription(BaseQPossession qPossession);
        EquipmentStatus GetEquipmentStatus(BaseQPossession qPossession);
        QualityAppearance GetQualityCategoryAppearance(Quality quality);
    }
}
