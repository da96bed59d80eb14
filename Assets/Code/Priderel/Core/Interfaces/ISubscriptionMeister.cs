/*
 * Issues mute tokens for a user, scoped either by world or by message purpose, and processes a
 * returned token into a Result; world and purpose may be null there.
 */
using Priderel.Core.Result;

namespace Priderel.Core.Interfaces
{
    public interface ISubscriptionMeister
    {
        Priderel.Core.Result.Result ProcessMuteToken(int? worldId, int userId, MessagePurpose? messagePurpose, string authToken);
        string GetMuteToken(World world, User user);
        string GetMuteToken(User user, MessagePurpose messagePurpose);
    }
}
