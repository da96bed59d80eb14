/*
 * Tags a world with its specific site, where None means no specific site.
 */
namespace Priderel.Core
{
	public enum SpecificSite
	{
		None = 0,
		BlackCrown = 1
	}
}
