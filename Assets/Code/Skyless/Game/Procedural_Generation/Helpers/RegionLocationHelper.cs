/*
 * Locates points relative to circular regions split into concentric rings, each ring cut into
 * equal angular segments taken from GeographyConstants. Every distance here is 2D to the region
 * centre, so z is ignored. GetOccupiedSegment picks the ring by radius and, outside the core, the
 * segment by angle. GetOccupiedSegments and GetNeighbours build on it by sampling probe points and
 * keeping the distinct results through SegmentPositionComparer.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers
{
    public static class RegionLocationHelper
    {
        public static Vector3 GetPositionInRegion(Vector3 pos, float deg, float length)
        {
            // Converts degrees to radians. For example, deg 90 and length 10 add (0, 10) to pos.
            float rad = deg * (float)System.Math.PI / 180;
            return pos + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad)) * length;
        }

        public static bool IsWithinRegion(this Vector3 pos, RegionData region, int threshold = 0)
        {
            float dis = Vector2.Distance(pos, region.Position);
            // The comparison is strict, and threshold shrinks the usable radius: radius 100 with
            // threshold 10 accepts distances below 90.
            if (dis + threshold < region.Radius)
            {
                return true;
            }
            return false;
        }

        public static RegionData GetRegion(this Vector3 pos, IEnumerable<RegionData> regions)
        {
            // First throws on an empty sequence. If no region contains pos, the first region is
            // returned; if several do, the last one wins.
            RegionData region = regions.First();
            foreach (RegionData r in regions)
            {
                if (IsWithinRegion(pos, r))
                {
                    region = r;
                }
            }
            return region;
        }

        public static RegionData FindNearestRegion(this Vector3 pos, IEnumerable<RegionData> regions)
        {
            IOrderedEnumerable<RegionData> regionList = regions.OrderBy(x => Vector2.Distance(pos, x.Position));
            // OrderBy is stable, so ties keep input order. An empty sequence yields the default
            // value.
            return regionList.FirstOrDefault();
        }

        public static SegmentPosition GetOccupiedSegment(this Vector3 pos, RegionData region)
        {
            RingPosition ring = GetRing(pos, region);
            if (ring == RingPosition.Core)
            {
                return new SegmentPosition(0, 0);
            }

            return GetSegment(pos, region);
        }

        public static IEnumerable<SegmentPosition> GetOccupiedSegments(this Vector3 pos, RegionData region, int threshold)
        {
            HashSet<SegmentPosition> segments = new HashSet<SegmentPosition>(new SegmentPositionComparer());
            // Probes eight points at 45° steps on a circle of radius threshold around pos. Pos
            // itself is not sampled, and threshold 0 yields a single segment.
            for (int i = 0; i < 8; i++)
            {
                int deg = 45 * i;
                var tempPos = pos + new Vector3(threshold * Mathf.Cos(deg * (float)System.Math.PI / 180), threshold * Mathf.Sin(deg * (float)System.Math.PI / 180));
                segments.Add(GetOccupiedSegment(tempPos, region));
            }
            return segments;
        }

        private static SegmentPosition GetSegment(Vector3 pos, RegionData region)
        {
            int lastRing = GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings.Length - 1;
            float dis = Vector2.Distance(pos, region.Position);
            // Scanning from the last ring down, every ring whose radius exceeds the distance
            // overwrites lastRing, so the scan ends at the innermost such ring. Radii 10, 50, 100
            // with distance 30 give ring 1. Beyond the outer radius, the last ring stays.
            for (int i = GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings.Length - 1; i >= 0; i--)
            {
                if (GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[i].Radius > dis)
                {
                    lastRing = i;
                }
            }
            float degree = GeometryHelper.CalculateAngleFromOrigin(pos, region.Position);
            int step = 360 / GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[lastRing].Segments;
            // With 8 segments, step is 45. An angle of 90 becomes -22, then 338; that falls in the
            // last range and wraps to segment 0. An angle of 135 becomes 23 and gives segment 1.
            degree -= 90;
            degree -= (step / 2);
            if (degree < 0)
            {
                degree = 360 + degree;
            }
            int segIndex = 0;
            // Ranges are inclusive at both ends and later matches win, so a boundary value goes to
            // the higher segment. When 360 is not divisible by Segments, a degree above step times
            // Segments matches nothing and leaves 0.
            for (int i = 0; i < GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[lastRing].Segments; i++)
            {
                if (IsBetween(degree, step * i, step * (i + 1)))
                {
                    segIndex = i + 1;
                }
            }
            // Matching the last range gives Segments, which wraps to segment 0.
            if (segIndex >= GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[lastRing].Segments)
            {
                segIndex = 0;
            }
            return new SegmentPosition(lastRing, segIndex);
        }

        private static RingPosition GetRing(Vector3 pos, RegionData region)
        {
            int lastRingPosition = GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings.Length - 1;
            float dis = Vector2.Distance(pos, region.Position);

            for (int i = GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings.Length - 1; i >= 0; i--)
            {
                if (GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[i].Radius > dis)
                {
                    lastRingPosition = i;
                }
            }

            // Uses the same scan as GetSegment. Ring indexes above 2 produce values with no named
            // member.
            return (RingPosition)lastRingPosition;
        }

        public static IEnumerable<SegmentPosition> GetNeighbours(this SegmentPosition segment, RegionData region)
        {
            HashSet<SegmentPosition> segments = new HashSet<SegmentPosition>(new SegmentPositionComparer());
            if (segment.Ring == 0)
            {
                for (int i = 0; i < GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[segment.Ring].Segments; i++)
                {

                }
            }
            else
            {
                List<Vector3> points = new List<Vector3>();
                int angle = 360 / GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[segment.Ring].Segments;
                float distance = (GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[segment.Ring].Radius - GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[segment.Ring - 1].Radius);
                // This is the midpoint radius of the ring's band. With radii 10, 50, 100 and ring
                // 2, distance is 50 and centerDis is 75.
                float centerDis = GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[segment.Ring - 1].Radius + distance / 2;
                float centerActual = (angle * segment.Index);

                // Quaternion.Euler about z rotates the up vector. The first two probes sit
                // mid-band, one segment to either side. The last two sit one band-width further in
                // (25 in the example above) and half a segment to either side. Probes landing in
                // the same segment collapse in the set.
                points.Add((Vector3)region.Position + (Quaternion.Euler(0, 0, centerActual + angle) * new Vector3(0, centerDis)));
                points.Add((Vector3)region.Position + (Quaternion.Euler(0, 0, centerActual - angle) * new Vector3(0, centerDis)));
                points.Add((Vector3)region.Position + (Quaternion.Euler(0, 0, centerActual + angle / 2) * new Vector3(0, centerDis - distance)));
                points.Add((Vector3)region.Position + (Quaternion.Euler(0, 0, centerActual - angle / 2) * new Vector3(0, centerDis - distance)));

                foreach (Vector3 p in points)
                {
                    segments.Add(GetOccupiedSegment(p, region));
                }
            }
            return segments;
        }

        private static bool IsBetween(this float value, float lower, float upper) => value >= lower && value <= upper;
    }
}
