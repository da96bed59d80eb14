/*
 * Serves the level table stored in this asset; the property is an explicit interface member, so it
 * is reachable only through ILevelProgression.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    [CreateAssetMenu(fileName = "Skyless Level Progression", menuName = "Skyless Objects/Level Progression")]
    public class LevelProgression : ScriptableObject, ILevelProgression
    {
        [SerializeField] private LevelProperties[] _levels;

        LevelProperties[] ILevelProgression.LevelProgression
        {
            get { return _levels; }
        }
    }
}
