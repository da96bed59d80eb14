/*
 * Serves region and scene records from the configured base-game region list, which is fetched once
 * and reused by every lookup. Regions are matched by id, and GetRegion throws when none matches,
 * so the experience helpers built on it throw too. Scene lookup gathers a region's center, inner
 * and outer scene data into one list and picks the entry whose id equals the scene's. In playtest
 * mode the region is found from the scene id itself rather than from the scene's parent segment.
 */
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using System;
using UnityEngine;
using System.Linq;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class WorldDataRepository : IWorldDataRepository
    {
        [Inject]
        private IGameState _gameState;

        public WorldDataRepository(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        private readonly IConfiguration _configuration;

        private RegionData[] _allRegions;

        public RegionData[] GetAllRegions()
        {
            // Configuration is read only while the cache is null, so a null from configuration is
            // asked for again on the next call.
            if (_allRegions == null)
                _allRegions = _configuration.BaseGameRegions;
            return _allRegions;
        }

        public RegionData GetRegion(Region crd)
        {
            var allRegions = GetAllRegions();
            // A missing id is treated as data that no longer exists, and it raises an exception
            // instead of returning null.
            var region = allRegions.FirstOrDefault(x => x.Id.Equals(crd.Id));
            if (region == null)
            {
                throw new Exception("WARNING! Attempted to load a region for a character that no longer exists in the Region Data file.");
            }
            return region;
        }

        /// <summary>
        /// Function used when we're pulling scene data from region data that may be the midway or outer region.
        /// </summary>
        RegionData GetRegionThatContainsSegmentId(string segmentId)
        {
            var allRegions = GetAllRegions();

            // The search runs center scene, then inner scenes, then outer scenes, so an id at more
            // than one level resolves to the first region found in that order.
            var region = allRegions.FirstOrDefault(x => x.CenterSceneData.Id == segmentId);

            if (region == null)
            {
                region = allRegions.Where(x => x.InnerSceneData.Length > 0).FirstOrDefault(x => x.InnerSceneData.Any(y => y.Id == segmentId));
            }

            if (region == null)
            {
                region = allRegions.Where(x => x.OuterSceneData.Length > 0).FirstOrDefault(x => x.OuterSceneData.Any(j => j.Id == segmentId));
            }

            if (region == null)
            {
                return null;
            }

            return region;
        }

        public string GetRegionById(string regionId)
        {
            var allRegions = GetAllRegions();
            // The region's display name is returned, with a fixed label instead of an exception
            // when no id matches.
            var region = allRegions.FirstOrDefault(x => x.Id.Equals(regionId));

            if (region == null)
                return "Unknown Region";

            return region.Name;
        }

        public int ReturnExplorationExpForRegion(Region region)
        {
            return GetRegion(region).ExplorationXP;
        }

        public int ReturnMajorLabelExpForRegion(Region region)
        {
            RegionData regionData = GetRegion(region);

            // The halving is integer division before the decimal cast: with ExplorationXP 101 and
            // MajorLabels 4 this gives 50, then 12.5, rounded up to 13. A MajorLabels of zero
            // makes the decimal division throw.
            int expForMajorLabel = (int)Math.Ceiling(((decimal)(regionData.ExplorationXP / 2) / regionData.MajorLabels));
            
            return expForMajorLabel;
        }

        public int ReturnMinorLabelExpForRegion(Region region)
        {
            RegionData regionData = GetRegion(region);

            int expForMinorLabel = (int)Math.Ceiling(((decimal)(regionData.ExplorationXP / 2) / regionData.MinorLabels));

            return expForMinorLabel;
        }

        public SceneData GetScene(SkylessScene scene)
        {
            if (scene.ParentSegment == null)
            {
                Debug.Log("Parent segment is null on scene: " + scene.Name);
            }


            // Playtest mode searches every region by scene id, while normal mode reaches the
            // region through ParentSegment.
            var allScenesInSegment = _gameState.PlayTestMode ? PlaytestGetAllScenesForSegment(scene.Id) : GetAllScenesForSegment(scene.ParentSegment);
            var sceneData = allScenesInSegment.FirstOrDefault(x => x.Id.Equals(scene.Id));

            if (sceneData == null)
            {
                Debug.Log("ERROR: Could not find matching scene called " + scene.Name);
            }

            return sceneData;
        }

        private System.Collections.Generic.IEnumerable<SceneData> GetAllScenesForSegment(Segment segment)
        {
            var region = GetRegion(segment.ParentRegion);

            var all = new System.Collections.Generic.List<SceneData>();
            all.Add(region.CenterSceneData);
            all.AddRange(region.InnerSceneData);
            all.AddRange(region.OuterSceneData);

            return all;
        }

        System.Collections.Generic.IEnumerable<SceneData> PlaytestGetAllScenesForSegment(string segmentId)
        {
            var region = GetRegionThatContainsSegmentId(segmentId);

            var all = new System.Collections.Generic.List<SceneData>();

            // When no region owns the id, the list comes back empty, so GetScene logs and returns
            // null.
            if(region == null)
            {
                Debug.Log("Region Data Null, ignore if in playtest mode.");
                return all;
            }


            all.Add(region.CenterSceneData);
            all.AddRange(region.InnerSceneData);
            all.AddRange(region.OuterSceneData);

            return all;
        }
    }
}
