/*
 * Asset that lists region definitions in a single array and is created from the Skyless Objects
 * menu.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "RegionLibrary", menuName = "Skyless Objects/Regions/New Region Library", order = 1)]
    public class RegionLibrary : ScriptableObject
    {
        public RegionData[] SkylessRegions;
    }
}
