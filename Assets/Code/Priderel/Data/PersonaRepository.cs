/*
 * Loads personas through the deserialization service. It hydrates each persona by replacing its
 * setting, and the qualities in its effects and requirements, with the instances held by the
 * setting and quality repositories. Those two injected repositories are read only inside Hydrate.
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
    public class PersonaRepository : Repository<Persona>, IPersonaRepository
    {
        private readonly IDeserializationService _serializationService;

        private readonly ISettingRepository _settingRepository;

        private readonly IQualityRepository _qualityRepository;

        public PersonaRepository(IDeserializationService serializationService
            , ILogger logger
            , ISettingRepository settingRepository
            , IQualityRepository qualityRepository) : base(logger)
        {
            _serializationService = serializationService;
            _settingRepository = settingRepository;
            _qualityRepository = qualityRepository;
        }

        /// <summary>
        /// Key string that identifies personas in the string-based deserialization path.
        /// </summary>
        public override string Slug { get { return "personas"; } }

        /// <summary>
        /// Setting is required here: unlike in events, it is not null-checked, so a persona without
        /// a setting makes this throw. Effects are resolved before requirements, and each entry
        /// must have a non-null AssociatedQuality.
        /// </summary>
        protected override Persona Hydrate(Persona persona)
        {
            persona.Setting = _settingRepository.Get(persona.Setting.Id);

            foreach (var qualityAffected in persona.QualitiesAffected)
            {
                qualityAffected.AssociatedQuality =
                    _qualityRepository.Get(qualityAffected.AssociatedQuality.Id);
            }

            foreach (var qualityRequirement in persona.QualitiesRequired)
            {
                qualityRequirement.AssociatedQuality =
                    _qualityRepository.Get(qualityRequirement.AssociatedQuality.Id);
            }
            return persona;
        }

        protected override Func<string, IEnumerable<Persona>> Deserializer
        {
            get { return _serializationService.DeserializePersonae; }
        }

        protected override Func<BinaryReader, IEnumerable<Persona>> DeserializerFromResources
        {
            get { return _serializationService.DeserializePersonaeFromResources; }
        }

        public IList<Persona> GetByWorld(World world)
        {
            throw new NotImplementedException();
        }
    }
}
