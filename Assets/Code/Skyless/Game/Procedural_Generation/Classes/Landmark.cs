/*
 * Serializable per-instance landmark state: an id plus discovery, darkness and scouting flags. It
 * is built either from authored LandmarkData or from a live LandmarkBehaviour.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class Landmark
    {
        public string InstanceId;
        public bool IsDiscovered;
        public bool IsDark;
        public bool IsAccuratelyScouted;

        public Landmark()
        {
            
        }
        
        /// <summary>
        /// Copies only the id, so all flags start false.
        /// </summary>
        public Landmark(LandmarkData landmark)
        {
            InstanceId = landmark.ID;
        }
        
        public Landmark(LandmarkBehaviour landmarkBehaviour)
        {
            InstanceId = landmarkBehaviour.InstanceId;
            // Takes the behaviour's discovery value at the moment of construction.
            IsDiscovered = landmarkBehaviour.IsDiscovered.Value;
        }
    }
}
