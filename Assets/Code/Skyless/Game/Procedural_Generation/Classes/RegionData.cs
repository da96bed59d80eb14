/*
 * Authored ScriptableObject describing one region: its identity, world placement and radius, look,
 * exploration experience split over labels, combat music, and the scenes for its centre, inner and
 * outer areas. Region's constructor reads the WorldRegion, Radius, colour and experience fields
 * from it.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "RegionData", menuName = "Skyless Objects/Regions/New RegionData", order = 1)]
    public class RegionData : ScriptableObject
    {
        [UniqueIdentifier]
        public string Id;
        public Enums.WorldRegion WorldRegion;
        public string Name;
        public string Description;
        public bool Available;
        public bool DLCRegion;
        public Vector2 Position;
        public int Radius = 15000;
 
        
        public Material SkyboxMaterial;
        [ColorUsageAttribute(true,true)]
        public Color AmbientHdrColor;
        [Header("Exploration Xp Available")]
        public int ExplorationXP;
        /// <summary>
        /// Both label counts must be non-zero, because Region divides half of ExplorationXP by each
        /// of them.
        /// </summary>
        public int MajorLabels;
        public int MinorLabels;
        
        [Space(10)]
        public AudioClip[] CombatTracks;
        
        [Space(10)]
        public SceneData CenterSceneData;
        public SceneData[] InnerSceneData;
        public SceneData[] OuterSceneData;
        public string SkyboxScene;
        public string TutorialScene;
    }
}
