/*
 * Reads and writes each kind of game content as a binary collection, one file per slug. Each kind
 * has three methods that differ only in the serializer they pass: a file read and a file write,
 * which go through the private Read and Write helpers and so through IFileHelper, and a read from
 * a BinaryReader that the caller supplies. Every file path comes from GetPath and the configured
 * data directory, so the read and the write of one slug meet at the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BinarySerializer;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Config;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    // Content as the generated BinarySerializer_<Type> collections, in <DataDirectory>/<slug>.bytes or a resource's reader.
    public class BinarySerializationService : IBinarySerializationService, IDeserializationService
    {
        private readonly IConfiguration _configuration;
        private readonly IFileHelper _fileHelper;

        public BinarySerializationService(IConfiguration configuration, IFileHelper fileHelper)
        {
            // DataDirectory is read again on each call to GetPath rather than stored here, so
            // later reads and writes use whatever value it holds at that time.
            _configuration = configuration;
            _fileHelper = fileHelper;
        }

        public string FileExtension
        {
            // Appended to every slug by GetPath, so "events" is stored as "events.bytes".
            get { return ".bytes"; }
        }

        public IList<Quality> DeserializeQualities(string slug)
        {
            return Read(slug, BinarySerializer_Quality.DeserializeCollection);
        }

        /// <summary>
        /// Reads from the caller's reader and leaves it open: the caller owns and closes it, unlike
        /// Read, which closes its own.
        /// </summary>
        public IList<Quality> DeserializeQualitiesFromResources(BinaryReader br)
        {
            return BinarySerializer_Quality.DeserializeCollection(br);
        }

        /// <summary>
        /// With FileHelper as the file helper, an existing file is overwritten, since Create
        /// truncates it, and a missing folder is created first.
        /// </summary>
        public void SerializeQualities(string slug, IEnumerable<Quality> qualities)
        {
            Write(slug, qualities, BinarySerializer_Quality.SerializeCollection);
        }

        public IList<Area> DeserializeAreas(string slug)
        {
            return Read(slug, BinarySerializer_Area.DeserializeCollection);
        }

        public IList<Area> DeserializeAreasFromResources(BinaryReader br)
        {
            return BinarySerializer_Area.DeserializeCollection(br);
        }

        public void SerializeAreas(string slug, IEnumerable<Area> areas)
        {
            Write(slug, areas, BinarySerializer_Area.SerializeCollection);
        }

        public IList<Event> DeserializeEvents(string slug)
        {
            return Read(slug, BinarySerializer_Event.DeserializeCollection);
        }

        public IList<Event> DeserializeEventsFromResources(BinaryReader br)
        {
            return BinarySerializer_Event.DeserializeCollection(br);
        }

        public void SerializeEvents(string slug, IEnumerable<Event> events)
        {
            Write(slug, events, BinarySerializer_Event.SerializeCollection);
        }

        public IList<Exchange> DeserializeExchanges(string slug)
        {
            return Read(slug, BinarySerializer_Exchange.DeserializeCollection);
        }

        public IList<Exchange> DeserializeExchangesFromResources(BinaryReader br)
        {
            return BinarySerializer_Exchange.DeserializeCollection(br);
        }

        public void SerializeExchanges(string slug, IEnumerable<Exchange> exchanges)
        {
            Write(slug, exchanges, BinarySerializer_Exchange.SerializeCollection);
        }

        /// <summary>
        /// JsonToBinaryConverter writes personae under the slug "personas", so a read must pass
        /// that same slug to find the file.
        /// </summary>
        public IList<Persona> DeserializePersonae(string slug)
        {
            return Read(slug, BinarySerializer_Persona.DeserializeCollection);
        }

        public IList<Persona> DeserializePersonaeFromResources(BinaryReader br)
        {
            return BinarySerializer_Persona.DeserializeCollection(br);
        }

        public void SerializePersonae(string slug, IEnumerable<Persona> personae)
        {
            Write(slug, personae, BinarySerializer_Persona.SerializeCollection);
        }

        public IList<Setting> DeserializeSettings(string slug)
        {
            return Read(slug, BinarySerializer_Setting.DeserializeCollection);
        }

        public IList<Setting> DeserializeSettingsFromResources(BinaryReader br)
        {
            return BinarySerializer_Setting.DeserializeCollection(br);
        }

        public void SerializeSettings(string slug, IEnumerable<Setting> settings)
        {
            Write(slug, settings, BinarySerializer_Setting.SerializeCollection);
        }

        public IList<Domicile> DeserializeDomiciles(string slug)
        {
            return Read(slug, BinarySerializer_Domicile.DeserializeCollection);
        }

        public IList<Domicile> DeserializeDomicilesFromResources(BinaryReader br)
        {
            return BinarySerializer_Domicile.DeserializeCollection(br);
        }

        public void SerializeDomiciles(string slug, IEnumerable<Domicile> domiciles)
        {
            Write(slug, domiciles, BinarySerializer_Domicile.SerializeCollection);
        }

        public IList<Prospect> DeserializeProspects(string slug)
        {
            return Read(slug, BinarySerializer_Prospect.DeserializeCollection);
        }

        public IList<Prospect> DeserializeProspectsFromResources(BinaryReader br)
        {
            return BinarySerializer_Prospect.DeserializeCollection(br);
        }

        public void SerializeProspects(string slug, IEnumerable<Prospect> prospects)
        {
            Write(slug, prospects, BinarySerializer_Prospect.SerializeCollection);
        }

        public IList<Bargain> DeserializeBargains(string slug)
        {
            return Read(slug, BinarySerializer_Bargain.DeserializeCollection);
        }

        public IList<Bargain> DeserializeBargainsFromResources(BinaryReader br)
        {
            return BinarySerializer_Bargain.DeserializeCollection(br);
        }

        public void SerializeBargains(string slug, IEnumerable<Bargain> bargains)
        {
            Write(slug, bargains, BinarySerializer_Bargain.SerializeCollection);
        }

        private IList<T> Read<T>(string slug, Func<BinaryReader, IList<T>> deserialize)
        {
            // Disposing the reader also closes the stream that the file helper opened.
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                // The collection is returned from inside the using block, so deserialize must read
                // everything it needs before the stream closes.
                return deserialize(br);
            }
        }

        private void Write<T>(string slug, IEnumerable<T> items, Action<BinaryWriter, IEnumerable<T>> serialize)
        {
            // Disposing the writer flushes and closes the file, so the data is complete only once
            // this block ends.
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                serialize(bw, items);
            }
        }

        private string GetPath(string slug)
        {
            // With DataDirectory "content" and slug "areas", the path is "content/areas.bytes"
            // (with the platform's separator), then taken as local to the file helper's root.
            return Path.Combine(_configuration.DataDirectory, slug + FileExtension);
        }
    }
}
