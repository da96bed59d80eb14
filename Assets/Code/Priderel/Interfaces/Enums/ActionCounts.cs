/*
 * Declares ActionBankSize with explicit integer values, from Burst at 10 to Default at 1000.
 */
namespace Priderel.Interfaces.Enums
{
	public enum ActionBankSize
	{
        Burst       = 10,
        Session     = 20,
        Feast       = 30,
        Banquet     = 50,
        Luxury      = 100,
        Default     = 1000
	}
}
