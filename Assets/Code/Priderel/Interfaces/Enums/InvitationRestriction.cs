/*
 * Invitation limits numbered 0 to 2; Unrestricted is 0 and the default.
 */
namespace Priderel.Interfaces.Enums
{
    public enum InvitationRestriction
    {
        Unrestricted = 0,
        PhoneHome = 1,
        SameInstanceOnly = 2
    }
}
