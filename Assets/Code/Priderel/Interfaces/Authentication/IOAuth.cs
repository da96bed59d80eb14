/*
 * Starts Twitter, Facebook or Google sign-in and reports the token, secret, name and id through an
 * AuthDelegate callback.
 */
namespace Priderel.Interfaces.Authentication
{
	public delegate void AuthDelegate(string token, string tokenSecret, string name, string id);

	public interface IOAuth
	{
		void TwitterRequest(AuthDelegate onComplete);
		void FacebookRequest(AuthDelegate onComplete);
		void GoogleRequest(AuthDelegate onComplete);
	}
}
