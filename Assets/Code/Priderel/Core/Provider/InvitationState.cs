/*
 * Active is zero, so a new Invitation's state starts as Active.
 */
namespace Priderel.Core.Provider
{
	public enum InvitationState
	{
		Active = 0,
		Accepted = 1,
		Declined = 2
	}
}
