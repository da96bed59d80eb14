/*
 * Internal is 0 and the default; External is 1.
 */
namespace Priderel.Interfaces.Enums
{
	public enum InvitationDomain
    {
        Internal = 0,
        External = 1
    }
}
