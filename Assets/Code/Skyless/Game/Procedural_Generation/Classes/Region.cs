/*
 * Serializable runtime region built from a RegionData. It holds a jagged list of Segments laid out
 * ring by ring from the dimensions configured for the world region, a square fog grid stored flat,
 * and experience values per label. The colour and experience fields are excluded from JSON, so
 * after deserialization they keep their default values.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class Region
    {
        public string Id;
        public List<List<Segment>> Segments;
        public List<bool> FogBools;
        public int FogTiles;
        public WorldRegion WorldRegion;
        [Newtonsoft.Json.JsonIgnore]
        public Color AmbientHdrColor;
        
        [Newtonsoft.Json.JsonIgnore]
        public int RegionExplorationExp;
        [Newtonsoft.Json.JsonIgnore]
        public int MinorLabelExp;
        [Newtonsoft.Json.JsonIgnore]
        public int MajorLabelExp;
        

        public Region()
        {
            
        }

        public Region(RegionData region, IConfiguration configuration)
        {
            Id = region.Id;
            this.WorldRegion = region.WorldRegion;
            Segments = new List<List<Segment>>();
            AmbientHdrColor = region.AmbientHdrColor;

            // Ring i receives ring.Segments segments; each is tagged with position (i, j) and
            // holds a reference back to this region.
            for (int i = 0; i < GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings.Length; i++)
            {
                var ring = GeographyConstants.GetRegionDimentions(region.WorldRegion).Rings[i];
                Segments.Add(new List<Segment>());
                
                for (int j = 0; j < ring.Segments; j++)
                {
                    var pos = new SegmentPosition(i, j);
                    var newSegment = new Segment(this, pos);
                    
                    Segments[i].Add(newSegment);
                } 
            }
            
            // Counts tiles across the region's diameter, truncated to an int. For example, radius
            // 15000 with a tile width of 500 gives 30000 / 500 = 60 tiles per side, so 3600
            // entries.
            FogTiles = (int) ((region.Radius*2f) / configuration.FogMaskTileWidth);
            FogBools = new List<bool>(FogTiles * FogTiles);

            // Entries are appended row by row, so the cell at row i, column j sits at index i *
            // FogTiles + j.
            for (int i = 0; i < FogTiles; i++)
            {
                for (int j = 0; j < FogTiles; j++)
                {
                    int centerX = j - (FogTiles / 2);
                    int centerY = i - (FogTiles / 2);
                    

                    // Tests whether the cell lies outside a circle of radius FogTiles / 2 around
                    // the grid centre, using integer halves throughout.
                    if (centerX * centerX + centerY * centerY > FogTiles / 2 * (FogTiles / 2))
                    {
                        FogBools.Add(true);
                    }
                    else
                    {
                        FogBools.Add(true);
                    }
                }
            }
            
            RegionExplorationExp = region.ExplorationXP;
            // Half the exploration XP (by integer division) is split over the label count and
            // rounded up. For example, ExplorationXP 101 with 4 minor labels gives 50 / 4 = 12.5,
            // which becomes 13. A label count of zero throws DivideByZeroException.
            MinorLabelExp = (int)Math.Ceiling((decimal) (region.ExplorationXP/2) / region.MinorLabels);
            MajorLabelExp = (int)Math.Ceiling((decimal) (region.ExplorationXP/2) / region.MajorLabels);
           
        }

        public List<Segment> GetOutermostSegments()
        {
            // The last ring is treated as the outermost; this throws if the region has no rings.
            return Segments[Segments.Count - 1];
        }

        

        public List<Segment> GetSegmentsForRing(RingPosition ringPos)
        {
            // The RingPosition value is used directly as the ring index.
            return Segments[(int)ringPos];
            
        }

        /// <summary>
        /// Flattens the rings in order, keeping each ring's segment order.
        /// </summary>
        public List<Segment> SegmentList()
        {
            List<Segment> segmentList = new List<Segment>();
            foreach (List<Segment> ring in Segments)
            {
                segmentList.AddRange(ring);
            }

            return segmentList;
        }
    }
}
