/*
 * The three kinds of quality relationship, numbered 1 to 3; 0 is unnamed.
 */
namespace Priderel.Interfaces.Enums
{
	public enum QRelship
	{
		Possession		= 1,
		Requirement		= 2,
		Effect			= 3
	}
}
