/*
 * Read access to world data: every RegionData, one region or scene, and a region string found by
 * id. It also gives three int experience amounts per Region: exploration, major label and minor
 * label.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
    public interface IWorldDataRepository
    {
        RegionData[] GetAllRegions();
        RegionData GetRegion(Region crd);
        SceneData GetScene(SkylessScene scene);
        string GetRegionById(string regionId);
        int ReturnExplorationExpForRegion(Region region);
        int ReturnMajorLabelExpForRegion(Region region);
        int ReturnMinorLabelExpForRegion(Region region);
    }
}
