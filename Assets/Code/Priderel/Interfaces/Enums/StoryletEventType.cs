/*
 * Declares EventType: default and success outcomes, each with a rare variant, numbered 0 to 3.
 */
namespace Priderel.Interfaces.Enums
{
	public enum EventType
	{
        Default = 0,
        RareDefault = 1,
        Success = 2,
        RareSuccess = 3
    }
}
