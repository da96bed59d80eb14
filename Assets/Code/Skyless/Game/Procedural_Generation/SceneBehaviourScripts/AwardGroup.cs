/*
 * A weighted award entry gated by quality requirements. Through IWeighted it reports Weighting as
 * its weight and itself as the item. It is open for a character when its editable requirements,
 * converted to quality requirements, are open for that character. Requirements can be changed only
 * through the list field.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Priderel.Core.Interfaces;
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Sirenix.OdinInspector;

using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    [System.Serializable]
    public class AwardGroup : IWeighted<AwardGroup>, IRequiresQualities
    {
        [Title("")] 
        [Range(1,50)]
        public int Weighting = 1;

        public List<EditableQualityRequirement> QualitiesRequired;
        public List<EditableQuality> AwardQualities = new List<EditableQuality>();
        public string AmbientMessage = string.Empty;

        public List<GameObject> AgentsToSpawn;
        [ShowIf("SpawnAgents")] public float SpawnRadius;
        [ShowIf("SpawnAgents")] public int InitalPlayerWrath;

        public int Weight => Weighting;
        public AwardGroup Item => this;

        /// <summary>
        /// The Odin ShowIf attributes use this to show spawn radius and initial wrath only when
        /// agents are listed.
        /// </summary>
        private bool SpawnAgents()
        {
            return AgentsToSpawn.Count != 0;
        }

        public bool OpenFor(IPossessesQualities c)
        {
            return ((IRequiresQualities)this).QualitiesRequired.OpenFor(c);
        }

        /// <summary>
        /// Converts on each enumeration, so later edits to QualitiesRequired are picked up.
        /// </summary>
        IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired => QualitiesRequired.Select(x => x.AsQRequirement());
        public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
        {
            throw new System.NotSupportedException();
        }

        public void RemoveQualityRequired(Quality q)
        {
            throw new System.NotSupportedException();
        }
    }
}
