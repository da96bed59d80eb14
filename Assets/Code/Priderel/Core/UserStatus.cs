/*
 * Gives an account's state: awaiting email confirmation, or active.
 */
namespace Priderel.Core
{
	public enum UserStatus
	{
		AwaitingEmailConfirmation = 0,
		Active = 1
	}
}
