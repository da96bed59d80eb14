/*
 * An empty class: it declares no members and holds no state.
 */
namespace Priderel.Core.Interfaces
{
	public class GatheredMessage
	{
	}
}
