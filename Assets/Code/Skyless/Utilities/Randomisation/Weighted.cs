/*
 * Pairs an item with an integer weight, both fixed at construction, for weighted random picks.
 */
namespace Skyless.Assets.Code.Skyless.Utilities.Randomisation
{
	public class Weighted<T> : IWeighted<T>
	{
		public Weighted(int weight, T item)
		{
			Weight = weight;
			Item = item;
		}

		public int Weight { get; private set; }

		public T Item { get; private set; }
	}
}
