/*
 * Unspecified is 0 and the default; Status is 1 and Thing is 2.
 */
namespace Priderel.Interfaces.Enums
{
	public enum Nature
	{
		Unspecified   = 0,
        Status        = 1,
        Thing         = 2
	}
}
