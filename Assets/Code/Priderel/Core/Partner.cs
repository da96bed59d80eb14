/*
 * A named entity adding nothing to the inherited id and name.
 */
namespace Priderel.Core
{
	public class Partner : EntityWithName
	{
	}
}
