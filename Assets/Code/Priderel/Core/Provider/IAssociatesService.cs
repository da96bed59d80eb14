/*
 * Gathers a user's social connections and manages in-game friends and blocks. Associate lists come
 * back as AssociatesResult, with an overload for deduplication and a fight leaderboard variant.
 * Facebook friends, external associates and profile image URLs come wrapped in typed results.
 * Adding or deleting friends and blocks returns a plain Result, and deletions take only the record
 * id.
 */
using System.Collections.Generic;
using Priderel.Core.Result;

namespace Priderel.Core.Provider
{
    /// <summary>
    /// Names the source of an associate; values are implicit, so Twitter is 0 and Google is 3.
    /// </summary>
    public enum AssociateSource
    {
        Twitter,
        Facebook,
        Email,
        Google
    }

    public interface IAssociatesService
    {
        AssociatesResult GetAssociatesForLoggedInUser(User u);
        AssociatesResult GetAssociatesForLoggedInUser(User u, bool dedupe);
        AssociatesResult GetAssociatesFightLeaderboardForUser(User u);
        Result<IEnumerable<long>> GetFacebookFriendIDsForUser(User u);
        Result<IEnumerable<Associate>> GetFacebookFriendsForUser(User u);
        /// <summary>
        /// Besides the result, sets the out flag to report whether there were too many Twitter
        /// associates.
        /// </summary>
        Result<IEnumerable<ExternalAssociate>> GetExternalAssociates(User u, out bool tooManyTwitters);
        Result<string> GetProfileImageUrl(User u);
        Result<string> GetProfileImageUrl(ExternalAssociate externalAssociate);
        IEnumerable<UserFriend> GetUserFriendsForUser(User u);
        IEnumerable<UserBlock> GetUserBlocksForUser(User u);
        Priderel.Core.Result.Result AddBlockForUser(User u, User userToBlock);
        Priderel.Core.Result.Result AddFriendForUser(User u, User userToFriend);
        Priderel.Core.Result.Result DeleteUserBlock(int userBlockId);
        Priderel.Core.Result.Result DeleteUserFriend(int userFriendId);
        IEnumerable<User> GetTwitterFriendsAsUsers(User u);
        IEnumerable<User> GetFacebookFriendsAsUsers(User u);
        IEnumerable<Character> GetCharacterFriendsForUser(User u);
        Priderel.Core.Result.Result AddCharacterFriendForUser(User u, User userToFriend, string characterName);
    }
}
