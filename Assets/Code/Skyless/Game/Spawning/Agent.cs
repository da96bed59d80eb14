/*
 * Editor-creatable asset holding an agent's name, maximum population and prefab, listed under the
 * spawning menu.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    [CreateAssetMenu(fileName = "Agent", menuName = "Skyless Objects/Spawning/Agent", order = 3)]
    public class Agent : Spawnable
    {
        public string Name;
        public int MaximumPopulation;
        public GameObject Prefab;
    }

}
