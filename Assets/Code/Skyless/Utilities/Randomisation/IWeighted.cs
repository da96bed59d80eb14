/*
 * Pairs an item with an integer weight, which GetByRandomWeighted consumes.
 */
namespace Skyless.Assets.Code.Skyless.Utilities.Randomisation
{
	public interface IWeighted<T>
	{
		int Weight { get; }

		T Item { get; }
	}
}
