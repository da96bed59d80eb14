/*
 * Picks one ambient message for the current character from a serialized list of message
 * collections. Both methods keep only the collections whose quality requirements are open for the
 * character. They make a weighted draw among those with IRandomUtility and ask the chosen
 * collection for a random message. When nothing qualifies they return an empty message list with
 * HideDate false.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Messages
{
	[System.Serializable]
	public class AmbientMessageHandler
	{
		public List<MessageCollection> MessageCollection;

		//Take in the randomUtility and characterService, grab the data we need and pass it back up. 
		public AmbientMessageData ReturnWeightedMessage(IRandomUtility randomUtility, ICharacterService characterService)
		{
			// Dominant collections take precedence: if any open collection is dominant, every
			// non-dominant one is left out of the draw. For example, open A (weight 10, dominant)
			// and B (weight 40) always yield A; with neither dominant, both go to
			// GetByRandomWeighted with weights 10 and 40.
			List<MessageCollection> avalailableMessageCollections = MessageCollection
				.Where(x => x.OpenFor(characterService.CurrentCharacter)).ToList();

			List<MessageCollection> dominantOpenCollections = avalailableMessageCollections
				.Where(x => x.Dominant).ToList();

			if (dominantOpenCollections.Count > 0)
			{
				var weightedMessages = dominantOpenCollections.Select(x => new Weighted<MessageCollection>(x.Weighting, x));
				// Cast turns the Weighted sequence into the IWeighted sequence that
				// GetByRandomWeighted takes, and the picked collection then chooses one of its own
				// messages.
				return randomUtility.GetByRandomWeighted(weightedMessages.Cast<IWeighted<MessageCollection>>()).ReturnRandomMessage(randomUtility);
			}
			
			List<Weighted<MessageCollection>> weightedOpenCollections = avalailableMessageCollections
				.Select(x => new Weighted<MessageCollection>(x.Weighting, x)).ToList();

			if (weightedOpenCollections.Count > 0)
				return randomUtility.GetByRandomWeighted(weightedOpenCollections.Cast<IWeighted<MessageCollection>>()).ReturnRandomMessage(randomUtility);

			return new AmbientMessageData(new List<string>(), false);
		}

		//Take in the randomUtility and characterService, grab the data we need and pass it back up. 
		public AmbientMessageData ReturnWeightedMessageForQuality(IRandomUtility randomUtility, ICharacterService characterService, Quality qToCheck)
		{
			AmbientMessageData final = new AmbientMessageData(new List<string>(), false);

			//nothing to return 
			if (MessageCollection == null || MessageCollection.Count == 0)
				return final;

			// A collection matches if any of its requirements names the quality's Id, whatever
			// that requirement's other conditions; the Dominant flag plays no part in this method.
			List<MessageCollection> qualityFoundCollections = MessageCollection.Where(x => 
				x.QualitiesRequired.Any(y => y.QualityId == qToCheck.Id)).ToList();

			List<MessageCollection> avalailableMessageCollections = qualityFoundCollections
				.Where(x => x.OpenFor(characterService.CurrentCharacter)).ToList();

			if (avalailableMessageCollections.Count > 0)
			{
				var weightedMessages = avalailableMessageCollections.Select(x => new Weighted<MessageCollection>(x.Weighting, x));
				final = randomUtility.GetByRandomWeighted(weightedMessages.Cast<IWeighted<MessageCollection>>()).ReturnRandomMessage(randomUtility);
			}

			return final;
		}
	}
}
