/*
 * A quality-change message that extends ICoreMessage with levels before and after, XP, priority,
 * cap details and relationship data. Of the members it adds, only EffectiveLevelModifier has a
 * setter.
 */
using Priderel.Core;

namespace Priderel.Interfaces.ResultInterfaces
{
    public interface IQualityChangeMessage : ICoreMessage
    {
        int LevelBefore { get; }
        int LevelAfter { get; }
        int LevelChange { get; }
        int QualityId { get; }
        int XPBefore { get; }
        int XPChange { get; }
        int EffectiveLevelModifier { get; set; }
        int Priority { get;}
        ForceCapped ForceCapped { get; }
        int Cap { get; }
        bool IsNegative { get; }
        bool IsSetToExactly { get; }
        string ObjectName { get; }
        int RelationshipLevel { get; }
        bool ForRelationship { get; }
    }
}
