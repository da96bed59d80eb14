/*
 * Identifies a segment by ring and index within a region, with a comparer that treats two
 * positions as equal when both numbers match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    [System.Serializable]
    public class SegmentPosition
    {
        public int Ring;
        public int Index;

        public SegmentPosition(int ring, int index)
        {
            Ring = ring;
            Index = index;
        }

        public int GetHashCode()
        {
            // Packs the pair as Ring * 100 + Index; ring 2, index 5 gives 205. Values are distinct
            // while Index stays between 0 and 99.
            int hash = (Ring * 100 + Index).GetHashCode();
            return hash;
        }
    }

    class SegmentPositionComparer : IEqualityComparer<SegmentPosition>
    {
        public bool Equals(SegmentPosition b1, SegmentPosition b2)
        {
            // Two nulls are equal, and a single null is not.
            if (b2 == null && b1 == null)
            {
                return true;
            }
            else if (b1 == null | b2 == null)
            {
                return false;
            }
            else if (b1.Ring == b2.Ring && b1.Index == b2.Index)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public int GetHashCode(SegmentPosition bx)
        {
            // With an XOR hash, (1, 2) and (2, 1) both hash to 3, but Equals still tells them
            // apart.
            int hash = (bx.Ring ^ bx.Index).GetHashCode();
            return hash;
        }
    }
}
