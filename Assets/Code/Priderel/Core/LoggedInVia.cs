/*
 * One value, Web, at zero, which is also the enum's default.
 */
namespace Priderel.Core
{
	public enum LoggedInVia
	{
		Web = 0
	}
}
