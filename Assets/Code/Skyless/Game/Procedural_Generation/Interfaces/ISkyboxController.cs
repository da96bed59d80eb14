/*
 * Receives a loaded SkyboxSceneBehaviour and offers a call that clears the skybox.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
    public interface ISkyboxController
    {
        void LoadedSkybox(SkyboxSceneBehaviour skybox);
        void ClearSkybox();
    }
}
