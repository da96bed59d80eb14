/*
 * Saves and loads lists of entity types as files named by a slug under the configured data
 * directory, and passes all format work to the injected IJsonSerializer. Each save and load for
 * the same slug goes through GetPath, so a list written under a slug is read back from the same
 * file.
 */
using System.Collections.Generic;
using System.IO;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Config;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    public class JsonSerializationService : IJsonSerializationService, ISerializationService, IDeserializationService
    {
        private readonly IJsonSerializer _jsonSerializer;
        private readonly IConfiguration _configuration;

        /// <summary>
        /// The serializer supplies both the format and the file extension, and the configuration
        /// supplies DataDirectory for every path.
        /// </summary>
        public JsonSerializationService(
            IJsonSerializer jsonSerializer, 
            IConfiguration configuration)
        {
            _jsonSerializer = jsonSerializer;
            _configuration = configuration;
        }

        /// <summary>
        /// GetPath appends this directly to the slug, so for example slug areas with extension
        /// .json names the file areas.json.
        /// </summary>
        public string FileExtension => _jsonSerializer.FileExtension;

        public IList<Quality> DeserializeQualities(string slug)
        {
            // Deserializes as a concrete List<Quality> and returns it through IList. Each entity
            // type below follows this same pattern with its own element type.
            return _jsonSerializer.DeserializeFromStream<List<Quality>>(GetPath(slug));
        }

        public void SerializeQualities(string slug, IEnumerable<Quality> qualities)
        {
            // Writes whatever the sequence yields to the slug's file, and DeserializeQualities
            // reads it back from the same path.
            _jsonSerializer.SerializeToStream(GetPath(slug), qualities);
        }

        public IList<Area> DeserializeAreas(string slug)
        {
            return _jsonSerializer.DeserializeFromStream<List<Area>>(GetPath(slug));
        }

        public void SerializeAreas(string slug, IEnumerable<Area> areas)
        {
            _jsonSerializer.SerializeToStream(GetPath(slug), areas);
        }

        public IList<Event> DeserializeEvents(string slug)
        {
            return _jsonSerializer.DeserializeFromStream<List<Event>>(GetPath(slug));
        }

        public void SerializeEvents(string slug, IEnumerable<Event> events)
        {
            _jsonSerializer.SerializeToStream(GetPath(slug), events);
        }

        public IList<Exchange> DeserializeExchanges(string slug)
        {
            return _jsonSerializer.DeserializeFromStream<List<Exchange>>(GetPath(slug));
        }

        public void SerializeExchanges(string slug, IEnumerable<Exchange> exchanges)
        {
            _jsonSerializer.SerializeToStream(GetPath(slug), exchanges);
        }

        public IList<Persona> DeserializePersonae(string slug)
        {
            return _jsonSerializer.DeserializeFromStream<List<Persona>>(GetPath(slug));
        }

        public void SerializePersonae(string slug, IEnumerable<Persona> personae)
        {
            _jsonSerializer.SerializeToStream(GetPath(slug), personae);
        }

        public IList<Setting> DeserializeSettings(string slug)
        {
            return _jsonSerializer.DeserializeFromStream<List<Setting>>(GetPath(slug));
        }

        public void SerializeSettings(string slug, IEnumerable<Setting> settings)
        {
            _jsonSerializer.SerializeToStream(GetPath(slug), settings);
        }

        public IList<Domicile> DeserializeDomiciles(string slug)
        {
            return _jsonSerializer.DeserializeFromStream<List<Domicile>>(GetPath(slug));
        }

        public void SerializeDomiciles(string slug, IEnumerable<Domicile> domiciles)
        {
            _jsonSerializer.SerializeToStream(GetPath(slug), domiciles);
        }

        public IList<T> DeserializeEntitiesFromStream<T>(string slug) where T : Entity
        {
            // A generic form of the typed readers for any Entity subtype. The file must hold a
            // list of T in the serializer's format.
            return _jsonSerializer.DeserializeFromStream<List<T>>(GetPath(slug));
        }

        private string GetPath(string slug)
        {
            // Path.Combine joins the directory and the file name: DataDirectory Data with slug
            // events and extension .json gives Data/events.json. If the slug is a rooted path,
            // Path.Combine returns it alone and the data directory is dropped.
            return Path.Combine(_configuration.DataDirectory, slug + FileExtension);
        }

        public void SerializeProspects(string slug, IEnumerable<Prospect> prospects)
        {
            // Prospects and bargains use the same slug-to-file scheme as the other entity types,
            // so saving and loading must use the same slug.
            _jsonSerializer.SerializeToStream(GetPath(slug), prospects);
        }

        public void SerializeBargains(string slug, IEnumerable<Bargain> bargains)
        {
            _jsonSerializer.SerializeToStream(GetPath(slug), bargains);
        }

        public IList<Prospect> DeserializeProspects(string slug)
        {
            return _jsonSerializer.DeserializeFromStream<List<Prospect>>(GetPath(slug));
        }

        public IList<Bargain> DeserializeBargains(string slug)
        {
            return _jsonSerializer.DeserializeFromStream<List<Bargain>>(GetPath(slug));
        }

        public IList<Quality> DeserializeQualitiesFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }

        public IList<Event> DeserializeEventsFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }

        public IList<Area> DeserializeAreasFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }

        public IList<Persona> DeserializePersonaeFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }

        public IList<Exchange> DeserializeExchangesFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }

        public IList<Setting> DeserializeSettingsFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }

        public IList<Domicile> DeserializeDomicilesFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }

        public IList<Prospect> DeserializeProspectsFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }

        public IList<Bargain> DeserializeBargainsFromResources(BinaryReader br)
        {
            throw new System.NotImplementedException();
        }
    }
}
