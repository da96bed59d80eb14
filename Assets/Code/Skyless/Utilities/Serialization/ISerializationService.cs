/*
 * Declares saving for the same nine entity kinds that IDeserializationService loads, with a
 * FileExtension property. Each method writes a set under a slug from any IEnumerable. Each method
 * mirrors the slug-based Deserialize method for its entity type, so a slug written here is the
 * slug to pass back when loading.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Result;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
	public interface ISerializationService
	{
		string FileExtension { get; }
		void SerializeQualities(string slug, IEnumerable<Quality> qualities);
		void SerializeAreas(string slug, IEnumerable<Area> areas);
		void SerializeEvents(string slug, IEnumerable<Event> events);
		void SerializeExchanges(string slug, IEnumerable<Exchange> exchanges);
		void SerializePersonae(string slug, IEnumerable<Persona> personae);
		void SerializeSettings(string slug, IEnumerable<Setting> settings);
		void SerializeDomiciles(string slug, IEnumerable<Domicile> domiciles);
		void SerializeProspects(string slug, IEnumerable<Prospect> prospects);
		void SerializeBargains(string slug, IEnumerable<Bargain> bargains);
	}
}
