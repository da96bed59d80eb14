/*
 * Two kinds of difficulty test with implicit values: Broad is 0 and Narrow is 1.
 */
namespace Priderel.Interfaces.Enums
{
	public enum DifficultyTestType
	{
		Broad,
        Narrow,
	}
}
