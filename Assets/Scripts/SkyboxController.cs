/*
 * Holds the last reported skybox behaviour so that ClearSkybox can unload the scene containing it.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkyboxController : ISkyboxController
{
    private SkyboxSceneBehaviour currentSkyboxSceneBehaviour;

    public void LoadedSkybox(SkyboxSceneBehaviour skybox)
    {
        currentSkyboxSceneBehaviour = skybox;
    }

    public void ClearSkybox()
    {
        if (currentSkyboxSceneBehaviour != null)
        {
            // The unload is only started here, and the reference is dropped without waiting for
            // it.
            SceneManager.UnloadSceneAsync(currentSkyboxSceneBehaviour.gameObject.scene);
        }

        currentSkyboxSceneBehaviour = null;
    }
}
