/*
 * Manages the current session's user and character: logging in and out, masquerading as a user or
 * character, and reading the current world, names, ids, privilege level, status and gender.
 * Lookups find users by Twitter, Facebook or custom id. New users and characters are created from
 * UserInfo or a name and seeded with starting qualities, optionally for a persona. It also
 * captures registration and campaign values, and can remember or forget a user and later try to
 * log them in from a cookie.
 */
using Priderel.Interfaces.Enums;
using Priderel.Core.Data.Repositories;

namespace Priderel.Core.Interfaces
{
    public interface IUserService
    {
        void CaptureRegistrationTrackingValues();
        void CaptureCampaignValues();
        World GetCurrentWorld();
        User CurrentUser();
        string CurrentUserName();
        string CurrentCharacterName();
        void Logout();
        Character CurrentCharacter();
        void SetUserLoggedIn(UserInfo userInfo);
        void Masquerade(User user);
        User GetUserByTwitterId(long twitterId);
        User GetUserByFacebookId(long twitterId);
        User GetByCustomId(string customId);
        User CreateWaitingUser(UserInfo userInfo);
        User CreateAndPrepNewUser(UserInfo userInfo);
        Character CreateAndPrepNewCharacterForUser(User user, string characterName);
        bool CharacterExistsForUser(User user, World world);
        bool CharacterExistsWithName(string name);
        PrivilegeLevel CurrentUserPrivilegeLevel();
        UserStatus CurrentUserStatus();
        Gender? CurrentCharacterGender();
        /// <summary>
        /// Pairs with CurrentCharacterGender; both use Gender?, so a null gender can be stored and
        /// returned.
        /// </summary>
        void SetCurrentGenderInSession(Gender? gender);
        void AddStartingQualities(Character character);
        void AddStartingQualities(Character character, int? personaId);
        void SetNonStandardStartingInstanceForCharacter(Character character, string settingName);
        bool RoomForNewUsers();
        int? CurrentCharacterId();
        void DeleteTempUserAndCharacters(User user);
        void ProcessRecruitmentPath(Character character);
        void MasqueradeCharacter(Character impersonateCharacter);
        void RememberUser(User user);
        void ForgetUser();
        User TryLogUserInFromCookie();
    }
}
