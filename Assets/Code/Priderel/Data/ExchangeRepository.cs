/*
 * Loads exchanges through the deserialization service. On hydration it replaces every quality a
 * shop refers to with the quality repository's instance for that Id. Shops, their availabilities
 * and their requirements are walked in nested loops, and nothing else on the exchange is resolved.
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
    public class ExchangeRepository : Repository<Exchange>, IExchangeRepository
    {
        private readonly IDeserializationService _serializationService;
        private readonly IQualityRepository _qualityRepository;

        public ExchangeRepository(IDeserializationService serializationService, ILogger logger, IQualityRepository qualityRepository) : base(logger)
        {
            _serializationService = serializationService;
            _qualityRepository = qualityRepository;
        }

        /// <summary>
        /// Key string that identifies exchanges in the string-based deserialization path.
        /// </summary>
        public override string Slug { get { return "exchanges"; } }

        /// <summary>
        /// Each availability must carry a non-null Quality and PurchaseQuality, and each shop
        /// requirement a non-null AssociatedQuality, because their Ids are read unchecked. Empty
        /// shop, availability or requirement lists simply skip their loop.
        /// </summary>
        protected override Exchange Hydrate(Exchange exchange)
        {
            foreach (var shop in exchange.Shops)
            {
                foreach (var availability in shop.Availabilities)
                {
                    availability.Quality = _qualityRepository.Get(availability.Quality.Id);
                    availability.PurchaseQuality = _qualityRepository.Get(availability.PurchaseQuality.Id);
                }

                foreach (var shopQrequiredment in shop.QualitiesRequired)
                {
                    shopQrequiredment.AssociatedQuality =
                        _qualityRepository.Get(shopQrequiredment.AssociatedQuality.Id);
                }
            }

            return exchange;
        }

        protected override Func<string, IEnumerable<Exchange>> Deserializer
        {
            get { return _serializationService.DeserializeExchanges; }
        }

        protected override Func<BinaryReader, IEnumerable<Exchange>> DeserializerFromResources
        {
            get { return _serializationService.DeserializeExchangesFromResources; }
        }
    }
}
