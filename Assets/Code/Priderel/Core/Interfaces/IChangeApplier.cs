/*
 * An interface with no members, so implementing it requires nothing.
 */
namespace Priderel.Core.Interfaces
{
	public interface IChangeApplier
	{
	}
}
