/*
 * Asset holding deck periods; GetTime finds the first period whose Deck equals id and returns a
 * random float between its MinTime and MaxTime, or -1 when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Data
{
	[CreateAssetMenu(fileName = "StoryletDeckLibrary", menuName = "Skyless Objects/StoryletDeckLibrary", order = 22)]
	public class StoryletDecksLibrary : ScriptableObject, IStoryletDecksLibrary
	{
		public List<DeckPeriod> DeckPeriods;

		public List<DeckPeriod> GetDeckPeriods()
		{
			return DeckPeriods;
		}

		public float GetTime(int id)
		{
			var m = DeckPeriods.Find(x => x.Deck == id);
			if (m != null)
			{
				return Random.Range(m.MinTime, m.MaxTime);
			}

			return -1;
		}
	}
}
