/*
 * Groups a user's messages by world: a map from world to an integer, then the gathered messages
 * for one world.
 */
using System.Collections.Generic;

namespace Priderel.Core.Interfaces
{
    public interface IMessageGatherer
    {
        Dictionary<World, int> GetFolders(User user);
        IEnumerable<GatheredMessage> GetMessagesForWorld(User user, World world);
    }
}
