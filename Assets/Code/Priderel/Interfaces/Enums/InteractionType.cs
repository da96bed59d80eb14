/*
 * Cooperative is 0 and therefore the default; Competitive is 1.
 */
namespace Priderel.Interfaces.Enums
{
	public enum InteractionType
	{
		Cooperative			= 0,
		Competitive			= 1
	}
}
