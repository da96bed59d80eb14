/*
 * Pairs a deck id with a minimum and maximum time. In the inspector, Deck is picked from a
 * dropdown built from the editor's deck list.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Data
{
	[System.Serializable]
	public class DeckPeriod
	{
		[ValueDropdown("ValuesFunction")] public int Deck;
		public float MinTime;
		public float MaxTime;

		IList<ValueDropdownItem<int>> ValuesFunction()
		{
			var decks = new List<ValueDropdownItem<int>>();
			// Each entry shows the deck's Value as its label and stores its Key as the Deck id.
			foreach (var deckAsset in EditorController.GetDecks())
				decks.Add(new ValueDropdownItem<int>(deckAsset.Value, deckAsset.Key));

			return decks;
		}
	}
}
