/*
 * Values start at 1, so a default value of 0 matches no member.
 */
namespace Priderel.Interfaces.Enums
{
	public enum AcceptanceState
	{
		Active			= 1,
		Suggested		= 2
	}
}
