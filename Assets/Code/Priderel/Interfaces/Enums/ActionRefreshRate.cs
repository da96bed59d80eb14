/*
 * Explicit values run from 60 to 10800; an unset value is 0, which is not Default's 60.
 */
namespace Priderel.Interfaces.Enums
{
	public enum ActionRefreshRate
	{
        Default         = 60,
        Rapid           = 600,
        Unhurried       = 1200,
        Leisurely       = 3600,
        Stately         = 10800
	}
}
