/*
 * Thin static helpers over UnityEngine.Random for the avatar code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
	public static class Randomizer
	{
		public static float RandomFloat()
		{
			return UnityEngine.Random.value;
		}

		/// <summary>
		/// The int overload excludes max; the float overload includes it.
		/// </summary>
		public static int Range(int min, int max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		public static float Range(float min, float max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		/// <summary>
		/// Range(0, 2) yields 0 or 1, so this is true about half the time.
		/// </summary>
		public static bool Bool()
		{
			return UnityEngine.Random.Range(0, 2) == 1;
		}

		/// <summary>
		/// Sorts by a fresh random key per element. The result is lazy, so each enumeration
		/// reshuffles.
		/// </summary>
		public static IEnumerable<T> OrderByRandom<T>(this IEnumerable<T> collection)
		{
			return collection.OrderBy(x => RandomFloat());
		}
	}
}
