/*
 * Registers the game's services, assets and scene objects with the Zenject container so that other
 * classes can receive them through injection. InstallBindings first binds configuration assets,
 * inspector-assigned assets, audio, utilities, UI, input, world and gameplay services one by one.
 * It then uses reflection over the executing assembly to bind every concrete repository,
 * controller and presenter type to the interface it adds. The reflection helpers at the end of the
 * class find non-abstract subclasses and choose which of a type's interfaces becomes the binding
 * key. Most bindings are AsSingle, so every consumer of an interface shares one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Core.Provider;
using Priderel.Data.BaseClasses;
using Priderel.Presentation.Formatters;
using Priderel.Presentation.Interfaces;
using Rewired;
using Skyless.Assets.Code.Priderel.Core.Interfaces;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Pools;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Audio.Services;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Fetches;
using Skyless.Assets.Code.Skyless.Game.Formatters;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.MemoryPools;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Chart;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.UI.Tooltips;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Skyless.Assets.Scenes;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using Time = Skyless.Assets.Code.Skyless.Game.Services.GameClock.Time;
using IInstantiator = Skyless.Assets.Code.Skyless.Game.Services.IInstantiator;
using Controller = Skyless.Assets.Code.Skyless.UI.BaseClasses.Controller;

namespace Skyless.Assets.Scenes
{
    /// <summary>
    /// Zenject installer placed in the scene; Zenject calls InstallBindings when the scene context
    /// is set up, before anything is resolved from the container.
    /// </summary>
    public class MasterInstaller : MonoInstaller<MasterInstaller>
    {
        /// <summary>
        /// Asset references assigned in the Unity inspector. They are bound FromInstance, so
        /// consumers receive these same objects rather than new ones.
        /// </summary>
        public WellKnownSpriteProvider SpriteLibrary;
        public MusicTracks Music;
        public SFXList SFX;
        public SnapshotList Snapshots;

        public override void InstallBindings()
        {
            // FromScriptableObjectResource loads the asset at this path under a Resources folder;
            // AsSingle makes every request share that one loaded asset.
            Container.Bind<IConfiguration>().To<Configuration>().FromScriptableObjectResource("Configuration/Skyless Configuration").AsSingle();
            Container.Bind<ILevelProgression>().To<LevelProgression>().FromScriptableObjectResource("Configuration/Skyless Level Progression").AsSingle();
            // The inspector-assigned sprite provider is exposed only through its interface, while
            // the audio lists below are bound under their concrete types.
            Container.Bind<IWellKnownSpriteProvider>().To<WellKnownSpriteProvider>().FromInstance(SpriteLibrary).AsSingle();
            Container.Bind<MusicTracks>().FromInstance(Music).AsSingle();
            Container.Bind<SFXList>().FromInstance(SFX).AsSingle();
            Container.Bind<SnapshotList>().FromInstance(Snapshots).AsSingle();
            
            BindAudio();

            Container.Bind<ILogger>().To<ConsoleLogger>().AsSingle();
            Container.Bind<IFileHelper>().To<FileHelper>().AsSingle();
            Container.Bind<IDeserializationService>().To<BinarySerializationService>().AsSingle();
            Container.Bind<IBinarySerializationService>().To<BinarySerializationService>().AsSingle();
            Container.Bind<IJsonSerializationService>().To<JsonSerializationService>().AsSingle();
            Container.Bind<IJsonToBinaryConverter>().To<JsonToBinaryConverter>().AsSingle();
            Container.Bind<IJsonSerializer>().To<JsonSerializer>().AsSingle();
            Container.Bind<ISceneLoader>().To<SceneLoader>().AsSingle();
            Container.Bind<IRandomUtility>().To<RandomUtility>().AsSingle();
            
            Container.Bind<IPreferencesService>().To<PreferencesService>().AsSingle();
            Container.Bind<IAmbientColourService>().To<AmbientColourService>().AsSingle();
            Container.Bind<IUIRedrawService>().To<UIRedrawService>().AsSingle();
            Container.Bind<IGamepadNavService>().To<GamepadNavService>().AsSingle();
            Container.Bind<IAchievementService>().To<AchievementService>().AsSingle();
            
            // Instantiates the prefab from Resources and hands out its UIDirector component as the
            // single IUIDirector.
            Container.Bind<IUIDirector>().To<UIDirector>().FromComponentInNewPrefabResource("Prefabs/UI/UI Director").AsSingle();
            Container.Bind<ITooltip>().To<Tooltip>().AsSingle();
            Container.Bind<IInteractionPrompt>().To<InteractionPrompt>().AsSingle();
            
            // NonLazy makes Zenject create the input handler when installation finishes, instead
            // of waiting for the first class that asks for it.
            Container.Bind<IRuntimeInputHandler>().To<RuntimeInputHandler>().FromComponentInNewPrefabResource("Prefabs/Player/RuntimeInputManager").AsSingle().NonLazy();
            Container.Bind<IPlayerInput>().To<RewiredPlayerInput>().AsSingle();
            // Rewired's InputManager is created from its prefab eagerly as well, so the input
            // system exists even if no class injects it.
            Container.Bind<InputManager>().FromComponentInNewPrefabResource("Prefabs/InitGame/Rewired Input Manager")
                .AsSingle().NonLazy();
            
            Container.Bind<LandmarkHandler>().AsSingle();
            Container.Bind<IWorldGenerator>().To<WorldGenerator>().AsSingle();
            Container.Bind<IWorldManager>().To<WorldManager>().AsSingle();
            Container.Bind<ISkyboxController>().To<SkyboxController>().AsSingle();
            Container.Bind<ILocomotiveService>().To<LocomotiveService>().AsSingle();
            Container.Bind<PrefabFactory<PlayerController>>().AsSingle();
            Container.Bind<PrefabFactory<LocomotiveProperties>>().AsSingle();
            Container.Bind<IControllerService>().To<ControllerService>().AsSingle();
            // Pool of on-screen transient messages that starts with 2 prefab instances and adds
            // one more each time a message is requested while all are in use. New instances are
            // parented under a "Transient Messages" group object.
            Container.BindMemoryPool<TransientMessage, TransientMessagePool>().WithInitialSize(2).ExpandByOneAtATime()
                .FromComponentInNewPrefabResource("Prefabs/Messages/TransientMessage")
                .UnderTransformGroup("Transient Messages");
            Container.Bind<IOnScreenMessageService>().To<OnScreenMessageService>().AsSingle();
            
            // The created object is renamed "MetaNodeGraph" so it can be recognised in the scene
            // hierarchy.
            Container.Bind<MetaNodeGraph>().FromComponentInNewPrefabResource("Prefabs/InitGame/MetaNodeGraph").WithGameObjectName("MetaNodeGraph").AsSingle();
            // AgentRoot and DiscoveryRoot each get a new empty GameObject carrying a fresh
            // component.
            Container.Bind<AgentRoot>().FromNewComponentOnNewGameObject().AsSingle();
            // FromComponentInHierarchy searches the scene for an existing PlayerCamera instead of
            // creating one, so the scene must already contain one.
            Container.Bind<PlayerCamera>().FromComponentInHierarchy().AsSingle();
            Container.Bind<DiscoveryRoot>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<IVesselNameService>().To<VesselNameService>().AsSingle();
            Container.Bind<IEquipmentService>().To<EquipmentService>().AsSingle();
            Container.Bind<IProjectileService>().To<ProjectileService>().AsSingle();
            Container.Bind<IEquipmentLibrary>().To<EquipmentLibrary>().FromScriptableObjectResource("Equipment/EquipmentLibrary").AsSingle();
            Container.Bind<IEquipmentMessageController>().To<EquipmentMessageController>().AsSingle();
            Container.Bind<IPlayerShipService>().To<PlayerShipService>().AsSingle();
            Container.Bind<IPlayerShipLibrary>().To<PlayerShipLibrary>().FromScriptableObjectResource("PlayerShips/PlayerShipLibrary").AsSingle();
            Container.Bind<ITacticService>().To<TacticService>().AsSingle();
            Container.Bind<IAgentService>().To<AgentService>().AsSingle();
            Container.Bind<IPassionService>().To<PassionService>().AsSingle();
            Container.Bind<IAvailableDiscoveries>().To<AvailableDiscoveries>().AsSingle();
            Container.Bind<IHeatConsequenceLibrary>().To<HeatConsequenceLibrary>().FromScriptableObjectResource("Heat/ConsequenceLibrary").AsSingle();
            Container.Bind<IScoutLibrary>().To<ScoutLibrary>().FromScriptableObjectResource("Scouts/ScoutLibrary").AsSingle();
            Container.Bind<ITutorialLibrary>().To<TutorialLibrary>().FromScriptableObjectResource("Tutorials/TutorialLibrary").AsSingle();
            Container.Bind<IAffiliationQualitiesLibrary>().To<AffiliationQualitiesLibrary>().FromScriptableObjectResource("Content/AffiliationQualitiesLibrary").AsSingle();
            Container.Bind<IStoryletDecksLibrary>().To<StoryletDecksLibrary>().FromScriptableObjectResource("Content/StoryletDeckLibrary").AsSingle();
            Container.Bind<ITierColors>().To<TierColors>().FromScriptableObjectResource("Equipment/TierColors").AsSingle();
            Container.Bind<ICharacterObservable>().To<CharacterObservable>().AsSingle();
            Container.Bind<ICharacterUpdateHandler>().To<CharacterUpdateHandler>().AsSingle();
            Container.Bind<IInstantiator>().To<Instantiator>().AsSingle();
            Container.Bind<IMessageDisplayFetch>().To<MessageDisplayFetch>().AsSingle();
            Container.Bind<ICharacterService>().To<CharacterService>().AsSingle();
            Container.Bind<ICharacterProgressionService>().To<CharacterProgressionService>().AsSingle();
            Container.Bind<IExoticEffectService>().To<ExoticEffectService>().AsSingle();
            Container.Bind<IStoryletService>().To<StoryletService>().AsSingle();
            Container.Bind<ILegacyService>().To<LegacyService>().AsSingle();
            Container.Bind<IWellKnownQualityProvider>().To<SkylessWellKnownQualityProvider>().AsSingle();
            Container.Bind<IDlcService>().To<DlcService>().AsSingle();
            Container.Bind<IDockingService>().To<DockingService>().AsSingle();
            Container.Bind<IShopService>().To<ShopService>().AsSingle();
            Container.Bind<IBankService>().To<BankService>().AsSingle();
            Container.Bind<IScoutService>().To<ScoutService>().AsSingle();
            Container.Bind<IProspectsAndBargainsService>().To<ProspectsAndBargainsService>().AsSingle();
            // Time here is the alias for GameClock.Time declared in the usings, not
            // UnityEngine.Time.
            Container.Bind<ITime>().To<Time>().AsSingle();
            Container.Bind<IUnityTime>().To<UnityTime>().AsSingle();
            Container.Bind<IGameState>().To<GameState>().AsSingle();
            Container.Bind<IStoryFormatter>().To<SkylessStoryFormatter>().AsSingle();
            Container.Bind<IDynamicTokenReplacement>().To<DynamicTokenReplacement>().AsSingle();
            // Registers Zenject placeholder factories, so consumers can create any number of these
            // objects with their dependencies injected.
            Container.BindFactory<ChartLandmarkObject, ChartLandmarkFactory>();
            Container.BindFactory<TooltipPresenter, TooltipFactory>();
            Container.BindFactory<InteractionPromptPresenter, InteractionPromptFactory>();
            Container.BindFactory<WrathNotificationPresenter, WrathNotificationFactory>();
            Container.Bind<ITooltipHelper>().To<TooltipHelper>().AsSingle();
            
            // Bindings found by reflection come after the explicit ones. They scan the executing
            // assembly, so new repository, controller or presenter classes are registered without
            // editing this method.
            BindRepositories();

            BindControllers();
            BindPresenterFactories();

            Container.Bind<ITutorialService>().To<TutorialService>().AsSingle();
            Container.Bind<IPlaytestService>().To<PlaytestService>().AsSingle();
        }

        /// <summary>
        /// Binds four repository-related services explicitly, then every concrete subclass of the
        /// generic Repository base to the interface it adds on top of IRepository of its model
        /// type.
        /// </summary>
        private void BindRepositories()
        {
            Container.Bind<ICharacterRepository>().To<CharacterRepository>().AsSingle();
            Container.Bind<IWorldProvider>().To<WorldProvider>().AsSingle();
            Container.Bind<IRepositoryManager>().To<RepositoryManager>().AsSingle();
            Container.Bind<IWorldDataRepository>().To<WorldDataRepository>().AsSingle();
            // Matches classes whose base chain contains any closed form of Repository<>, at any
            // depth.
            var repositoryTypes = GetDerivedClassesGeneric(typeof(Repository<>));
            foreach (var t in repositoryTypes)
            {
                // The model type is read from the direct base type's first generic argument. For
                // FooRepository : Repository<Foo> this gives Foo and the interface
                // IRepository<Foo>, so a repository is expected to derive directly from a generic
                // base whose first argument is its model.
                var modelType = t.BaseType.GetGenericArguments().First();
                var interfaceType = typeof(IRepository<>).MakeGenericType(modelType);
                // From all interfaces assignable to IRepository<Foo>, picks the one the repository
                // adds itself, such as IFooRepository, and binds it to the concrete class.
                var baseInterface = GetImplementedInterfaceThatImplements(t, interfaceType);
                Container.Bind(baseInterface).To(t).AsSingle();
            }
        }

        /// <summary>
        /// Binds each concrete Controller subclass as a singleton under its own IController-derived
        /// interface.
        /// </summary>
        private void BindControllers()
        {
            var controllerTypes = GetDerivedClasses(typeof(Controller));
            foreach (var c in controllerTypes)
            {
                // If a controller implements no matching interface, the lookup's First throws. The
                // rethrown exception names the offending class and keeps the original as its inner
                // exception.
                try
                {
                    var baseInterface = GetImplementedInterfaceThatImplements(c, typeof(IController));
                    Container.Bind(baseInterface).To(c).AsSingle();
                }
                catch (Exception e)
                {
                    throw new Exception(c.Name + " does not implement an interface inheriting from IController", e);
                }
            }
        }

        /// <summary>
        /// For each concrete Presenter subclass, binds a factory keyed by the presenter's
        /// interface. For FooPresenter implementing IFooPresenter,
        /// IPresenterFactory&lt;IFooPresenter&gt; is bound to PresenterFactory&lt;FooPresenter,
        /// IFooPresenter&gt;. Consumers therefore request presenters by interface and never name
        /// the concrete class.
        /// </summary>
        private void BindPresenterFactories()
        {
            var presenterTypes = GetDerivedClasses(typeof(Presenter));
            foreach (var p in presenterTypes)
            {
                // Unlike BindControllers there is no wrapping here. A presenter without an
                // IPresenter-derived interface makes First throw an InvalidOperationException that
                // does not name the type.
                var baseInterface = GetImplementedInterfaceThatImplements(p, typeof(IPresenter));
                var factoryGenericType = typeof(IPresenterFactory<>).MakeGenericType(baseInterface);
                var presenterFactoryType = typeof(PresenterFactory<,>).MakeGenericType(p, baseInterface);
                Container.Bind(factoryGenericType).To(presenterFactoryType).AsSingle();
            }
        }

        /// <summary>
        /// Loads the master AudioMixer from Resources and sets up the pooled audio sources and the
        /// music and SFX services.
        /// </summary>
        private void BindAudio()
        {
            Container.Bind<AudioMixer>().FromResource("Audio/Mastering/Master").AsSingle();
            // One music source is created up front. Both pools grow by one source whenever every
            // pooled source is in use, and both group their sources under an "Audio Sources"
            // object.
            Container.BindMemoryPool<AudioSource, MusicSourcePool>().WithInitialSize(1).ExpandByOneAtATime()
                .FromComponentInNewPrefabResource("Prefabs/Audio/MusicSource")
                .UnderTransformGroup("Audio Sources");
            // Ten SFX sources are created up front so several effects can play at once without
            // instantiating during play.
            Container.BindMemoryPool<AudioSource, SFXSourcePool>().WithInitialSize(10).ExpandByOneAtATime()
                .FromComponentInNewPrefabResource("Prefabs/Audio/SFXSource")
                .UnderTransformGroup("Audio Sources");
            // The music service comes from its own prefab and is parented with the pooled sources.
            Container.Bind<IMusicService>().To<MusicService>().FromComponentInNewPrefabResource("Prefabs/Audio/MusicService").UnderTransformGroup("Audio Sources").AsSingle();
            Container.Bind<ISFXService>().To<SFXService>().AsSingle();
        }

        /// <summary>
        /// Scans only the assembly containing this installer, so classes compiled into other
        /// assemblies are not found. Abstract intermediate bases are excluded so only instantiable
        /// classes are bound.
        /// </summary>
        private static List<Type> GetDerivedClassesGeneric(Type genericBaseType)
        {
            return Assembly.GetExecutingAssembly().GetTypes().Where(t =>
                IsSubclassOfRawGeneric(genericBaseType, t) && !t.IsAbstract).ToList();
        }

        /// <summary>
        /// IsAssignableFrom also matches interfaces, but interfaces report IsAbstract and are
        /// filtered out along with abstract classes. The base type itself is excluded explicitly.
        /// </summary>
        private static List<Type> GetDerivedClasses(Type baseType)
        {
            var derivedTypes = Assembly.GetExecutingAssembly()
                .GetTypes()
                .Where(t =>
                    t != baseType &&
                    baseType.IsAssignableFrom(t) &&
                    !t.IsAbstract)
                .ToList();

            return derivedTypes;
        }

        /// <summary>
        /// Walks up the inheritance chain, turning each closed generic type into its definition
        /// before comparing. For FooRepository the chain reaches Repository&lt;Foo&gt;, whose
        /// definition equals Repository&lt;&gt;, so it returns true. The loop ends at object, or at
        /// null for types without a base such as interfaces.
        /// </summary>
        private static bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            while (toCheck != null && toCheck != typeof(object))
            {
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }

                toCheck = toCheck.BaseType;
            }

            return false;
        }

        /// <summary>
        /// Of all interfaces the type implements, including inherited ones, keeps those assignable
        /// to baseInterface, the base interface itself among them. OrderBy puts false before true,
        /// so interfaces the base class does not implement come first, and First returns one the
        /// type adds itself. If Controller implements IController, then for FooController :
        /// Controller, IFooController the result is IFooController, not IController. Ties keep the
        /// order GetInterfaces returns, and an empty match makes First throw
        /// InvalidOperationException.
        /// </summary>
        private static Type GetImplementedInterfaceThatImplements(Type type, Type baseInterface)
        {
            return type.GetInterfaces().Where(baseInterface.IsAssignableFrom).OrderBy(i => i.IsAssignableFrom(type.BaseType)).First();
        }
    }
}
