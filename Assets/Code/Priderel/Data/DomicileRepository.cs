/*
 * Feeds domicile entities to the base repository through the deserialization service, under the
 * "domiciles" slug. It supplies both a string-based and a stream-based deserializer. Hydration
 * passes each domicile through untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Data.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Skyless.Assets.Code.Priderel.Data
{
    public class DomicileRepository : Repository<Domicile>, IDomicileRepository
    {
        private readonly IDeserializationService _serializationService;

        public DomicileRepository(ILogger logger
            , IDeserializationService serializationService) : base(logger)
        {
            _serializationService = serializationService;
        }

        /// <summary>
        /// Key string that identifies domiciles in the string-based deserialization path.
        /// </summary>
        public override string Slug { get { return "domiciles"; } }

        /// <summary>
        /// Returns the domicile exactly as deserialized: no references are swapped for instances
        /// from other repositories.
        /// </summary>
        protected override Domicile Hydrate(Domicile domicile)
        {
           return domicile ;
        }

        protected override Func<string, IEnumerable<Domicile>> Deserializer
        {
            get { return _serializationService.DeserializeDomiciles; }
        }

        protected override Func<BinaryReader, IEnumerable<Domicile>> DeserializerFromResources
        {
            get { return _serializationService.DeserializeDomicilesFromResources; }
        }

        public IEnumerable<Domicile> GetForWorld(World world)
        {
            throw new NotImplementedException();
        }
    }
}
