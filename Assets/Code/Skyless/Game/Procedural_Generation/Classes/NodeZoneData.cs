/*
 * Serializable record of one node zone: its tags and the landmarks whose positions fall inside its
 * collider.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.AI;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class NodeZoneData
    {
        public ZoneTag[] tags;
        public List<LandmarkData> landMarks;
    }
}
