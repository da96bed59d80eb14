/*
 * Authored ScriptableObject for one scene: audio, chart image, optional ambient colours, entrance
 * messages, and landmark and node-zone data cached from the scene's behaviour. UpdateLandmarks
 * rebuilds those caches from a SceneBehaviour, and SkylessScene later copies the colours and
 * landmark ids from here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Sirenix.OdinInspector;
using Sirenix.Utilities;


namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "SceneData", menuName = "Skyless Objects/Scenes/New SceneData", order = 0)]
    public class SceneData : ScriptableObject
    {
        [UniqueIdentifier]
        public string Id;
        public string SceneName;
        public AudioClip Music;
        public AudioClip Ambience;
        [Range(-60,0)]
        public float AmbienceVolumeDb;
        public Texture2D ChartImage;
        public bool HasAmbientColor;
        /// <summary>
        /// Odin shows AmbientColor only while HasAmbientColor is ticked, and treats AmbientHdrColor
        /// the same way.
        /// </summary>
        [ShowIf("HasAmbientColor", true)]
        public Color AmbientColor;
        public bool HasAmbientHdrColor;
        [ShowIf("HasAmbientHdrColor", true)]
        public Color AmbientHdrColor;
        
        public List<String> EntranceMessages = new List<String>();
        
        public List<LandmarkData> LandmarkDatas;
        public List<NodeZoneData> NodeZoneDatas;
        public List<LandmarkData> WarpGateDatas;
        
        [BoxGroup("Debug and chart")] public WorldRegion Region;
        [BoxGroup("Debug and chart")][ValueDropdown("numRings"),]
        public int RingNumber;

        /// <summary>
        /// Feeds the RingNumber dropdown with the rings configured for the selected Region.
        /// </summary>
        int[] numRings => GeographyConstants.GetRings(Region);
        

        
        #region Public Methods
        
        /// <summary>
        /// Rebuilds all three lists from scratch; each list must already exist, because Clear is
        /// called on it.
        /// </summary>
        public void UpdateLandmarks (SceneBehaviour sceneBehaviour)

            {
                LandmarkDatas.Clear ();
                WarpGateDatas.Clear();
                foreach (var lm in sceneBehaviour.Landmarks)
                {
                    LandmarkData data = new LandmarkData (lm);
                    // A warp gate goes into both WarpGateDatas and LandmarkDatas as the same
                    // object.
                    if (!string.IsNullOrEmpty(data.WarpTo))
                    {
                        WarpGateDatas.Add(data);
                    }
                    
                    LandmarkDatas.Add (data);
                    
                }

                // Node zones are built only after LandmarkDatas is complete, because each zone is
                // filled by testing every stored landmark position against its 2D collider. A
                // landmark that lies inside several zones is listed in each of them.
                NodeZoneDatas.Clear();

                foreach (var nodezone in sceneBehaviour.NodeZones)
                {
                    NodeZoneData data = new NodeZoneData();
                    data.landMarks = new List<LandmarkData>();
                    // The zone's tag array is shared by reference, not copied.
                    data.tags = nodezone.Tags;
                    foreach (var lmData in LandmarkDatas)
                    {
                        if (nodezone.Collider2D.OverlapPoint(lmData.LocalPosition))
                        {
                            data.landMarks.Add(lmData);
                        }
                    }
                    
                    NodeZoneDatas.Add(data);
                }

            }

        #endregion
    }
}
