/*
 * Levels numbered 0 to 2; an unset field defaults to User.
 */
namespace Priderel.Core
{
	public enum PrivilegeLevel
	{
		User = 0,
		Editor = 1,
		Owner = 2
	}
}
