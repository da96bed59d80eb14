/*
 * Unlimited is 0, and One through Seven each equal their own count.
 */
namespace Priderel.Interfaces.Enums
{
	public enum RepeatChoices
	{
		Unlimited		= 0,
		One				= 1,
		Two				= 2,
		Three			= 3,
		Four			= 4,
		Five			= 5,
		Six				= 6,
		Seven			= 7
	}
}
