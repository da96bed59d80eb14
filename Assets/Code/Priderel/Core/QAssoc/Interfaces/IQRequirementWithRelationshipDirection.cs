/*
 * Adds a settable relationship direction to a quality requirement.
 */
using Priderel.Interfaces.Enums;

namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQRequirementWithRelationshipDirection : IQRequirement
    {
        RelationshipDirection Direction { get; set; }
    }
}
