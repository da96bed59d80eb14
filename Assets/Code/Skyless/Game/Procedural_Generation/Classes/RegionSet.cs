/*
 * Plain class grouping the scene libraries a region draws from: decorations, discoveries,
 * spectacles, and ports for core, inner and outer areas.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    public class RegionSceneData
    {

        // All Regions will have these
        public SceneLibrary DecorationsData;
        public SceneLibrary DiscoveriesData;
        public SceneLibrary SpectaclesData;
        public SceneLibrary CorePortsData;
        public SceneLibrary InnerPortsData;
        public SceneLibrary OuterPortsData;
    }
}
