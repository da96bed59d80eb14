/*
 * Exposes a read-only integer Id for entities that have one.
 */
namespace Priderel.Interfaces.Entities
{
	public interface IHasId
	{
		int Id { get; }
	}
}
