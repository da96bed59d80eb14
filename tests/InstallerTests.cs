using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    // Through reflection, so that this project builds while MasterInstaller is still left out of the game build.
    [Collection("Engine")]
    public class InstallerTests
    {
        private static readonly string[] NamedContracts =
        {
            "AgentRoot", "AudioMixer", "ChartLandmarkFactory", "DiscoveryRoot", "IAchievementService", "IAffiliationQualitiesLibrary",
            "IAgentService", "IAmbientColourService", "IAvailableDiscoveries", "IBankService", "IBinarySerializationService",
            "ICharacterObservable", "ICharacterProgressionService", "ICharacterRepository", "ICharacterService", "ICharacterUpdateHandler",
            "IConfiguration", "IControllerService", "IDeserializationService", "IDlcService", "IDockingService", "IDynamicTokenReplacement",
            "IEquipmentLibrary", "IEquipmentMessageController", "IEquipmentService", "IExoticEffectService", "IFileHelper", "IGameState",
            "IGamepadNavService", "IHeatConsequenceLibrary", "IInstantiator", "IInteractionPrompt", "IJsonSerializationService",
            "IJsonSerializer", "IJsonToBinaryConverter", "ILegacyService", "ILevelProgression", "ILocomotiveService", "ILogger",
            "IMessageDisplayFetch", "IMusicService", "IOnScreenMessageService", "IPassionService", "IPlayerInput", "IPlayerShipLibrary",
            "IPlayerShipService", "IPlaytestService", "IPreferencesService", "IProjectileService", "IProspectsAndBargainsService",
            "IRandomUtility", "IRepositoryManager", "IRuntimeInputHandler", "ISFXService", "ISceneLoader", "IScoutLibrary", "IScoutService",
            "IShopService", "ISkyboxController", "IStoryFormatter", "IStoryletDecksLibrary", "IStoryletService", "ITacticService",
            "ITierColors", "ITime", "ITooltip", "ITooltipHelper", "ITutorialLibrary", "ITutorialService", "IUIDirector", "IUIRedrawService",
            "IUnityTime", "IVesselNameService", "IWellKnownQualityProvider", "IWellKnownSpriteProvider", "IWorldDataRepository",
            "IWorldGenerator", "IWorldManager", "IWorldProvider", "InteractionPromptFactory", "LandmarkHandler",
            "MetaNodeGraph", "MusicTracks", "PlayerCamera", "SFXList", "SnapshotList", "TooltipFactory", "WrathNotificationFactory",
            "TransientMessagePool", "MusicSourcePool", "SFXSourcePool"
        };

        [Fact]
        public void MasterInstallerBindsEveryContractSoThatEachResolves()
        {
            EngineLoop.Reset();
            var game = Assembly.Load("Assembly-CSharp");
            var installerType = game.GetType("Skyless.Assets.Scenes.MasterInstaller");
            Assert.True(installerType != null, "MasterInstaller is not in the game build yet (see README's left-out list)");
            var gameTypes = game.GetTypes();
            var allTypes = gameTypes.Concat(typeof(DiContainer).Assembly.GetTypes()).ToList();

            // Installing and injecting the scene's objects (SceneContext's Awake) must raise nothing either.
            var woken = new List<Exception>();
            Action<Exception> handler = EngineLoop.ExceptionHandler;
            EngineLoop.ExceptionHandler = woken.Add;
            DiContainer container;
            try
            {
                new GameObject("Main Camera").AddComponent(FindType(allTypes, "PlayerCamera"));
                var ui = new GameObject("UI");
                var installer = ui.AddComponent(installerType);
                installerType.GetField("SpriteLibrary").SetValue(installer, ScriptableObject.CreateInstance(FindType(allTypes, "WellKnownSpriteProvider")));
                installerType.GetField("Music").SetValue(installer, Resources.Load("Audio/Music Tracks", FindType(allTypes, "MusicTracks")));
                installerType.GetField("SFX").SetValue(installer, Resources.Load("Audio/SFX List", FindType(allTypes, "SFXList")));
                installerType.GetField("Snapshots").SetValue(installer, Resources.Load("Audio/Snapshot List", FindType(allTypes, "SnapshotList")));
                container = ui.AddComponent<SceneContext>().Container;
            }
            finally
            {
                EngineLoop.ExceptionHandler = handler;
            }
            Assert.True(woken.Count == 0, string.Join("\n", woken.Select(e => e.Message)));
            // InputManager is bound twice, both NonLazy AsSingle: it is made once while installing, and no single Resolve
            // applies to a contract bound twice.
            Assert.Single(UnityEngine.Object.FindObjectsOfType(FindType(allTypes, "InputManager")));

            var contracts = NamedContracts.Select(n => FindType(allTypes, n)).ToList();
            var prefabFactory = allTypes.Single(t => t.Name == "PrefabFactory`1");
            contracts.Add(prefabFactory.MakeGenericType(FindType(allTypes, "PlayerController")));
            contracts.Add(prefabFactory.MakeGenericType(FindType(allTypes, "LocomotiveProperties")));
            contracts.AddRange(ControllerContracts(gameTypes));
            contracts.AddRange(PresenterFactoryContracts(gameTypes));

            var resolve = typeof(DiContainer).GetMethods().Single(m => m.Name == "Resolve" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
            var failures = new List<string>();
            // A contract listed twice is bound twice (IPresenterFactory<IPresenter>, for the two presenters with no interface of
            // their own, which nothing asks a factory for): no single Resolve applies to it.
            foreach (var contract in contracts.GroupBy(c => c).Where(g => g.Count() == 1).Select(g => g.Key))
            {
                try
                {
                    Assert.NotNull(resolve.MakeGenericMethod(contract).Invoke(container, null));
                }
                catch (Exception e)
                {
                    failures.Add(contract.Name + ": " + (e.InnerException ?? e).Message);
                }
            }
            Assert.True(failures.Count == 0, string.Join("\n", failures));
            var configuration = resolve.MakeGenericMethod(FindType(allTypes, "IConfiguration")).Invoke(container, null);
            Assert.Equal("1.2.1.0", configuration.GetType().GetProperty("GameVersion").GetValue(configuration));
            Assert.Equal(4, ((Array) configuration.GetType().GetProperty("BaseGameRegions").GetValue(configuration)).Length);
        }

        private static Type FindType(IEnumerable<Type> types, string name)
        {
            return types.Single(t => t.Name == name);
        }

        private static IEnumerable<Type> ControllerContracts(Type[] gameTypes)
        {
            var controller = gameTypes.Single(t => t.FullName == "Skyless.Assets.Code.Skyless.UI.BaseClasses.Controller");
            var icontroller = gameTypes.Single(t => t.FullName == "Skyless.Assets.Code.Skyless.UI.Interfaces.IController");
            return gameTypes.Where(t => t != controller && controller.IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => MostDerived(t, icontroller));
        }

        private static IEnumerable<Type> PresenterFactoryContracts(Type[] gameTypes)
        {
            var presenter = gameTypes.Single(t => t.FullName == "Skyless.Assets.Code.Skyless.UI.BaseClasses.Presenter");
            var ipresenter = gameTypes.Single(t => t.FullName == "Skyless.Assets.Code.Skyless.UI.Interfaces.IPresenter");
            var factory = gameTypes.Single(t => t.FullName == "Skyless.Assets.Code.Skyless.UI.Interfaces.IPresenterFactory`1");
            return gameTypes.Where(t => t != presenter && presenter.IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => factory.MakeGenericType(MostDerived(t, ipresenter)));
        }

        private static Type MostDerived(Type type, Type baseInterface)
        {
            return type.GetInterfaces().Where(baseInterface.IsAssignableFrom).OrderBy(i => i.IsAssignableFrom(type.BaseType)).First();
        }
    }
}
