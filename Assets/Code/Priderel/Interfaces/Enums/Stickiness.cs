/*
 * Discardable is 0 and the default; Sticky is 1.
 */
namespace Priderel.Interfaces.Enums
{
	public enum Stickiness
    {
        Discardable         = 0,
        Sticky              = 1
    }
}
