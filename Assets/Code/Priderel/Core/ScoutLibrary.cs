/*
 * Looks up a scout asset by QualityId in an editor-filled list.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;

namespace Priderel.Core
{
    [CreateAssetMenu(fileName = "ScoutLibrary", menuName = "Skyless Objects/Equipment/Scout/Scout Library", order = 12)]
    [Priderel.Core.Attributes.Serializable]
    public class ScoutLibrary : ScriptableObject, IScoutLibrary
    {
        public List<Scout> Scouts;

        public Scout GetByQualityId(int qualityId)
        {
            // Returns the first scout in list order with that id, or null when none matches; later
            // duplicates are never reached.
            return Scouts.FirstOrDefault(x => x.QualityId == qualityId);
        }
    }
}
