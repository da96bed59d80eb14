/*
 * Serializable world state holding the generated regions, the player's current region and segment,
 * and 2D geometry tests for sector membership. The current location is stored as a region id plus
 * a SegmentPosition. The getters resolve it by searching Regions by Id and then indexing that
 * region's ring lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class GeneratedWorld
    {
        public List<Region> Regions;
        public string CurrentRegionId;
        public string CurrentPortId;
        public string LocationName;

        public SegmentPosition CurrentSegmentPosition;

        public GeneratedWorld()
        {
            Regions = new List<Region>();
        }
 
        /// <summary>
        /// Returns true when v2 lies clockwise of v1, meaning their 2D cross product is negative.
        /// For example, v1 (1,0) and v2 (0,-1) give 1 &gt; 0.
        /// </summary>
        public bool AreClockwise(Vector2 v1, Vector2 v2) {
            return -v1.x * v2.y + v1.y * v2.x > 0;
        }

        /// <summary>
        /// Compares the squared length against radius squared, so a point exactly on the boundary
        /// counts as inside.
        /// </summary>
        public bool IsWithinRadius(Vector2 v, int radius)
        {
            return (v.x * v.x + v.y * v.y <= Math.Pow(radius,2));
        }

        public Region AddRegion(RegionData region, IConfiguration configuration)
        {
            var newRegon = new Region(region, configuration);
            Regions.Add(newRegon);
            return newRegon;

        }
        
        /// <summary>
        /// index must already exist in Regions, or the assignment throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void OverwriteRegion(RegionData region, IConfiguration configuration, int index)
        {
            var newRegon = new Region(region, configuration);
            Regions[index] = newRegon;
        }

        /// <summary>
        /// The point, taken relative to center, must not lie clockwise of sectorStart, must lie
        /// clockwise of sectorEnd, and must be within radius. Example: start (1,0), end (0,1),
        /// point (1,1), center (0,0) and radius 2 give false, true and 2 &lt;= 4, so the point is
        /// inside.
        /// </summary>
        public bool IsInsideSector(Vector2 point, Vector2 center, Vector2 sectorStart, Vector2 sectorEnd,int radius) {
            Vector2 relPoint = point - center;
            
            return !AreClockwise(sectorStart, relPoint) && 
                   AreClockwise(sectorEnd, relPoint) && IsWithinRadius(relPoint,radius);
        }

        public void UpdateCharacterPosition(Segment segment)
        {
            //set our character position to the found segment.
            CurrentRegionId = segment.ParentRegion.Id;
            // Stores the segment's own SegmentPosition object rather than a copy, so later changes
            // to that object show here too.
            CurrentSegmentPosition = segment.Position;
            segment.Discovered = true;
        }

        public Region GetCurrentRegion()
        {
            try
            {
                // Returns null rather than throwing when no region matches. Only an exception
                // raised during the search, such as one from a region with a null Id, is
                // rewrapped.
                var region = Regions.FirstOrDefault(x => x.Id.Equals(CurrentRegionId));
                return region;
            }
            catch (Exception e)
            {
                throw new Exception("Could not find the corresponding region!");
            }
        }

        private Region GetRegionById(string id)
        {
            // As a side effect, the looked-up id becomes the current region, so
            // GetCharactersSavedSegment also moves the current region.
            CurrentRegionId = id;
            return GetCurrentRegion();
        }

        public Segment GetCurrentSegment()
        {
            
            Region region = GetCurrentRegion();
            // Throws if no region matches, or if Ring or Index falls outside the region's lists.
            return region.Segments[CurrentSegmentPosition.Ring][CurrentSegmentPosition.Index];
        }

        public Segment GetCharactersSavedSegment(string regionId, SegmentPosition charSegment)
        {
            Region region = GetRegionById(regionId);
            return region.Segments[charSegment.Ring][charSegment.Index];

        }

        


    }
}
