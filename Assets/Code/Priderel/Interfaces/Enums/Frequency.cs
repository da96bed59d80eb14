/*
 * Unique has no explicit value, so it follows Always at 10 and equals 11.
 */
namespace Priderel.Interfaces.Enums
{
	public enum Frequency
	{
        Sometimes       = 0,
        Rarely          = 1,
        Always          = 10,
        Unique,
	}
}
