/*
 * Event store with id and name lookup, plus queries for a character's root events by deck, setting
 * and area. It also returns the branches under a root event, optionally filtered for a character.
 */
using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    public interface IEventRepository : IRepository<Event>, IRepositoryWithNameGet<Event>
    {
        IList<Event> GetRootEventsForCharacterAndDeck(Character c, int DeckID);
        IList<Event> GetAlwaysRootEventsForCharacter(Character c);
        IList<Event> GetAlwaysRootEventsForCharacter(Character c, Setting setting, Area area);
        IList<Event> GetMustRootEventsForCharacter(Character c);
        IEnumerable<Branch> GetAvailableBranchesGivenCharacterAndRootEventId(int eventId, Character c);
        IEnumerable<Branch> GetBranchesGivenRootEventId(int eventId);
        IEnumerable<Branch> GetFacetTwistBranches(int rootEventId, int branchId, Character c);
    }
}
