/*
 * Names a network: None, Email, Facebook, Twitter, or All of them.
 */
namespace Priderel.Core
{
	public enum ViaNetwork
	{
		None = 0,
		Email = 1,
		Facebook = 2,
		Twitter = 3,
		All = 4
	}
}
