/*
 * Makes the game's random choices with UnityEngine.Random; integer ranges exclude their upper
 * bound, so every index drawn fits its list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Skyless.Assets.Code.Skyless.Utilities.Randomisation
{
	public class RandomUtility : IRandomUtility
	{
		public T RandomTake<T>(IList<T> list)
		{
			if (list == null || list.Count == 0)
			{
				return default(T);
			}
			return list[RandomInt(list.Count)];
		}

		public IEnumerable<T> OrderByRandom<T>(IEnumerable<T> items)
		{
			var shuffled = items.ToList();
			for (var i = shuffled.Count - 1; i > 0; i--)
			{
				// j lies in 0..i inclusive, as the Fisher–Yates shuffle needs; the input was
				// copied first and stays unchanged.
				var j = RandomInt(i + 1);
				var swap = shuffled[i];
				shuffled[i] = shuffled[j];
				shuffled[j] = swap;
			}
			return shuffled;
		}

		public T GetByRandomWeighted<T>(IEnumerable<IWeighted<T>> items) where T : class
		{
			var candidates = items.Where(x => x.Weight > 0).ToList();
			var total = candidates.Sum(x => x.Weight);
			if (total <= 0)
			{
				return null;
			}
			// Weights 3 and 1 give a total of 4 and a roll of 0 to 3: rolls 0 to 2 pick the first
			// item and 3 picks the second. Items with a weight of zero or less never take part.
			var roll = RandomInt(total);
			foreach (var candidate in candidates)
			{
				if (roll < candidate.Weight)
				{
					return candidate.Item;
				}
				roll -= candidate.Weight;
			}
			return candidates.Last().Item;
		}

		public int RandomInt(int range)
		{
			// A range of zero or less gives 0 without calling Random.
			return range <= 0 ? 0 : UnityEngine.Random.Range(0, range);
		}

		public bool RandomBool()
		{
			return RandomInt(2) == 1;
		}

		public int RandomPercent()
		{
			return UnityEngine.Random.Range(0, 100);
		}

		public float RandomFloat()
		{
			return UnityEngine.Random.value;
		}

		public int WithinRange(int min, int max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		public float WithinRange(float min, float max)
		{
			return UnityEngine.Random.Range(min, max);
		}
	}
}
