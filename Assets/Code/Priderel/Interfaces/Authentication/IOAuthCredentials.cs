/*
 * Holds a social id with its auth and secret tokens, all settable.
 */
namespace Priderel.Interfaces.Authentication
{
	public interface IOAuthCredentials
	{
		string SocialId { get; set; }
		string AuthToken { get; set; }
		string SecretToken { get; set; }
	}
}
