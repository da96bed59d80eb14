/*
 * Unity asset, created from the Skyless Objects menu, holding a session character's name, region
 * and XP, with no behaviour of its own.
 */
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Game.Data;
using UnityEngine;


namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [CreateAssetMenu(fileName = "Session Character", menuName = "Skyless Objects/Character/Session Character", order = 8)]
    public class SessionCharacterData : ScriptableObject
    {
        public string Name;
        public RegionData Region;
        public int XP;
    }
}
