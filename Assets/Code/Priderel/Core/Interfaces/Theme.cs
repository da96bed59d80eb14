/*
 * A named entity with no members beyond the inherited id and name.
 */
namespace Priderel.Core.Interfaces
{
	public class Theme : EntityWithName
	{
	}
}
