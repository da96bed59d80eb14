/*
 * Builds the scene's dependency-injection setup inside the engine loop and checks that every
 * contract the installer binds can be resolved. The contracts come from three sources: the type
 * names in NamedContracts, looked up among the types of the game assembly and the container's
 * assembly; two prefab factories; and interfaces for Controller and Presenter subclasses, found by
 * calling MasterInstaller's own private lookup methods through reflection. Exceptions raised while
 * the SceneContext wakes are gathered through EngineLoop.ExceptionHandler, which the finally block
 * restores for later tests. Each contract is then resolved through the generic Resolve method by
 * reflection, and all failures are reported together in one message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Scenes;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    // MasterInstaller on a "UI" object, as the scene holds it: installing raises nothing, and every contract it binds (the
    // named ones, each controller's interface and each presenter's factory, found by its own lookup) resolves.
    [Collection("Engine")]
    public class InstallerTests
    {
        /// <summary>
        /// Each name must match exactly one type name across both assemblies, or the Single lookup
        /// in the test throws before any resolving starts.
        /// </summary>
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
            // The container's own assembly is searched too, so library contracts such as
            // IInstantiator are found alongside the game's types.
            var allTypes = typeof(MasterInstaller).Assembly.GetTypes().Concat(typeof(DiContainer).Assembly.GetTypes()).ToList();

            // Installing and injecting the scene's objects (SceneContext's Awake) must raise nothing either.
            var woken = new List<Exception>();
            Action<Exception> handler = EngineLoop.ExceptionHandler;
            EngineLoop.ExceptionHandler = woken.Add;
            DiContainer container;
            try
            {
                // The camera and the installer's asset fields are set before SceneContext is
                // added, because adding that component is what installs and injects.
                new GameObject("Main Camera").AddComponent<PlayerCamera>();
                var ui = new GameObject("UI");
                var installer = ui.AddComponent<MasterInstaller>();
                installer.SpriteLibrary = ScriptableObject.CreateInstance<WellKnownSpriteProvider>();
                installer.Music = Resources.Load<MusicTracks>("Audio/Music Tracks");
                installer.SFX = Resources.Load<SFXList>("Audio/SFX List");
                installer.Snapshots = Resources.Load<SnapshotList>("Audio/Snapshot List");
                // Unity runs Awake as soon as the component is added, so install errors surface
                // here through the swapped handler.
                container = ui.AddComponent<SceneContext>().Container;
            }
            finally
            {
                EngineLoop.ExceptionHandler = handler;
            }
            // The messages of all caught exceptions are joined into the failure text.
            Assert.True(woken.Count == 0, string.Join("\n", woken.Select(e => e.Message)));
            // InputManager is bound twice, both NonLazy AsSingle: it is made once while installing, and no single Resolve
            // applies to a contract bound twice.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Rewired.InputManager>());

            var contracts = NamedContracts.Select(n => allTypes.Single(t => t.Name == n)).ToList();
            contracts.Add(typeof(PrefabFactory<PlayerController>));
            contracts.Add(typeof(PrefabFactory<LocomotiveProperties>));
            contracts.AddRange(BoundInterfaces(typeof(Controller), typeof(IController)));
            // Each presenter interface is closed into an IPresenterFactory<T> contract.
            contracts.AddRange(BoundInterfaces(typeof(Presenter), typeof(IPresenter)).Select(i => typeof(IPresenterFactory<>).MakeGenericType(i)));

            // The parameterless generic Resolve<T> is selected so it can be closed over each
            // runtime Type.
            var resolve = typeof(DiContainer).GetMethods().Single(m => m.Name == "Resolve" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
            var failures = new List<string>();
            // A contract listed twice is bound twice (IPresenterFactory<IPresenter>, for the two presenters with no interface of
            // their own, which nothing asks a factory for): no single Resolve applies to it.
            foreach (var contract in contracts.GroupBy(c => c).Where(g => g.Count() == 1).Select(g => g.Key))
            {
                try
                {
                    // A Resolve that returns null is also recorded as a failure, through the
                    // assertion's exception.
                    Assert.NotNull(resolve.MakeGenericMethod(contract).Invoke(container, null));
                }
                catch (Exception e)
                {
                    // Reflection's Invoke wraps the thrown exception, so the inner one supplies
                    // the real message.
                    failures.Add(contract.Name + ": " + (e.InnerException ?? e).Message);
                }
            }
            // Reporting after the loop lists every contract that failed, not just the first.
            Assert.True(failures.Count == 0, string.Join("\n", failures));
            var configuration = container.Resolve<IConfiguration>();
            Assert.Equal("1.2.1.0", configuration.GameVersion);
            // The resolved configuration must also carry the expected game version string and
            // exactly four base-game regions.
            Assert.Equal(4, configuration.BaseGameRegions.Length);
        }

        // The interfaces that MasterInstaller binds the subclasses of baseClass to, by its own lookup.
        private static IEnumerable<Type> BoundInterfaces(Type baseClass, Type baseInterface)
        {
            // Both lookups are private static methods on MasterInstaller, hence the NonPublic and
            // Static flags; if a lookup is not found, GetMethod returns null and the Invoke below
            // throws.
            MethodInfo derived = typeof(MasterInstaller).GetMethod("GetDerivedClasses", BindingFlags.NonPublic | BindingFlags.Static);
            MethodInfo bound = typeof(MasterInstaller).GetMethod("GetImplementedInterfaceThatImplements", BindingFlags.NonPublic | BindingFlags.Static);
            // For each derived class, the second lookup gives the interface it implements that
            // itself implements baseInterface.
            return ((List<Type>)derived.Invoke(null, new object[] { baseClass })).Select(t => (Type)bound.Invoke(null, new object[] { t, baseInterface }));
        }
    }
}
