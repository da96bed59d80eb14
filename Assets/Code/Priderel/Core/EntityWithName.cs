/*
 * Adds a settable name to Entity; equality still goes by id.
 */
namespace Priderel.Core
{
	public abstract class EntityWithName : Entity
	{
		public virtual string Name { get; set; }
	}
}
