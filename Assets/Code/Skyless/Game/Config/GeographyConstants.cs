/*
 * Gives each world region a fixed ring layout: a list of rings, each with a radius and a segment
 * count, from which callers get ring indices, radii and the angle one segment spans. BlueKingdom
 * uses the two-ring layout and every other region uses the three-ring one; both layouts are shared
 * static instances.
 */
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    public static class GeographyConstants
    {
        public class RingDimensions
        {
            public RingDimensions(float radius, int segments)
            {
                Radius = radius;
                Segments = segments;
            }

            public float Radius { get; private set; }

            public int Segments { get; private set; }
        }

        public class RegionDimensions
        {
            public RegionDimensions(params RingDimensions[] rings)
            {
                Rings = rings;
            }

            public RingDimensions[] Rings { get; private set; }
        }

        private static readonly RegionDimensions ThreeRings = new RegionDimensions(
            new RingDimensions(5000f, 1),
            new RingDimensions(10000f, 4),
            new RingDimensions(15000f, 8));

        private static readonly RegionDimensions TwoRings = new RegionDimensions(
            new RingDimensions(5000f, 1),
            new RingDimensions(10000f, 4));

        public static RegionDimensions GetRegionDimentions(WorldRegion region)
        {
            return region == WorldRegion.BlueKingdom ? TwoRings : ThreeRings;
        }

        public static int[] GetRings(WorldRegion region)
        {
            // Yields 0..n-1 for the region's n rings, so [0, 1] for BlueKingdom and [0, 1, 2]
            // otherwise. WorldGenerator compares this length with a saved region's segment count.
            return Enumerable.Range(0, GetRegionDimentions(region).Rings.Length).ToArray();
        }

        public static float GetRingRadius(WorldRegion region, int ring)
        {
            // ring must be a valid index for the region; ring 2 in BlueKingdom throws
            // IndexOutOfRangeException.
            return GetRegionDimentions(region).Rings[ring].Radius;
        }

        public static float GetSegmentArc(WorldRegion region, int ring)
        {
            // Divides the full circle by the ring's segment count: ring 0 gives 360, ring 1 gives
            // 90 and ring 2 gives 45 degrees.
            return 360f / GetRegionDimentions(region).Rings[ring].Segments;
        }
    }
}
