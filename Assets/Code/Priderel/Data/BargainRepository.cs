/*
 * Reads bargains through the deserialization service, either by the slug "bargains" or from a
 * resource stream. When the base Repository first hydrates the bargains, each bargain's Offer and
 * every requirement's AssociatedQuality are swapped for the quality repository's entries with the
 * same Ids. After that, a bargain and its requirements share quality objects with the rest of the
 * loaded data.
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
    public class BargainRepository : Repository<Bargain>, IBargainRepository
    {
        private readonly IDeserializationService _serializationService;

        private readonly IQualityRepository _qualityRepository;

        public BargainRepository(IDeserializationService serializationService, ILogger logger, IQualityRepository qualityRepository) : base(logger)
        {
            _serializationService = serializationService;
            _qualityRepository = qualityRepository;
        }

        public override string Slug { get { return "bargains"; } }

        protected override Bargain Hydrate(Bargain bargain)
        {
            if (bargain.Offer != null)
            {
                // A bargain without an Offer keeps a null Offer; otherwise the quality is looked
                // up by Id.
                bargain.Offer = _qualityRepository.Get(bargain.Offer.Id);
            }

            foreach (var requirement in bargain.QualitiesRequired)
            {
                // Each requirement object stays in place in the list; only its AssociatedQuality
                // reference is replaced.
                requirement.AssociatedQuality = _qualityRepository.Get(requirement.AssociatedQuality.Id);
            }

            return bargain;
        }

        protected override Func<string, IEnumerable<Bargain>> Deserializer
        {
            get { return _serializationService.DeserializeBargains; }
        }

        protected override Func<BinaryReader, IEnumerable<Bargain>> DeserializerFromResources
        {
            get { return _serializationService.DeserializeBargainsFromResources; }
        }
    }
}
