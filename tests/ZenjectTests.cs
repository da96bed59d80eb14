using System.IO;
using System.Linq;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Pools;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Audio.Services;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Setup;
using UnityEngine;
using UnityEngine.Audio;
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
                region.AddComponent<SceneContext>();
                regionManager = region.AddComponent<LandmarkManager>();
                regionManager.SceneObject = new GameObject("Deco");
                decorations = new GameObject("Decorations");
                regionManager.Decorations = decorations;
            });

            EngineLoop.LoadFirstScene("Title Screen");
            EngineLoop.RunFrames(2);
            var handler = Object.FindObjectsOfType<SceneContext>().Single().Container.Resolve<LandmarkHandler>();
            Assert.Same(uiManager, handler.DecoManager);
            Assert.Equal("UI", Object.FindObjectOfType<AgentRoot>().gameObject.scene.name);

            handler.DecorationsAvailable.Add(new LandmarkInfo(new Vector3(3f, 4f, 0f), "rock"));
            SceneManager.LoadScene("Region", LoadSceneMode.Additive);
            EngineLoop.RunFrames(1);

            Assert.Same(regionManager, handler.DecoManager);
            Assert.Empty(handler.DecorationsAvailable);
            Assert.Equal(1, decorations.transform.childCount);
            Assert.Equal(new Vector3(3f, 4f, 0f), decorations.transform.GetChild(0).position);
        }

        [Fact]
        public void MasterInstallersAudioBindingsShareSingletonsAndPoolTheSfxSources()
        {
            EngineLoop.Reset();
            EngineLoop.DataPath = Path.Combine(Path.GetTempPath(), "skyless-zenject-tests");
            var sfxList = ScriptableObject.CreateInstance<SFXList>();
            var container = new DiContainer();
            container.Bind<SFXList>().FromInstance(sfxList).AsSingle();
            container.Bind<SnapshotList>().FromInstance(ScriptableObject.CreateInstance<SnapshotList>()).AsSingle();
            container.Bind<AudioMixer>().FromResource("Audio/Mastering/Master").AsSingle();
            container.BindMemoryPool<AudioSource, SFXSourcePool>().WithInitialSize(10).ExpandByOneAtATime()
                .FromComponentInNewPrefabResource("Prefabs/Audio/SFXSource")
                .UnderTransformGroup("Audio Sources");
            container.Bind<IPreferencesService>().To<PreferencesService>().AsSingle();
            container.Bind<IGameState>().To<GameState>().AsSingle();
            container.Bind<ISFXService>().To<SFXService>().AsSingle();

            var sfx = (SFXService)container.Resolve<ISFXService>();

            Assert.Same(sfx, container.Resolve<ISFXService>());
            Assert.Same(sfxList, sfx.SFXList);
            Assert.Same(container.Resolve<AudioMixer>(), sfx.Mixer);
            Transform sources = GameObject.Find("Audio Sources").transform;
            Assert.Equal(10, sources.childCount);
            Assert.Equal(3, sources.Cast<Transform>().Count(t => t.gameObject.activeSelf));

            var pool = container.Resolve<SFXSourcePool>();
            AudioSource[] spawned = Enumerable.Range(0, 8).Select(i => pool.Spawn()).ToArray();
            Assert.Equal(11, sources.childCount);
            Assert.All(spawned, s => Assert.True(s.gameObject.activeSelf));

            spawned[0].Play();
            pool.Despawn(spawned[0]);
            Assert.False(spawned[0].isPlaying);
            Assert.False(spawned[0].gameObject.activeSelf);
            Assert.Same(spawned[0], pool.Spawn());
            Assert.Equal(11, sources.childCount);
        }
    }
}
