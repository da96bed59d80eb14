/*
 * An entity with only the inherited id and its id-based equality.
 */
namespace Priderel.Core
{
	public class Like : Entity
	{
	}
}
