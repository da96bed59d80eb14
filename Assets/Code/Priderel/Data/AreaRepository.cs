/*
 * Reads areas through the deserialization service, either by the slug "areas" or from a resource
 * stream. On first use, the base Repository calls Hydrate on each area. Hydrate replaces the
 * area's UnlocksWithQuality with the quality repository's entry of the same Id, so areas refer to
 * the quality objects that the quality repository holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Data.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Priderel.Data
{
    public class AreaRepository : RepositoryWithNameGet<Area>, IAreaRepository
    {
        private readonly IDeserializationService _serializationService;

        private readonly IQualityRepository _qualityRepository;

        public AreaRepository(IDeserializationService serializationService, ILogger logger, IQualityRepository qualityRepository) : base(logger)
        {
            _serializationService = serializationService;
            _qualityRepository = qualityRepository;
        }

        /// <summary>
        /// The base Load passes this slug to Deserializer, so it becomes the argument to
        /// DeserializeAreas.
        /// </summary>
        public override string Slug { get { return "areas"; } }

        protected override Area Hydrate(Area area)
        {
            if (area.UnlocksWithQuality != null)
            {
                // Only the Id of the deserialized quality is used here; the object that is kept
                // comes from the quality repository.
                area.UnlocksWithQuality = _qualityRepository.Get(area.UnlocksWithQuality.Id);
            }

            return area;
        }

        protected override Func<string, IEnumerable<Area>> Deserializer
        {
            get { return _serializationService.DeserializeAreas; }
        }

        protected override Func<BinaryReader, IEnumerable<Area>> DeserializerFromResources
        {
            get { return _serializationService.DeserializeAreasFromResources; }
        }
    }
}
