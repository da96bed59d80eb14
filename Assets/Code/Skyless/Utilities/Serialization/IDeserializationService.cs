/*
 * Declares loading for nine kinds of game entity lists, each in two forms. One form takes a slug
 * string. The other, the FromResources form, reads from a BinaryReader that the caller supplies
 * and owns. Both forms return an IList of the same entity type, so callers can switch source
 * without changing how they use the result.
 */
using System.Collections.Generic;
using System.IO;
using Priderel.Core;
using Priderel.Core.Result;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
	public interface IDeserializationService
	{
		/// <summary>
		/// ISerializationService declares this property too. A class that implements both
		/// interfaces, as IJsonSerializationService requires, can satisfy both with one property.
		/// </summary>
		string FileExtension { get; }
		IList<Quality> DeserializeQualities(string slug);
		IList<Quality> DeserializeQualitiesFromResources(BinaryReader br);
		IList<Area> DeserializeAreas(string slug);
		IList<Area> DeserializeAreasFromResources(BinaryReader br);
		IList<Event> DeserializeEvents(string slug);
		IList<Event> DeserializeEventsFromResources(BinaryReader br);
		IList<Exchange> DeserializeExchanges(string slug);
		IList<Exchange> DeserializeExchangesFromResources(BinaryReader br);
		IList<Persona> DeserializePersonae(string slug);
		IList<Persona> DeserializePersonaeFromResources(BinaryReader br);
		IList<Setting> DeserializeSettings(string slug);
		IList<Setting> DeserializeSettingsFromResources(BinaryReader br);
		IList<Domicile> DeserializeDomiciles(string slug);
		IList<Domicile> DeserializeDomicilesFromResources(BinaryReader br);
		IList<Prospect> DeserializeProspects(string slug);
		IList<Prospect> DeserializeProspectsFromResources(BinaryReader br);
		IList<Bargain> DeserializeBargains(string slug);
		IList<Bargain> DeserializeBargainsFromResources(BinaryReader br);
	}
}
