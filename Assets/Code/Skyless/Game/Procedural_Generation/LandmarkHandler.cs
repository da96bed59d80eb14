/*
 * Holds pending landmark placements in decoration, port, discovery and agent lists, plus a
 * reference to the LandmarkManager, which assigns itself and consumes the decoration list on
 * Awake. LandmarkInfo pairs a position with a sprite name and an optional major-port flag.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class LandmarkHandler
    {
        public List<LandmarkInfo> DecorationsAvailable;
        public List<LandmarkInfo> PortsAvailable;
        public List<LandmarkInfo> DiscoveryAvailable;
        public List<LandmarkInfo> AgentAvailable;

        public LandmarkManager DecoManager;

        LandmarkHandler()
        {
            DecorationsAvailable = new List<LandmarkInfo>();
            PortsAvailable = new List<LandmarkInfo>();
            DiscoveryAvailable = new List<LandmarkInfo>();
            AgentAvailable = new List<LandmarkInfo>();
        }

        public void ClearScenes()
        {
            // Replaces the lists rather than clearing them, so code still holding the old list
            // objects keeps their contents.
            DecorationsAvailable = new List<LandmarkInfo>();
            PortsAvailable = new List<LandmarkInfo>();
            DiscoveryAvailable = new List<LandmarkInfo>();
            AgentAvailable = new List<LandmarkInfo>();
        }
    }

    public class LandmarkInfo
    {
        public Vector3 Position;
        public string SpriteName;
        /// <summary>
        /// Stays false unless the three-argument constructor sets it.
        /// </summary>
        public bool IsMajorPort = false;
        
        public LandmarkInfo(Vector3 pos, string name)
        {
            Position = pos;
            SpriteName = name;
        }

        public LandmarkInfo(Vector3 pos, string name, bool isMajorPort)
        {
            Position = pos;
            SpriteName = name;
            IsMajorPort = isMajorPort;
        }
    }
}
