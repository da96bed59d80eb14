/*
 * Gives a quality possession a settable list of relationships.
 */
using System.Collections.Generic;

namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQPossessionWithRelationship : IQPossession
    {
        IList<Relationship> Relationships { get; set; }
    }
}
