using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    /// <summary>
    /// Used to load and unload asynchronous scenes which are currently active
    /// in the world.
    /// 
    /// Should be used ONLY by the world manager.
    /// </summary>
    public class SceneLoader : Interfaces.ISceneLoader
    {
        /// <summary>
        /// Injected by Zenject, so it is only set when the loader comes from the container; it is
        /// read when a loaded scene has a SkylessScene.
        /// </summary>
        [Zenject.Inject]
        MetaNodeGraph _metaNodeGraph;

        /// <summary>
        /// Static WorldManager field used for the manual inject method.
        /// </summary>
        static WorldManager _worldManager = null;

        /// <summary>
        /// Set in LoadScene and cleared in LoadSceneCallback, so only one additive load is in
        /// flight at a time.
        /// </summary>
        private bool _loadingScene;
        /// <summary>
        /// Counts scenes that have been fully placed; it is incremented only after a scene has been
        /// repositioned.
        /// </summary>
        private int _currentSceneCount;
        private int _toPlace;

        /// <summary>
        /// List of scenes that have currently been loaded by the scene loader.
        /// </summary>
        private List<Scene> _loadedScenes;

        /// <summary>
        /// List of scenes that are queued up to be loaded by the scene loader.
        /// </summary>
        private List<SceneLoadingModel> _scenesToLoad;

        /// <summary>
        /// A Callback field passed from the world manager to operate a loading
        /// bar until the scenes are loaded.
        /// </summary>
        private Action<float> _loadingCallback;

        /// <summary>
        /// Used when forward injecting the scene loader, to set the world manager
        /// member.
        /// </summary>
        /// <param name="worldManager">Any instance of the world manager.</param>
        public static void ManualInject(WorldManager worldManager)
        {
            // Static, so every SceneLoader instance shares it. Until it is set, loaded scenes skip
            // the player location update.
            _worldManager = worldManager;
        }

        /// <summary>
        /// Loads all scenes from the scenes left queued up from the previous
        /// coroutine as well as the next coroutine, then clears the previous
        /// backlog.
        /// 
        /// This ensures the loading scenes will update completely while
        /// it clears the backlog.
        /// </summary>
        /// <param name="scenesToLoad">
        /// List of all segments to be loaded containing both center and orbital
        /// scenes.
        /// </param>
        public void LoadSceneCollection(List<SceneLoadingModel> scenesToLoad, Action<float> callback)
        {
            _loadingCallback = callback;

            // With publishEveryYield true, LoadUpdate runs on every yield, so progress is reported
            // once per frame while loading.
            Observable.FromCoroutine(() => LoadMultipleScenes(scenesToLoad), true)
                .Subscribe((y) => LoadUpdate());
        }

        /// <summary>
        /// Queues up any scenes left that remain from a previous coroutine,
        /// ensuring the previous work order is completed before any new orders.
        /// </summary>
        private IEnumerator LoadMultipleScenes(List<SceneLoadingModel> scenesToLoad)
        {
            if (_scenesToLoad != null)
            {
                // Waits until the previous batch has finished before _scenesToLoad is replaced.
                // Pending callbacks still index into the old list.
                while (_currentSceneCount < _toPlace)
                {
                    Debug.Log("WAIT");
                    yield return null;
                }
            }

            _scenesToLoad = scenesToLoad;

            _toPlace = scenesToLoad.Count();
            _loadedScenes = new List<Scene>(_toPlace);

            _currentSceneCount = 0;

            // Subscribed before the first load so that no sceneLoaded event is missed, and
            // unsubscribed once the whole batch is counted.
            SceneManager.sceneLoaded += LoadSceneCallback;
            while (_currentSceneCount < _toPlace)
            {
                // Scenes load strictly in list order, one at a time, which keeps _loadedScenes
                // aligned index by index with _scenesToLoad.
                if (!_loadingScene)
                {
                    LoadScene(scenesToLoad[_currentSceneCount].SceneData);
                }

                yield return null;
            }

            SceneManager.sceneLoaded -= LoadSceneCallback;
        }

        /// <summary>
        /// Updates the loading bar until all the scenes are loaded.
        /// </summary>
        void LoadUpdate()
        {
            // For example, 3 of 4 placed gives 0.75. An empty batch never yields, so no progress
            // is reported for it.
            var percentDone = (float)_currentSceneCount / _toPlace;
            _loadingCallback(percentDone);
        }

        /// <summary>
        /// Callback called when each asynchronous work order is completely executed,
        /// which begins the process of the next coroutine.
        /// </summary>
        /// <param name="scene">
        /// The scene object of the scene that was loaded.
        /// </param>
        /// <param name="mode">The mode to load the scene, generally Additive.</param>
        private void LoadSceneCallback(Scene scene, LoadSceneMode mode)
        {
            _loadedScenes.Add(scene);
            
            // This index matches _scenesToLoad only because loads are serialized in list order.
            var index = _loadedScenes.IndexOf(scene);
            
            if (_scenesToLoad[index].SkylessScene != null)
            {
                RepositionScene(
                    scene,
                    _scenesToLoad[index].SkylessScene,
                    _scenesToLoad[index].Position,
                    _scenesToLoad[index].Rotation
                );

                _metaNodeGraph.Setup(_scenesToLoad[index].SkylessScene);
            }
            else
            {
                // Entries without a SkylessScene are treated as skybox scenes: only the first root
                // object with SkyboxSceneBehaviour is moved.
                SkyboxSceneBehaviour skyboxSceneBehaviour = null;

                foreach (var gameObject in scene.GetRootGameObjects())
                {
                    skyboxSceneBehaviour = gameObject.GetComponent<SkyboxSceneBehaviour>();
                    
                    if (skyboxSceneBehaviour != null)
                    {
                        break;
                    }
                }

                if (skyboxSceneBehaviour != null)
                {
                    // The Vector2 to Vector3 cast sets z to 0.
                    skyboxSceneBehaviour.transform.position = (Vector3)_scenesToLoad[index].Position;
                }
            }

            // Clearing the flag lets the coroutine start the next scene on its next frame.
            _loadingScene = false;

            if (_worldManager != null)
            {
                _worldManager.UpdatePlayerLocation();
            }
            
            // Incremented last so that IsLoading and the coroutine loop count a scene only once it
            // is positioned.
            _currentSceneCount++;
        }

        /// <summary>
        /// Loads the scene in based on the Scene Data (sd).
        /// </summary>
        private void LoadScene(SceneData sd)
        {
            _loadingScene = true;
            SceneManager.LoadSceneAsync(sd.SceneName, LoadSceneMode.Additive);
        }

        /// <summary>
        /// When a scene is loaded in, repositions them based on the intended
        /// placement in the region.
        /// </summary>
        /// <param name="scene">
        /// The scene object from the generic list of loaded additive scenes.
        /// </param>
        /// <param name="skylessScene">
        /// A skylessScene corresponding to the scene object, which has all the
        /// additional generation meta data.
        /// </param>
        /// <param name="position">Intended position to orient the scene.</param>
        /// <param name="rotation">Intended rotation to orient the scene.</param>
        void RepositionScene(Scene scene, SkylessScene skylessScene, Vector2 position, float rotation)
        {
            SceneBehaviourScripts.SceneBehaviour sceneBehaviour = null;

            foreach (GameObject gameObject in scene.GetRootGameObjects())
            {
                sceneBehaviour = gameObject.GetComponent<SceneBehaviourScripts.SceneBehaviour>();
                if (sceneBehaviour != null)
                {
                    break;
                }
            }

            if (sceneBehaviour == null)
            {
                // If no root object carries a SceneBehaviour, the scene stays where it loaded and
                // gets no data handover.
                return;
            }

            Transform sceneTransform = sceneBehaviour.GetComponent<Transform>();
            sceneTransform.position = new Vector3(position.x, position.y);
            // The rotation is in degrees around the z axis only.
            sceneTransform.eulerAngles = new Vector3(0, 0, rotation);

            sceneBehaviour.SceneDataHandover(skylessScene);
            skylessScene.AssignScriptInstance(sceneBehaviour);
        }

        public bool IsLoading()
        {
            // Returns false before any batch has started, since both counters are 0.
            return _currentSceneCount < _toPlace;
        }
    }
}
