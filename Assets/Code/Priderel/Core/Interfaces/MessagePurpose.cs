/*
 * Lists the purposes a message can have, with explicit values 0 to 6; StoryEventMessage is 0 and
 * so the default.
 */
namespace Priderel.Core.Interfaces
{
    public enum MessagePurpose
    {
        StoryEventMessage       = 0,
        SomethingNastyHappened  = 1,
        SomethingNiceHappened   = 2,
        Announcement            = 3,
        System                  = 4,
        PasswordReset           = 5,
        ContactWorldCreator     = 6
    }
}
