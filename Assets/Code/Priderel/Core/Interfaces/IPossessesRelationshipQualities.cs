/*
 * Extends quality possession with applying a relationship effect aimed at another character, which
 * returns a core message.
 */
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Interfaces
{
    public interface IPossessesRelationshipQualities : IPossessesQualities
    {
        ICoreMessage EnactRelationshipQEffect(IQEffectWithRelationship qEffectWithRelationship, Character theObject);
    }
}
