/*
 * On Start, additively loads the scene named in UISceneName unless a scene with that name is
 * already loaded. This lets the game and UI scenes run together without a second copy of the UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Skyless.Assets.Code.Skyless.Game.Setup
{
    public class Startup : MonoBehaviour
    {
        public string UISceneName;

        //Opens the UI and the game together
        private void Start()
        {
            if (!UISceneLoaded())
                SceneManager.LoadScene(UISceneName, LoadSceneMode.Additive);
        }

        private bool UISceneLoaded()
        {
            // Scans every loaded scene and compares names exactly.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                if (SceneManager.GetSceneAt(i).name == UISceneName)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
