/*
 * An interface declaring no members, so implementing it adds nothing.
 */
namespace Priderel.Core.Interfaces.Observer
{
	public interface IObserver
	{
	}
}
