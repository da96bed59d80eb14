/*
 * Builds a title scene, a UI scene and a region scene in code and runs them through the test
 * engine loop. It checks that the LandmarkManager in each scene is set on the one LandmarkHandler
 * bound in the UI scene. A region loaded later takes that place and places the decorations already
 * queued.
 */
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Setup;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class ZenjectTests
    {
        // Binds what the scenes of these tests need, in MasterInstaller's forms.
        private class LandmarkInstaller : MonoInstaller<LandmarkInstaller>
        {
            public override void InstallBindings()
            {
                Container.Bind<LandmarkHandler>().AsSingle();
                // NonLazy makes the AgentRoot object while the bindings are installed, so it
                // exists without being resolved; the test expects it in the UI scene.
                Container.Bind<AgentRoot>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            }
        }

        [Fact]
        public void SceneContextsInjectTheirScenesBeforeAwakeAndRegionScenesShareTheUiSingletons()
        {
            EngineLoop.Reset();
            LandmarkManager uiManager = null, regionManager = null;
            GameObject decorations = null;
            EngineLoop.RegisterScene("Title Screen", () => new GameObject("Startup").AddComponent<Startup>().UISceneName = "UI");
            EngineLoop.RegisterScene("UI", () =>
            {
                var context = new GameObject("SceneContext");
                context.AddComponent<LandmarkInstaller>();
                context.AddComponent<SceneContext>();
                uiManager = new GameObject("Landmarks").AddComponent<LandmarkManager>();
            });
            EngineLoop.RegisterScene("Region", () =>
            {
                var region = new GameObject("Region");
                // This context has no installer of its own, yet its LandmarkManager still ends up
                // set on the UI scene's handler.
                region.AddComponent<SceneContext>();
                regionManager = region.AddComponent<LandmarkManager>();
                regionManager.SceneObject = new GameObject("Deco");
                decorations = new GameObject("Decorations");
                regionManager.Decorations = decorations;
            });

            EngineLoop.LoadFirstScene("Title Screen");
            // After two frames the UI scene's SceneContext is the only one, so Single finds the
            // container that holds the handler.
            EngineLoop.RunFrames(2);
            var handler = Object.FindObjectsOfType<SceneContext>().Single().Container.Resolve<LandmarkHandler>();
            Assert.Same(uiManager, handler.DecoManager);
            Assert.Equal("UI", Object.FindObjectOfType<AgentRoot>().gameObject.scene.name);

            // A decoration queued before the region loads is placed by the region's manager: the
            // list empties and Decorations gets one child at (3, 4, 0).
            handler.DecorationsAvailable.Add(new LandmarkInfo(new Vector3(3f, 4f, 0f), "rock"));
            SceneManager.LoadScene("Region", LoadSceneMode.Additive);
            EngineLoop.RunFrames(1);

            Assert.Same(regionManager, handler.DecoManager);
            Assert.Empty(handler.DecorationsAvailable);
            Assert.Equal(1, decorations.transform.childCount);
            Assert.Equal(new Vector3(3f, 4f, 0f), decorations.transform.GetChild(0).position);
        }
    }
}
