/*
 * Holds a settable email address and password for email sign-in.
 */
namespace Priderel.Interfaces.Authentication
{
	public interface IEmailAuth
	{
		string EmailAddress { get; set; }
		string Password { get; set; }
	}
}
