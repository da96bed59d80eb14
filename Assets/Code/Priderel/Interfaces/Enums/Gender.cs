/*
 * Values start at 1, leaving 0 unnamed; the shown code uses Gender? where a gender may be absent.
 */
namespace Priderel.Interfaces.Enums
{
	public enum Gender
	{
		Gentleman			= 1,
		Lady				= 2,
        Indistinct          = 3
	}
}
