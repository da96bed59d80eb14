/*
 * Loads qualities and resolves the references between them. Hydrate looks up each referenced
 * quality by Id through this repository's own Get, so the result depends on which qualities Get
 * can already return.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Data.BaseClasses;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Priderel.Data {
    public class QualityRepository : RepositoryWithNameGet<Quality>, IQualityRepository {

        readonly IDeserializationService _serializationService;

        public QualityRepository(IDeserializationService serializationService, ILogger logger) : base(logger) {
            _serializationService = serializationService;
        }


        /// <summary>
        /// Slug that RepositoryManager uses to name the qualities resource and data files.
        /// </summary>
        public override string Slug => "qualities";
        
        protected override Quality Hydrate(Quality quality) {

            foreach (var cItem in quality.Enhancements) {
                // An enhancement whose Id makes Get return null keeps its original object. Entries
                // in the possessed list below take whatever Get returns, including null.
                var res = Get(cItem.AssociatedQuality.Id);
                if (res != null) {
                    cItem.AssociatedQuality = res;
                }
            }

            foreach (var cItem in quality.QualitiesPossessedList) {
                var res = Get(cItem.AssociatedQuality.Id);
                cItem.AssociatedQuality = res;
            }
            
            // Slot and parent links are resolved only when present, and a null link stays null.
            if (quality.AssignToSlot != null) {
                quality.AssignToSlot = Get(quality.AssignToSlot.Id);
            }
            
            if (quality.ParentQuality != null) {
                quality.ParentQuality = Get(quality.ParentQuality.Id);
            }

            return quality;
        }


        protected override Func<string, IEnumerable<Quality>> Deserializer => _serializationService.DeserializeQualities;
        protected override Func<BinaryReader, IEnumerable<Quality>> DeserializerFromResources => _serializationService.DeserializeQualitiesFromResources;
    }
}
