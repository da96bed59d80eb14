/*
 * Edits a spawn group's quality requirements, keyed by quality id. Adding a quality that is
 * already listed overwrites its level bounds rather than adding a duplicate, and removing a
 * quality drops every entry for it.
 */
using System.Linq;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public abstract partial class NodeZoneSpawner
    {
        public partial class SpawnGroup
        {
            public void AddQualityRequired(Quality q, int? minLevel, int? maxLevel)
            {
                var found = QualitiesRequired.FirstOrDefault(x => x.QualityId == q.Id);
                if (found == null)
                {
                    QualitiesRequired.Add(new EditableQualityRequirement(q.Id, minLevel, maxLevel));
                }
                else
                {
                    // An existing entry stores its bounds through Denormalise, whereas a new entry
                    // receives the nullable values unchanged in its constructor.
                    found.MinLevel = EditableQualityRequirement.Denormalise(minLevel);
                    found.MaxLevel = EditableQualityRequirement.Denormalise(maxLevel);
                }
            }

            public void RemoveQualityRequired(Quality q)
            {
                QualitiesRequired.RemoveAll(x => x.QualityId == q.Id);
            }
        }
    }
}
