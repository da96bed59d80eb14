/*
 * Loads settings through the injected deserializers. In Hydrate, it replaces each setting's
 * Exchange with the instance the exchange repository returns for its Id, so that repository must
 * already answer Get for those Ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Data.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Priderel.Data {
    public class SettingRepository : RepositoryWithNameGet<Setting>, ISettingRepository {

        readonly IDeserializationService _serializationService;

        readonly IExchangeRepository _exchangeRepository;

        public SettingRepository(IDeserializationService serializationService, ILogger logger, IExchangeRepository exchangeRepository) : base(logger) {
            _serializationService = serializationService;

            _exchangeRepository = exchangeRepository;
        }


        /// <summary>
        /// Slug used for the settings resource and data files.
        /// </summary>
        public override string Slug => "settings";

        protected override Setting Hydrate(Setting setting) {
            
            
            // Settings without an exchange are left as they are. Otherwise whatever Get returns,
            // including null, replaces the reference.
            if (setting.Exchange != null) {
                setting.Exchange = _exchangeRepository.Get(setting.Exchange.Id);
            }

            return setting;
        }

        protected override System.Func<string, IEnumerable<Setting>> Deserializer => _serializationService.DeserializeSettings;
        protected override System.Func<BinaryReader, IEnumerable<Setting>> DeserializerFromResources => _serializationService.DeserializeSettingsFromResources;
    }
}
