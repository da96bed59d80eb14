/*
 * Declares AccessCodeVisibility, with Public at 0 as the default and Personal at 1.
 */
namespace Priderel.Interfaces.Enums
{
	public enum AccessCodeVisibility
	{
		Public			= 0,
		Personal		= 1
	}
}
