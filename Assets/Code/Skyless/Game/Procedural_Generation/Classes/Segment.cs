/*
 * Serializable cell of a region's ring grid. It holds its parent region, its ring and index, one
 * SkylessScene slot and a discovered flag.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class Segment
    {
        public Region ParentRegion;
        public SegmentPosition Position;
        public SkylessScene SkylessScene;
        public bool Discovered;
        public Segment()
        {
            
        }
        public Segment(Region parent, SegmentPosition position) {
            ParentRegion = parent;
            Position = position;
        }
        public void Clear() {

        }

        /// <summary>
        /// Replaces any scene already assigned to this segment.
        /// </summary>
        public void AddScene(SkylessScene scene) {
            SkylessScene = scene;
        }

        /// <summary>
        /// The rotation is the index times the ring's arc from GeographyConstants; for example,
        /// index 3 in a ring whose arc is 30 gives 90.
        /// </summary>
        public float GetRotation()
        {
            float arc = GeographyConstants.GetSegmentArc(ParentRegion.WorldRegion, Position.Ring);
            return Position.Index * arc;
        }

        
    }
}
