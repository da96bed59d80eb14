/*
 * Declares random helpers. They pick one list element, reorder a sequence, make a weighted choice
 * over IWeighted items, and produce ints, floats, booleans and percentages.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Utilities.Randomisation
{
	public interface IRandomUtility
	{
		T RandomTake<T>(IList<T> list);

		IEnumerable<T> OrderByRandom<T>(IEnumerable<T> items);

		T GetByRandomWeighted<T>(IEnumerable<IWeighted<T>> items) where T : class;

		int RandomInt(int range);

		bool RandomBool();

		int RandomPercent();

		float RandomFloat();

		int WithinRange(int min, int max);

		float WithinRange(float min, float max);
	}
}
