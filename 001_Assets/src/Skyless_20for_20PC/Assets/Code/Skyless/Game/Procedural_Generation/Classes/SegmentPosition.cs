/*
 * Serializable ring-and-index address of a segment: Ring selects an inner list of Region.Segments,
 * and Index selects the segment within that list.
 */
using System;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class SegmentPosition
    {
        public int Ring { get; set; }
        public int Index { get; set; }

        public SegmentPosition(int ring, int index)
        {
            Ring = ring;
            Index = index;
        }
        
    }
}
