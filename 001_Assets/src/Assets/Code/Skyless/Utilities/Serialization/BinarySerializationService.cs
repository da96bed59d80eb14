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
            _configuration = configuration;
            _fileHelper = fileHelper;
        }

        public string FileExtension
        {
            get { return ".bytes"; }
        }

        public IList<Quality> DeserializeQualities(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Quality.DeserializeCollection(br);
            }
        }

        public IList<Quality> DeserializeQualitiesFromResources(BinaryReader br)
        {
            return BinarySerializer_Quality.DeserializeCollection(br);
        }

        public void SerializeQualities(string slug, IEnumerable<Quality> qualities)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Quality.SerializeCollection(bw, qualities);
            }
        }

        public IList<Area> DeserializeAreas(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Area.DeserializeCollection(br);
            }
        }

        public IList<Area> DeserializeAreasFromResources(BinaryReader br)
        {
            return BinarySerializer_Area.DeserializeCollection(br);
        }

        public void SerializeAreas(string slug, IEnumerable<Area> areas)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Area.SerializeCollection(bw, areas);
            }
        }

        public IList<Event> DeserializeEvents(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Event.DeserializeCollection(br);
            }
        }

        public IList<Event> DeserializeEventsFromResources(BinaryReader br)
        {
            return BinarySerializer_Event.DeserializeCollection(br);
        }

        public void SerializeEvents(string slug, IEnumerable<Event> events)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Event.SerializeCollection(bw, events);
            }
        }

        public IList<Exchange> DeserializeExchanges(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Exchange.DeserializeCollection(br);
            }
        }

        public IList<Exchange> DeserializeExchangesFromResources(BinaryReader br)
        {
            return BinarySerializer_Exchange.DeserializeCollection(br);
        }

        public void SerializeExchanges(string slug, IEnumerable<Exchange> exchanges)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Exchange.SerializeCollection(bw, exchanges);
            }
        }

        public IList<Persona> DeserializePersonae(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Persona.DeserializeCollection(br);
            }
        }

        public IList<Persona> DeserializePersonaeFromResources(BinaryReader br)
        {
            return BinarySerializer_Persona.DeserializeCollection(br);
        }

        public void SerializePersonae(string slug, IEnumerable<Persona> personae)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Persona.SerializeCollection(bw, personae);
            }
        }

        public IList<Setting> DeserializeSettings(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Setting.DeserializeCollection(br);
            }
        }

        public IList<Setting> DeserializeSettingsFromResources(BinaryReader br)
        {
            return BinarySerializer_Setting.DeserializeCollection(br);
        }

        public void SerializeSettings(string slug, IEnumerable<Setting> settings)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Setting.SerializeCollection(bw, settings);
            }
        }

        public IList<Domicile> DeserializeDomiciles(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Domicile.DeserializeCollection(br);
            }
        }

        public IList<Domicile> DeserializeDomicilesFromResources(BinaryReader br)
        {
            return BinarySerializer_Domicile.DeserializeCollection(br);
        }

        public void SerializeDomiciles(string slug, IEnumerable<Domicile> domiciles)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Domicile.SerializeCollection(bw, domiciles);
            }
        }

        public IList<Prospect> DeserializeProspects(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Prospect.DeserializeCollection(br);
            }
        }

        public IList<Prospect> DeserializeProspectsFromResources(BinaryReader br)
        {
            return BinarySerializer_Prospect.DeserializeCollection(br);
        }

        public void SerializeProspects(string slug, IEnumerable<Prospect> prospects)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Prospect.SerializeCollection(bw, prospects);
            }
        }

        public IList<Bargain> DeserializeBargains(string slug)
        {
            using (var br = new BinaryReader(_fileHelper.Open(GetPath(slug))))
            {
                return BinarySerializer_Bargain.DeserializeCollection(br);
            }
        }

        public IList<Bargain> DeserializeBargainsFromResources(BinaryReader br)
        {
            return BinarySerializer_Bargain.DeserializeCollection(br);
        }

        public void SerializeBargains(string slug, IEnumerable<Bargain> bargains)
        {
            using (var bw = new BinaryWriter(_fileHelper.Create(GetPath(slug))))
            {
                BinarySerializer_Bargain.SerializeCollection(bw, bargains);
            }
        }

        private string GetPath(string slug)
        {
            return Path.Combine(_configuration.DataDirectory, slug + FileExtension);
        }
    }
}
