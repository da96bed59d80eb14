/*
 * Three states: not capped, capped for being too high, or too low.
 */
namespace Priderel.Core
{
	public enum ForceCapped
	{
		False = 0,
		TrueBecauseTooHigh = 1,
		TrueBecauseTooLow = 2
	}
}
