/*
 * Turns serialized prospect data into Prospect objects and links them into the object graph. The
 * string and BinaryReader deserializers come from the injected service. Hydrate then replaces each
 * referenced quality and the setting with the instance the quality and setting repositories return
 * for its Id, so those repositories must already answer Get for these Ids.
 */
using System.Collections.Generic;
using System.IO;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Data.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Skyless.Assets.Code.Priderel.Data {
    public class ProspectRepository : Repository<Prospect>, IProspectRepository {

        readonly IDeserializationService _serializationService;

        readonly IQualityRepository _qualityRepository;
        readonly ISettingRepository _settingRepository;

        public ProspectRepository(IDeserializationService serializationService, ILogger logger, IQualityRepository qualityRepository, ISettingRepository settingRepository) : base(logger) {
            _serializationService = serializationService;

            _qualityRepository = qualityRepository;
            _settingRepository = settingRepository;
        }


        /// <summary>
        /// RepositoryManager builds the resource path, the .bytes and .json file names and the
        /// resource dictionary key from this slug.
        /// </summary>
        public override string Slug => "prospects";


        protected override Prospect Hydrate(Prospect prospect) {
            
            
            // A prospect with no Request is returned as it is, so none of its references are
            // resolved, including those in its completions.
            if (prospect.Request == null) {
                return prospect;
            }

            foreach (var targetEntity in prospect.QualitiesRequired) {
                targetEntity.AssociatedQuality = _qualityRepository.Get(targetEntity.AssociatedQuality.Id);
            }

            foreach (var targetEntity in prospect.QualitiesAffected) {
                targetEntity.AssociatedQuality = _qualityRepository.Get(targetEntity.AssociatedQuality.Id);
            }

            // Setting is dereferenced without a null check, so a prospect that has a Request must
            // also carry a Setting.
            prospect.Setting = _settingRepository.Get(prospect.Setting.Id);
            prospect.Request = _qualityRepository.Get(prospect.Request.Id);

            foreach (var comp in prospect.Completions) {
                
                foreach (var effect in comp.QualitiesAffected) {
                    effect.AssociatedQuality = _qualityRepository.Get(effect.AssociatedQuality.Id);
                }
                foreach (var requirement in comp.QualitiesRequired) {
                    requirement.AssociatedQuality = _qualityRepository.Get(requirement.AssociatedQuality.Id);
                }

                // Links each completion back to the prospect that owns it.
                comp.Prospect = prospect;
            }
            
            return prospect;
        }


        protected override System.Func<string, IEnumerable<Prospect>> Deserializer => _serializationService.DeserializeProspects;
        protected override System.Func<BinaryReader, IEnumerable<Prospect>> DeserializerFromResources => _serializationService.DeserializeProspectsFromResources;
    }
}
