using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public partial class WorldGenerator
    {
        /// <summary>
        /// Brings a saved world in line with the region data: regions added since the save are generated,
        /// regions whose ring layout changed are regenerated, and a lost current region falls back to the first core segment.
        /// </summary>
        public void ValidateWorldData(GeneratedWorld world)
        {
            var regions = _worldDataRepository.GetAllRegions();

            foreach (var regionData in regions)
            {
                // Regions are matched by Id, so a region missing from the save is added and
                // generated.
                int index = world.Regions.FindIndex(x => x.Id == regionData.Id);
                if (index < 0)
                {
                    GenerateRegion(world.AddRegion(regionData, _configuration));
                }
                else if (world.Regions[index].Segments == null
                         || world.Regions[index].Segments.Count != GeographyConstants.GetRings(regionData.WorldRegion).Length)
                {
                    world.OverwriteRegion(regionData, _configuration, index);
                    GenerateRegion(world.Regions[index]);
                    if (world.CurrentRegionId == regionData.Id)
                    {
                        world.CurrentSegmentPosition = new SegmentPosition(0, 0);
                    }
                }
            }

            // This check runs after the loop, so it also covers a current region whose data no
            // longer exists.
            if (world.Regions.All(x => x.Id != world.CurrentRegionId))
            {
                world.CurrentRegionId = regions.First().Id;
                world.CurrentSegmentPosition = new SegmentPosition(0, 0);
            }
        }
    }
}
