/*
 * Drives the player's vessel in a Unity scene. It turns input into target speed, turning and
 * lateral thrust, which FixedUpdate passes to the base Actor's PhysicsUpdate while it burns fuel
 * and banks heat. Update advances terror, overheat recovery, the skybox scroll and region-bound
 * checks. Beyond movement, it runs the docking sequences, gate warps between regions, weapon
 * firing gates, timed storylet draws, ambient messages and the removal of equipment the character
 * can no longer use. AddLocomotive must run before EnablePlayer, because EnablePlayer equips
 * weapons into containers on the animation manager that AddLocomotive supplies. EnablePlayer
 * creates the UniRx subscriptions that DisablePlayer later disposes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Art.Animations.Triggers;
using Skyless.Assets.Code.Skyless.Art.Managers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Managers;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Data.Achievements;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Messages;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Skyless.Assets.Code.Skyless.Procgen;
using DG.Tweening;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using ModestTree;
using Rewired;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Zenject;
using Event = Priderel.Core.Event;

/// <summary>
/// Fields marked [Inject] are filled by the Zenject container. Start, Update and the input handlers
/// dereference them without null checks.
/// </summary>
public class PlayerController : Actor
{
    [Inject]
    public IConfiguration _config;

    [Inject]
    private IGameState _gameState;

    [Inject]
    private ICharacterUpdateHandler _characterUpdateHandler;

    [Inject]
    private ICharacterObservable _charOb;

    [Inject]
    private IEquipmentMessageController _equipmentMessageController;

    [Inject]
    private IEquipmentService _equipmentService;

    [BoxGroup("IneligibleEquipment")]
    public List<string> ItemsThatAreIneligible = new List<string>();

    private bool _playerReady;
    private int _speedIndex;

    [Inject]
    private IPlayerInput _playerInput;

    [Inject]
    private IUnityTime _unityTime;

    [Inject]
    public ICharacterService _characterService;

    [Inject]
    public IWellKnownQualityProvider _wellKnownQualityProvider;

    [Inject]
    private ITime _time;

    [Inject]
    private Skyless.Assets.Code.Skyless.Game.Services.IInstantiator _instantiator;

    [Inject]
    public IRandomUtility _random;

    [Inject]
    private IQualityRepository _qualityRepository;

    [Inject]
    public IHeatConsequenceLibrary _heatConsequenceLibrary;

    [Inject]
    private IAvailableDiscoveries _availableDiscoveries;

    /// <summary>
    /// EnablePlayer replaces this with a new empty dictionary each time it runs. It is separate
    /// from the injected _availableDiscoveries service, which handles the actual interaction.
    /// </summary>
    public Dictionary<int, GameObject> AvailableDiscoveries = new Dictionary<int, GameObject>();

    [Inject]
    private MetaNodeGraph _metaNodeGraph;

    [Inject]
    private IWorldDataRepository _worldDataRepository;

    [Inject]
    private IOnScreenMessageService _onScreenMessageService;

    [Inject]
    private IStoryletController _storyletController;

    [Inject]
    private IUIDirector _uiDirector;

    [Inject]
    private IWorldGenerator _worldGenerator;

    [Inject]
    private IStoryletDecksLibrary _storyletDecksLibrary;

    [Inject]
    private IEventRepository _eventRepository;

    [Inject]
    private IAmbientColourService _ambientColourService;

    [Inject]
    private IJettisonController _jettisonController;

    [Inject]
    private ITutorialService _tutorialService;

    [Inject]
    private IAchievementService _achievementService;

    /// <summary>
    /// Divisor that turns world position into skybox texture offset. With 3000, a position of
    /// (1500, -3000) gives offset (0.5, -1), so larger values make the sky scroll more slowly.
    /// </summary>
    public float TraversalSpeed = 3000;
    /// <summary>
    /// EnablePlayer resets this to None. UpdateAudioAndAnimation then moves it between Slow, Medium
    /// and Fast using the speed limits below.
    /// </summary>
    [HideInInspector] public PlayerMomentum CurrentMomentum;

    [HideInInspector]
    public Transform Trans;

    [TitleGroup("Ambient Messages"), SpaceAttribute]
    public AmbientMessageHandler AmbientMessages;

    /// <summary>
    /// Terror context for the current frame. UpdateNodeZone sets -1 (Wonder), 0 (Port), 1 (neutral)
    /// or 2 (Horror). Update passes it to TerrorIncrease, and plays the terror loop when it is
    /// above 1 and the wonder loop when it is below 0.
    /// </summary>
    [Sirenix.OdinInspector.ReadOnly, BoxGroup("Debug Properties")]
    public int terrorState = 1;

    /// <summary>
    /// AddLocomotive parents the locomotive prefab under this container. WarpHide and Unwarp toggle
    /// its active state to hide the vessel during a gate warp.
    /// </summary>
    [SpaceAttribute, Header("Hardpoints & Containers")]
    public Transform PrefabContainer;

    /// <summary>
    /// Holds fractional heat from lateral thrust between physics steps. FixedUpdate hands only the
    /// whole part to HeatIncrease and keeps the remainder.
    /// </summary>
    private float HeatBank;

    private PlayerAnimationManager _playerAnimationManager;
    private ActorAudioManager _actorAudioManager;
    /// <summary>
    /// Seconds of unscaled time that SelectedUiCooldown waits. Update resets it to 0.2 each time a
    /// UI selection starts a cooldown.
    /// </summary>
    private float _cooldownDelay = .2f;
    [Header("Skybox properties")]

    public MeshRenderer Skybox;

    /// <summary>
    /// Holds manifest effects with no duplicates, because AddManifestEffect checks Contains first.
    /// FireWeapon refuses to fire a weapon whose matching WeaponOff effect is present.
    /// </summary>
    [HideInInspector]
    public List<HeatQualitativeConsequence.ManifestEffect> ActiveEffects = new List<HeatQualitativeConsequence.ManifestEffect>();

    public TriggerSoundAndAnimation LevelUpAnimation;

    public QualityNotification QualityNotificationPrototype;

    /// <summary>
    /// Speed limit for Slow momentum: 20 percent of MaxSpeed. For example, a MaxSpeed of 500 gives
    /// 5 * 20 = 100.
    /// </summary>
    private float SlowSpeedUpperLimit
    {
        get { return MaxSpeed / 100 * 20f; }
    }

    /// <summary>
    /// Speed limit for Medium momentum: 85 percent of MaxSpeed. With a MaxSpeed of 500 this is 5 *
    /// 85 = 425.
    /// </summary>
    private float MediumSpeedUpperLimit
    {
        get { return MaxSpeed / 100 * 85f; }
    }

    public MeshRenderer SkyboxMeshRenderer;
    public bool LightsOn = true;

    /// <summary>
    /// Holds the subscriptions made in Start, EnablePlayer and the two Setup methods. DisablePlayer
    /// disposes every entry and then swaps in an empty list.
    /// </summary>
    private IList<IDisposable> _disposables = new List<IDisposable>();
    /// <summary>
    /// Toggled on Cruise key release. While set, a stick resting in the deadzone keeps _targetSpeed
    /// at ForwardThrust. Pushing past either vertical threshold clears it.
    /// </summary>
    private bool _cruiseControlEnabled;
    /// <summary>
    /// The per-frame InputUpdate subscription. It is kept apart from _disposables and disposed
    /// first in DisablePlayer.
    /// </summary>
    private IDisposable _updateDisposable;
    public string WarpPortName;
    /// <summary>
    /// Lets TryToWarp stop an earlier WarpToPort run, so at most one runs at a time.
    /// </summary>
    private Coroutine _warpCoroutine;

    /// <summary>
    /// Caches the Transform and clears the dock callback. It also clears _disabled so that a later
    /// DisablePlayer will destroy the object.
    /// </summary>
    private void Awake()
    {
        _callbackDock = null;
        Trans = GetComponent<Transform>();
        _disabled = false;
    }

    /// <summary>
    /// Both subscriptions react only to true values. Returning to the title screen tears the player
    /// down, and becoming docked checks for equipment the character no longer qualifies for.
    /// </summary>
    protected override void Start()
    {
        _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y =>
        {
            ResetPlayer();
        }));

        _disposables.Add(_gameState.IsDocked.Where(x => x).Subscribe(y =>
        {
            // Do engine problems check here!!
            CheckIneligibleEquipmentOnDock();
        }));
        base.Start();
    }
    /// <summary>
    /// Selects which branch CheckObservedQuality takes for a given quality subscription.
    /// </summary>
    private enum AmbientObservedQualities
    {
        Fuel,
        Supplies,
        Level,
        Crew,
        Terror,
        DiningWithTheDead,
        CriticalDamage
    }

    /// <summary>
    /// Shows an ambient message for a quality change. Nothing is shown while the game is paused
    /// outside the debug screen, or while docked. In those cases the stored previous levels are
    /// also left as they were. Fuel, Supplies, Level and Crew produce a message on every change.
    /// Terror and DiningWithTheDead produce one only when the level rises. CriticalDamage produces
    /// one only at level 1.
    /// </summary>
    private Action<CharacterQPossession> CheckObservedQuality(AmbientObservedQualities qualityToCheck, int level)
    {
        if ((_gameState.GamePaused.Value && !_gameState.InDebugScreen) || _gameState.IsDocked.Value)
            return null;

        switch (qualityToCheck)
        {
            case AmbientObservedQualities.Fuel:
                var result = AmbientMessages.ReturnWeightedMessageForQuality(_random, _characterService, _wellKnownQualityProvider.Fuel());
                DisplayAmbientMessage(result);
                break;
            case AmbientObservedQualities.Supplies:
                var result2 = AmbientMessages.ReturnWeightedMessageForQuality(_random, _characterService, _wellKnownQualityProvider.Supplies());
                DisplayAmbientMessage(result2);
                break;
            case AmbientObservedQualities.Level:
                var result3 = AmbientMessages.ReturnWeightedMessageForQuality(_random, _characterService, _wellKnownQualityProvider.Level());
                DisplayAmbientMessage(result3);
                break;
            case AmbientObservedQualities.Crew:
                var result4 = AmbientMessages.ReturnWeightedMessageForQuality(_random, _characterService, _wellKnownQualityProvider.Crew());
                DisplayAmbientMessage(result4);
                break;
            case AmbientObservedQualities.Terror:
                // Compares against the last level seen while not suppressed. From 2, a change to 3
                // shows a message. A drop to 1 shows nothing but stores 1, so a later rise to 2
                // shows a message again.
                if (level > _previousTerrorLevel)
                {
                    var result5 = AmbientMessages.ReturnWeightedMessageForQuality(_random, _characterService, _wellKnownQualityProvider.Terror());
                    DisplayAmbientMessage(result5);
                }

                _previousTerrorLevel = level;
                break;
            case AmbientObservedQualities.DiningWithTheDead:
                if (level > _previousDiningWithDeadLevel)
                {
                    var result6 = AmbientMessages.ReturnWeightedMessageForQuality(_random, _characterService, _wellKnownQualityProvider.DiningWithTheDead());
                    DisplayAmbientMessage(result6);
                }

                _previousDiningWithDeadLevel = level;
                break;
            case AmbientObservedQualities.CriticalDamage:
                // Only the exact value 1 triggers a message. A jump from 0 straight to 2 produces
                // none.
                if (level == 1)
                {
                    var result7 = AmbientMessages.ReturnWeightedMessageForQuality(_random, _characterService, _wellKnownQualityProvider.CriticalDamage());
                    DisplayAmbientMessage(result7);
                }

                break;
        }

        // Every path ends here, so the result is always null, and the subscribing lambdas discard
        // it.
        return null;
    }

    /// <summary>
    /// Displays only when the weighted pick produced at least one message and the first entry has
    /// text. Entries after the first are not checked.
    /// </summary>
    private void DisplayAmbientMessage(AmbientMessageData result)
    {
        if (result.Messages.Count > 0 && !string.IsNullOrEmpty(result.Messages[0]))
        {
            _onScreenMessageService.Display(result.Messages, result.HideDate);
        }
    }

    /// <summary>
    /// Seeds the previous Terror and DiningWithTheDead levels from the current character, so the
    /// first change is compared with the real level rather than 0. Then it subscribes one change
    /// handler per observed quality, each passing the new effective level.
    /// </summary>
    private void SetupAmbientMessageObserveable()
    {
        _previousTerrorLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror());
        _previousDiningWithDeadLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.DiningWithTheDead());

        _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.Fuel(),
            x => CheckObservedQuality(AmbientObservedQualities.Fuel, x.EffectiveLevel)));
        _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.Supplies(),
            x => CheckObservedQuality(AmbientObservedQualities.Supplies, x.EffectiveLevel)));
        _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.Level(),
            x => CheckObservedQuality(AmbientObservedQualities.Level, x.EffectiveLevel)));
        _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.Crew(),
            x => CheckObservedQuality(AmbientObservedQualities.Crew, x.EffectiveLevel)));
        _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.Terror(),
            x => CheckObservedQuality(AmbientObservedQualities.Terror, x.EffectiveLevel)));
        _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.DiningWithTheDead(),
            x => CheckObservedQuality(AmbientObservedQualities.DiningWithTheDead, x.EffectiveLevel)));
        _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.CriticalDamage(),
            x => CheckObservedQuality(AmbientObservedQualities.CriticalDamage, x.EffectiveLevel)));
    }

    /// <summary>
    /// Re-evaluates EngineProblems after any quality level change, whatever quality changed.
    /// </summary>
    private void SetupEngineProblemsObserveable()
    {
        _disposables.Add(_charOb.WhenQualityLevelChange.Subscribe(CheckForIneligibleEquipment));
    }

    /// <summary>
    /// Keeps EngineProblems in step with IneligibleThings. At level 0 with ineligible items, it
    /// raises the quality to 1. At any other level with none, it resets it to 0. If setting the
    /// quality raises another change notification, the second pass finds the two consistent and
    /// changes nothing. The passed possession is not read.
    /// </summary>
    private void CheckForIneligibleEquipment(CharacterQPossession characterQPossession)
    {
        var ineligibleEquipment = _characterService.CurrentCharacter.IneligibleThings;
        if (_characterService.CurrentCharacter.HasQualityAtExactLevel(_wellKnownQualityProvider.EngineProblems(), 0))
        {
            if (ineligibleEquipment.Any())
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.EngineProblems(), 1);
            }
        }
        else if (!ineligibleEquipment.Any())
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.EngineProblems(), 0);
    }

    /// <summary>
    /// Defers the check while a full-screen panel is open. The coroutine calls back into this
    /// method once the panel closes, so the panel test is made again.
    /// </summary>
    private void CheckIneligibleEquipmentOnDock()
    {
        if (_gameState.FullScreenPanelOpen)
        {
            StartCoroutine(CheckIneligibleEquipmentAfterLoad());
            return;
        }
        // ToList copies the ineligible slots, so the later unequip loop walks a fixed set even if
        // unequipping alters what IneligibleThings yields.
        var ineligibleEquipment = _characterService.CurrentCharacter.IneligibleThings.ToList();
        if (ineligibleEquipment.Any())
        {
            AlertPlayerToIneligibleEquipment(ineligibleEquipment.ToList());
        }
    }

    /// <summary>
    /// Closes an open jettison modal when docked, then pauses the game. SetValueAndForceNotify
    /// notifies observers even if the game was already paused. The message controller receives the
    /// slot list with RemoveIneligibleEquipment as the callback to run.
    /// </summary>
    private void AlertPlayerToIneligibleEquipment(List<Slot> inelgieibleEquipment)
    {
        if (_gameState.IsDocked.Value && _gameState.InJettisonModal.Value)
        {
            _jettisonController.CloseForEngineProblems();
        }

        _gameState.GamePaused.SetValueAndForceNotify(true);
        _equipmentMessageController.Basic("Engine Problems!",
            "Regrettably, you no longer meet the requirements for some of your locomotive equipment. It has been de-equipped and returned to your hold.",
            RemoveIneligibleEquipment, inelgieibleEquipment);
    }

    /// <summary>
    /// Polls once per frame until the full-screen panel closes.
    /// </summary>
    private IEnumerator CheckIneligibleEquipmentAfterLoad()
    {
        while (_gameState.FullScreenPanelOpen) yield return null;
        CheckIneligibleEquipmentOnDock();
    }

    /// <summary>
    /// Unequips each listed slot and clears EngineProblems. It then clamps Hull down to MaxHull and
    /// Crew down to Quarters. For example, Hull 40 with MaxHull 30 becomes 30, while Hull 20 is
    /// left alone. The game is unpaused only if no UI panels remain open.
    /// </summary>
    private void RemoveIneligibleEquipment(List<Slot> inelgieibleEquipment)
    {
        inelgieibleEquipment.ForEach(UnequipItem);
        _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.EngineProblems(), 0);
        if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull()) >
            _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()))
        {
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()));
        }
        if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew()) >
            _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()))
        {
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()));
        }
        if (_uiDirector.PanelsEmpty()) _gameState.GamePaused.SetValueAndForceNotify(false);
    }

    /// <summary>
    /// The unequip sound plays only when TryUnequip succeeds and the tutorial is not being entered.
    /// </summary>
    private void UnequipItem(Slot item)
    {
        var result = _equipmentService.TryUnequip(item);
        if (result.IsSuccess && !_gameState.EnteringTutorial)
        {
            _sfxService.Play(_sfxService.SFXList.Unequip);
        }
    }

    public void UpdateHaloTerrorState(int newState)
    {
        terrorState = newState;
    }

    /// <summary>
    /// Leaving a zone with any terror effect resets the state to neutral (1). Entering a charged
    /// zone maps Horror to 2, Port to 0 and Wonder to -1; other effects leave the state unchanged.
    /// Entering an uncharged zone that has an effect sets 1. The tutorial service is told None when
    /// leaving and the zone's effect otherwise.
    /// </summary>
    public void UpdateNodeZone(NodeZone nodeZone, bool leaving = false)
    {
        if (leaving)
        {
            if (nodeZone.TerrorEffect != NodeZone.ETerrorEffect.None)
            {
                terrorState = 1;
            }
        }
        else
        {
            if (nodeZone.Charge > 0)
            {
                switch (nodeZone.TerrorEffect)
                {
                    case NodeZone.ETerrorEffect.Horror:
                        terrorState = 2;
                        break;
                    case NodeZone.ETerrorEffect.Port:
                        terrorState = 0;
                        break;
                    case NodeZone.ETerrorEffect.Wonder:
                        terrorState = -1;
                        break;
                }
            }
            else if (nodeZone.TerrorEffect != NodeZone.ETerrorEffect.None)
            {
                terrorState = 1;
            }
        }
        _tutorialService.UpdateTerrorEffect(leaving ? NodeZone.ETerrorEffect.None : nodeZone.TerrorEffect);
    }

    /// <summary>
    /// Stops the terror and wonder loops, and cancels any pending interaction-prompt wait.
    /// </summary>
    public void OnDestroy()
    {
        StopAudio();
        if (_interactionPromptDisposable != null) _interactionPromptDisposable.Dispose();
    }

    /// <summary>
    /// Runs when the game state reports a return to the title screen. It clears the intro flag,
    /// silences the loops and tears the player down.
    /// </summary>
    public void ResetPlayer()
    {
        _gameState.ViewedIntro = false;
        StopAudio();
        Debug.Log("Resetting Player!");
        DisablePlayer();

    }

    private void StopAudio()
    {
        _sfxService.SetTerrorLoop(false);
        _sfxService.SetWonderLoop(false);
    }

    /// <summary>
    /// Subscriptions are disposed on every call. The _disabled flag only stops Destroy from being
    /// called a second time.
    /// </summary>
    private void DisablePlayer()
    {
        _updateDisposable.Dispose();
        _disposables.ForEach(x => x.Dispose());
        _disposables = new List<IDisposable>();

        if (_disabled)
            return;
        _disabled = true;
        Destroy(gameObject);
    }

    /// <summary>
    /// Sets the skybox for the current region, places the vessel and activates it. It then wires
    /// all input, weapon, heat, tick and quality subscriptions. The armament containers come from
    /// _playerAnimationManager, so AddLocomotive must already have run.
    /// </summary>
    public void EnablePlayer(Vector3 position)
    {
        var region = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion();
        var cRegion = _worldDataRepository.GetRegion(region);
        SwitchSkybox(cRegion);

        Trans.position = position;

        CurrentMomentum = PlayerMomentum.None;

        gameObject.SetActive(true);
        // InputUpdate receives every update event from the input source, whatever control it
        // names.
        _updateDisposable = _playerInput.WhenUpdate.Subscribe(InputUpdate);
        _disposables = new List<IDisposable>();
        _disposables.Add(_playerInput.WhenKeyUp.Subscribe(KeyUp));
        _disposables.Add(_playerInput.WhenKeyDown.Subscribe(KeyDown));

        _controllerService.BindActionToPanel(PanelType.Traversal, ControlOption.LightToggle, LightToggle);

        // Horn sound starts on key down and stops on key up.
        _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Horn).Subscribe(y =>
        {
            BeginHorn();
        }));

        _disposables.Add(_playerInput.WhenKeyUp.Where(x => x.Option == ControlOption.Horn).Subscribe(y =>
        {
            EndHorn();
        }));

        // FireKeyCheck runs on each update for either fire control, to detect trigger release
        // while overheated.
        _disposables.Add(_playerInput.WhenUpdate.Where(x => x.Option == ControlOption.Fire1 || x.Option == ControlOption.Fire2).Subscribe(y => {
            FireKeyCheck();
        }));

        _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Fire1).Subscribe(y => {
            WeaponKeyDown(true);
        }));

        // WeaponFiringUpdate reads both triggers, so each held event fires every weapon whose
        // input is above zero, not only Fire1.
        _disposables.Add(_playerInput.WhenKeyHeld.Where(x => x.Option == ControlOption.Fire1).Subscribe(y => {
            WeaponFiringUpdate();
        }));

        // Releasing the trigger clears the base firing flag for that weapon.
        _disposables.Add(_playerInput.WhenKeyUp.Where(x => x.Option == ControlOption.Fire1).Subscribe(y => {
            FiringPrimaryWeapon = false;
        }));

        _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Fire2).Subscribe(y => {
            WeaponKeyDown(false);
        }));

        _disposables.Add(_playerInput.WhenKeyHeld.Where(x => x.Option == ControlOption.Fire2).Subscribe(y => {
            WeaponFiringUpdate();
        }));

        _disposables.Add(_playerInput.WhenKeyUp.Where(x => x.Option == ControlOption.Fire2).Subscribe(y => {
            FiringSecondaryWeapon = false;
        }));

        _controllerService.BindActionToPanel(PanelType.Traversal, ControlOption.Interact, TryingToInteract);

        // _actorReady gates InputUpdate, FixedUpdate and UpdateAudioAndAnimation. TargetLayer is
        // passed to armaments in WeaponButtonDown.
        _actorReady = true;
        TargetLayer = "Agent";

        // A weapon change in the primary or secondary slot rebuilds the armament in the matching
        // container.
        _disposables.Add(_charOb.WhenEquipmentChange.Where(x => x.IsForWeapon() && x.Type == SlotType.Primary).Subscribe(x =>
        {
            EquipArmament(true, x.EquippedItem);
        }));

        _disposables.Add(_charOb.WhenEquipmentChange.Where(x => x.IsForWeapon() && x.Type == SlotType.Secondary).Subscribe(x =>
        {
            EquipArmament(false, x.EquippedItem);
        }));

        // Equips whatever the character already holds, since the change subscriptions only catch
        // later changes.
        EquipArmament(true, _characterService.GetArmament(SlotType.Primary));
        EquipArmament(false, _characterService.GetArmament(SlotType.Secondary));

        // Starts out of combat, both in the quality and in the field. CombatCheck writes the
        // quality only when its result differs from InCombat.
        _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.InCombat(), 0);
        InCombat = false;

        // Buffer(1) emits each tick as a one-item list, so CombatCheck and RandomDrawsUpdate each
        // run once per time tick.
        _disposables.Add(_time.WhenTicks.Buffer(1).Subscribe(x =>
        {
            CombatCheck();
        }));

        _disposables.Add(_time.WhenTicks.Buffer(1).Subscribe(x =>
        {
            RandomDrawsUpdate();
        }));

        // Each heat change matches exactly one filter of each pair (at or above the threshold, or
        // below it). So every change re-applies the heat damage animation flag and the
        // near-overheat warning state.
        _disposables.Add(_charOb.WhenHeatChange.Where(x => x >= _config.MaxHeat).Subscribe(x => {
            ReachedMaxHeat();
        }));

        _disposables.Add(_charOb.WhenHeatChange.Where(x => x < _config.MaxHeat).Subscribe(x => {
            DroppedBeneathMaxHeat();
        }));

        _disposables.Add(_charOb.WhenHeatChange.Where(x => x >= _config.NearOverheat).Subscribe(x => {
            NearOverheat();
        }));

        _disposables.Add(_charOb.WhenHeatChange.Where(x => x < _config.NearOverheat).Subscribe(x => {
            NotNearOverheat();
        }));

        // Ambient and engine-problem subscriptions are added last, after the previous quality
        // levels can be read from the current character.
        AvailableDiscoveries = new Dictionary<int, GameObject>();

        SetupAmbientMessageObserveable();
        SetupEngineProblemsObserveable();
    }

    /// <summary>
    /// Per-deck countdowns in time ticks. The dictionary is created lazily on the first tick that
    /// passes the gates in RandomDrawsUpdate.
    /// </summary>
    private Dictionary<int, float> DeckTimers;

    /// <summary>
    /// Runs once per tick, except when there is no character, time is stopped, a game is loading,
    /// the vessel is docked or a warp is playing. The first such tick only seeds each deck's timer
    /// within its min and max range. Each later tick subtracts 1. A deck at zero or below draws one
    /// storylet, and its timer is refilled from GetTime. For example, a seed of 3 reaches 0 on the
    /// third later tick.
    /// </summary>
    private void RandomDrawsUpdate()
    {
        if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame || _gameState.IsDocked.Value || _gameState.InWarpAnimation)
            return;

        if (DeckTimers == null)
        {
            DeckTimers = new Dictionary<int, float>();
            var decks = _storyletDecksLibrary.GetDeckPeriods();
            foreach (var deck in decks)
            {
                DeckTimers.Add(deck.Deck, UnityEngine.Random.Range(deck.MinTime, deck.MaxTime));
            }
        }
        else
        {
            var decks = _storyletDecksLibrary.GetDeckPeriods();
            foreach (var deck in decks)
            {
                DeckTimers[deck.Deck]--;
                if (DeckTimers[deck.Deck] <= 0)
                {
                    // Only root storylets for this deck that are open to the character are
                    // eligible. They are weighted by their Distribution value.
                    var storylets = _eventRepository.GetRootEventsForCharacterAndDeck(_characterService.CurrentCharacter, deck.Deck);
                    if (storylets.Count > 0)
                    {
                        var eligible = new List<Weighted<Event>>();
                        foreach (var storylet in storylets)
                        {
                            if (storylet.OpenFor(_characterService.CurrentCharacter))
                                eligible.Add(new Weighted<Event>(storylet.Distribution, storylet));
                        }

                        if (eligible.Count > 0)
                        {
                            var storyletChosen = _random.GetByRandomWeighted(eligible.Cast<IWeighted<Event>>());
                            _storyletController.GoToDiscoveryMustEvent(storyletChosen.Id);
                        }
                    }

                    // The timer refills whether or not an eligible storylet was found, so an empty
                    // deck simply waits another full period.
                    DeckTimers[deck.Deck] = _storyletDecksLibrary.GetTime(deck.Deck);
                }
            }
        }
    }

    /// <summary>
    /// Cleared by FireWeapon once the firing checks pass. FireKeyCheck sets it when the triggers
    /// are released during overheat, and on every check when not overheated. While overheated,
    /// firing waits for it.
    /// </summary>
    private bool _weaponsReleased = false;

    /// <summary>
    /// Ignores input during the 0.4 second pause cooldown. While overheated and not yet released,
    /// it returns without firing. Because FireWeapon clears the flag once its checks pass, an
    /// overheated vessel gets at most one shot per trigger press. Otherwise, each trigger above
    /// zero fires its weapon.
    /// </summary>
    private void WeaponFiringUpdate()
    {
        if(!_recentlyPaused)
        {
            if(_characterService.CurrentCharacter.OverheatState == OverheatState.Overheat && !_weaponsReleased)
            {
                _weaponsReleased = false;
                return;
            }
            if (_playerInput.GetInput(ControlOption.Fire1).Velocity > 0)
                {
                FireWeapon(true);
                }
            if (_playerInput.GetInput(ControlOption.Fire2).Velocity > 0) {
                FireWeapon(false);
            }
        }
    }
    private float _oldFireOne;
    private float _oldFireTwo;
    /// <summary>
    /// While overheated, a release is recorded only when each trigger is either falling since the
    /// last check or at most 0.05. For example, Fire1 going from 0.8 to 0.6 with Fire2 at 0 counts
    /// as released. Outside overheat, the flag is set on every check, so normal firing is never
    /// blocked.
    /// </summary>
    private void FireKeyCheck()
    {
        if (!_recentlyPaused)
        {
            if (_characterService.CurrentCharacter.OverheatState == OverheatState.Overheat)
            {
                if (_playerInput.GetInput(ControlOption.Fire1).Velocity < _oldFireOne
                    || _playerInput.GetInput(ControlOption.Fire1).Velocity <= .05f)
                    if (_playerInput.GetInput(ControlOption.Fire2).Velocity < _oldFireTwo
                        || _playerInput.GetInput(ControlOption.Fire2).Velocity <= .05f)
                        _weaponsReleased = true;
                
                _oldFireOne = _playerInput.GetInput(ControlOption.Fire1).Velocity;
                _oldFireTwo = _playerInput.GetInput(ControlOption.Fire2).Velocity;
            }
            else
            {
                _weaponsReleased = true;
            }
        }
    }

    private void BeginHorn()
    {
        _actorAudioManager.StartHorn();

    }

    private void EndHorn()
    {
        _actorAudioManager.EndHorn();
    }

    /// <summary>
    /// Starts the near-overheat warning only if no warning source is currently held.
    /// </summary>
    private void NearOverheat()
    {
        if (_overheatWarningSfxSource == null)
            NearOverheatingSfx();
    }

    private void NotNearOverheat()
    {
        if (_overheatWarningSfxSource != null)
            StopPlayingNearOverheatingSfx();
    }

    private void ReachedMaxHeat()
    {
        _playerAnimationManager.SetHeatDamageAnim(true);
    }

    private void DroppedBeneathMaxHeat()
    {
        _playerAnimationManager.SetHeatDamageAnim(false);
    }

    public DockingState CurrentDockingState()
    {
        return _dockingState;
    }

    #region Button Controls

    /// <summary>
    /// Ignored while the chart is open or was just closed, and during the pause cooldown.
    /// ToggleLights applies its own further checks.
    /// </summary>
    public void LightToggle()
    {
        if (!_gameState.InChart && !_gameState.RecentlyInChart && !_recentlyPaused)
        ToggleLights();
    }

    /// <summary>
    /// Only acts while there is fuel and the vessel is undocked. With Nominal heat, the lateral
    /// keys turn their thruster on unless the base class has thrust blocked. In any other overheat
    /// state, they only play the overheated-thruster sound, at most once per 0.5 seconds.
    /// </summary>
    public void KeyDown(ControlVelocity controlVelocity)
    {
        if (_characterService.CurrentCharacter.PercentageThroughFuel > 0)
        {
            if (_characterService.CurrentCharacter.OverheatState == OverheatState.Nominal)
            {
                if (_dockingState == DockingState.Undocked)
                {
                    switch (controlVelocity.Option)
                    {
                        case ControlOption.LateralThrustLeft:
                            _leftLateralOn = !_thrustBlocked;
                            break;
                        case ControlOption.LateralThrustRight:
                            _rightLateralOn = !_thrustBlocked;
                            break;
                    }
                }
            }
            //if heat level deep red or dark overheated
            else
            {
                if (_dockingState == DockingState.Undocked)
                {
                    if (controlVelocity.Option == ControlOption.LateralThrustLeft ||
                        controlVelocity.Option == ControlOption.LateralThrustRight)
                    {
                        if (_overheatThrustSFXCoolDown <= 0)
                        {
                            _actorAudioManager.TriggerLateralThrustersOverheated();
                            // Update subtracts deltaTime from this each frame, so the sound can
                            // repeat once it has dropped to zero or below.
                            _overheatThrustSFXCoolDown = .5f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lateral thrusters turn off on release in every state. Cruise toggles on release, and is
    /// ignored while paused, during the pause cooldown, or while a UI element has focus. Turning
    /// cruise on sets the target to ForwardThrust, and turning it off stops the vessel.
    /// </summary>
    public void KeyUp(ControlVelocity controlVelocity)
    {
        switch (controlVelocity.Option)
        {
            case ControlOption.LateralThrustLeft:
                _leftLateralOn = false;
                break;
            case ControlOption.LateralThrustRight:
                _rightLateralOn = false;
                break;
            case ControlOption.Cruise:
                if (_gameState.GamePaused.Value) return;
                if (_recentlyPaused || EventSystem.current.currentSelectedGameObject != null)
                {
                    return;
                }
                if (_cruiseControlEnabled)
                {
                    _cruiseControlEnabled = false;
                    _targetSpeed = 0;
                }
                else
                {
                    _cruiseControlEnabled = true;
                    _targetSpeed = ForwardThrust;
                }
                break;
        }
    }
    #endregion

    /// <summary>
    /// Each update does three things in order. A focused UI element outside the title screen, or a
    /// recent chart visit, starts a 0.4 second input cooldown; a cooldown already running is not
    /// restarted. Zero fuel, heat above 100 or a warp cuts all thrust and returns. Otherwise the
    /// axis sets target speed or turning.
    /// </summary>
    public void InputUpdate(ControlVelocity controlVelocity)
    {
        // Because && binds tighter than ||, a recent chart visit starts the cooldown even on the
        // title screen.
        if (EventSystem.current.currentSelectedGameObject != null && !_gameState.TitleScreen || _gameState.RecentlyInChart)
        {

            if (!_recentlyPaused)
            {
                _recentlyPaused = true;
                _recentPauseCoolDown = 0.4f;
            }
        }

        if (_characterService.CurrentCharacter.PercentageThroughFuel == 0 || _characterService.CurrentCharacter.Heat > 100 || _gameState.InWarpAnimation)
        {
            _targetSpeed = 0;
            _angularThruster = 0;
            _leftLateralOn = false;
            _rightLateralOn = false;
            return;
        }

        if (_actorReady && !_gameState.TitleScreen && !_gameState.LoadingGame && !_gameState.TimeStopped)
        {
            if (_gameState.GamepadActive.Value && EventSystem.current.currentSelectedGameObject != null)
            {
                return;
            }
            if (controlVelocity.Option == ControlOption.Vertical)
            {
                // Input strictly between -0.25 and Deadzone (also 0.25) stops the vessel unless
                // cruise is on. Below -0.25 it reverses, and above 0.25 it goes forward; either
                // way cruise is cancelled. Exactly 0.25 or -0.25 matches no branch and leaves the
                // target unchanged. For example, 0.1 stops the vessel and 0.6 sets ForwardThrust.
                if (controlVelocity.Velocity < Deadzone && controlVelocity.Velocity > -0.25f && !_cruiseControlEnabled)
                {
                    _targetSpeed = 0;
                }
                else if (controlVelocity.Velocity < -0.25f)
                {
                    _targetSpeed = -BackwardThrust;
                    _cruiseControlEnabled = false;
                }
                else if (controlVelocity.Velocity > Deadzone)
                {
                    _targetSpeed = ForwardThrust;
                    _cruiseControlEnabled = false;
                }
            }
            if (controlVelocity.Option == ControlOption.Horizontal)
            {
                // Same thresholds as the vertical axis, mapped to a turning direction of -1, 0 or
                // 1 with no cruise exception.
                if (controlVelocity.Velocity < Deadzone && controlVelocity.Velocity > -0.25f)
                {
                    _angularThruster = 0;
                }
                else if (controlVelocity.Velocity < -0.25f)
                {
                    _angularThruster = -1;
                }
                else if (controlVelocity.Velocity > Deadzone)
                {
                    _angularThruster = 1;
                }
            }
        }
    }

    /// <summary>
    /// Waits in unscaled time, so the wait still completes when the time scale is zero. It clears
    /// InterfaceRecentlySelected only if nothing is focused by then. _selectedCooldown keeps a
    /// second run from starting while this one is active.
    /// </summary>
    private IEnumerator SelectedUiCooldown()
    {
        _selectedCooldown = true;
        var cur = 0f;
        while (cur < _cooldownDelay)
        {
            cur += Time.unscaledDeltaTime;
            yield return null;
        }
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            _gameState.InterfaceRecentlySelected = false;
        }
        _selectedCooldown = false;
    }
    private bool _selectedCooldown = false;

    private float _overheatThrustSFXCoolDown;

    /// <summary>
    /// Per frame it handles the UI-selection cooldown, the interact key reset, the pause cooldown
    /// countdown, base movement, terror build-up and loops, overheat recovery, skybox scrolling and
    /// the region-edge check.
    /// </summary>
    protected override void Update()
    {
        if (EventSystem.current.currentSelectedGameObject != null && !_selectedCooldown)
        {
            _cooldownDelay = .2f;
            if (!_selectedCooldown)
            {
                _gameState.InterfaceRecentlySelected = true;
                StartCoroutine(SelectedUiCooldown());
            }
        }

        _overheatThrustSFXCoolDown -= Time.deltaTime;

        // Once the interact input falls to 0.1 or less, the discovery service's key-down state is
        // cleared.
        if (_playerInput.GetInput(ControlOption.Interact).Velocity <= 0.1 && _availableDiscoveries != null)
        {
            _availableDiscoveries.SetKeyDownFalse();
        }

        // When the 0.4 second cooldown ends, the recent-chart flag is cleared too, but only if the
        // chart is no longer open.
        if (_recentlyPaused)
        {
            _recentPauseCoolDown -= Time.deltaTime;
            if (_recentPauseCoolDown <= 0)
            {
                _recentlyPaused = false;
                if(_gameState.RecentlyInChart && !_gameState.InChart)
                {
                    _gameState.RecentlyInChart = false;
                }
            }
        }
        base.Update();
        // Terror builds from frame time, the current terror state and whether the lights are on.
        _characterUpdateHandler.TerrorIncrease(_unityTime.DeltaTime(), terrorState, LightsOn);

        _sfxService.SetTerrorLoop(terrorState > 1);
        _sfxService.SetWonderLoop(terrorState < 0);

        // The state is read before and after OverheatStateUpdate, so the cooldown sound plays only
        // on the frame the state first becomes Recover.
        if (_characterService.CurrentCharacter.OverheatState != OverheatState.Nominal)
        {
            
            var isRecover =
                _characterService.CurrentCharacter.OverheatState == OverheatState.Recover;
            _characterUpdateHandler.OverheatStateUpdate(_unityTime.DeltaTime());

            if (_characterService.CurrentCharacter.OverheatState == OverheatState.Recover &&
                !isRecover)
                CooldownSfx();
        }

        UpdateSkyboxUVs();
        CheckRegionBounds();
    }

    /// <summary>
    /// Region name recorded by Warp. WarpGate compares it with landmark WarpTo values to find the
    /// return gate.
    /// </summary>
    private string currentRegion;
    /// <summary>
    /// Destination region name set by Warp and matched against region names in WarpGate.
    /// </summary>
    private string destRegion;
    /// <summary>
    /// Set by WarpGate when the destination is found. Unwarp uses it to pick the new skybox.
    /// </summary>
    private RegionData destRegionData;

    /// <summary>
    /// Measures how far the vessel is past the region edge: distance from the region centre, in 2D,
    /// minus the radius. For example, a centre of (0,0), a radius of 1000 and a position of
    /// (1300,0) give 300. Past LeavingDistance1, one leaving message is shown at a time. Past
    /// LeavingDistance2, a forced event is requested unless the game is paused. Both checks are
    /// skipped while fading or warping.
    /// </summary>
    private void CheckRegionBounds()
    {
        if (_gameState.Fading || _gameState.InWarpAnimation)
            return;

        var reg = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion();
        var rgn = _worldDataRepository.GetRegion(reg);

        var distFromRegionCenter = Vector2.Distance(rgn.Position, transform.position);
        distFromRegionCenter -= rgn.Radius;

        if (distFromRegionCenter > _config.LeavingDistance1)
        {
            // Drops the reference once the shown message is no longer active, so a new one can be
            // displayed.
            if(outOfBoundsMessage != null && !outOfBoundsMessage.isActiveAndEnabled)
            {
                outOfBoundsMessage = null;
            }

            if (outOfBoundsMessage == null)
            {
                // BlueKingdom uses its own set of leaving lines. Either way, one line is picked at
                // random.
                if (reg.WorldRegion != WorldRegion.BlueKingdom)
                {
                    outOfBoundsMessage = _onScreenMessageService.Display(
                        new List<string>() {LeavingRegionStrings[_random.RandomInt(LeavingRegionStrings.Length)]});
                }
                else
                {
                    outOfBoundsMessage = _onScreenMessageService.Display(
                    new List<string>() { LeavingRegionStringsBK[_random.RandomInt(LeavingRegionStringsBK.Length)] });
                }
            }
        }

        if (distFromRegionCenter > _config.LeavingDistance2)
        {
            // The forced event id is chosen by whether the current region is BlueKingdom.
            if(!_gameState.GamePaused.Value)_storyletController.GoToDiscoveryMustEvent(reg.WorldRegion == WorldRegion.BlueKingdom ? 307193 : 290109);
        }
    }

    public override void PlayLevelUpAnimation()
    {
        LevelUpAnimation.Play();
    }

    /// <summary>
    /// Ignored while paused. CanInteract is called with false before the current discovery is
    /// interacted with.
    /// </summary>
    public void TryingToInteract()
    {
        if (_gameState.GamePaused.Value)
        {
            return;
        }
        if (_availableDiscoveries.CanInteract(false))
        {
            _availableDiscoveries.InteractWith();
        }    
    }

    private void UpdateSkyboxUVs()
    {
        Skybox.material.mainTextureOffset = new Vector2(Trans.position.x / TraversalSpeed, Trans.position.y / TraversalSpeed);
    }

    /// <summary>
    /// After base damage handling, the same amount is taken off the Hull quality as a negative
    /// change.
    /// </summary>
    public override void ReceivedDamage(int damage, Vector2 force, Actor firingActor = null)
    {
        base.ReceivedDamage(damage, force, firingActor);
        _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -damage);
    }

    /// <summary>
    /// Each weapon effect gets its own roll from RandomInt(101). When the roll is at or below
    /// ChanceToApplyEffect, all of that effect's quality effects are enacted on the character. A
    /// null or empty list does nothing.
    /// </summary>
    public override void CheckWeaponEffects(List<WeaponQEffect> weaponEffects)
    {
        if (weaponEffects == null || weaponEffects.Count <= 0)
            return;

        foreach (var effect in weaponEffects)
        {
            var chance = _random.RandomInt(101);

            if (chance <= effect.ChanceToApplyEffect)
            {
                effect.QualityEffects.ForEach(x => _characterService.CurrentCharacter.EnactQEffect(x.AsQEffect(_qualityRepository)));
            }
        }
    }

    /// <summary>
    /// Integer arithmetic truncates. For example, 37 of 60 gives 3700 / 60 = 61. A MaxHull of 0
    /// raises DivideByZeroException.
    /// </summary>
    public int ReturnCurrentHullAsPercentage()
    {
        var maxHull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
        var currentHull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
        return currentHull * 100 / maxHull;
    }

    /// <summary>
    /// Runs only outside warps, loading, stopped time and the title screen, with a ready actor and
    /// a character. Fuel burns whenever any thrust is requested, or while fuel is already at zero.
    /// With fuel left, physics runs only when Undocked or Undocking, and lateral thrust adds heat
    /// through HeatBank.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (!_gameState.InWarpAnimation && _actorReady && !_gameState.TitleScreen && !_gameState.LoadingGame && !_gameState.TimeStopped && _characterService.CurrentCharacter != null)
        {
            var moving = _leftLateralOn || _rightLateralOn || _angularThruster != 0f || _targetSpeed != 0 || _characterService.CurrentCharacter.PercentageThroughFuel == 0;
            if (moving)
            {
                // reduce fuel
                _characterUpdateHandler.FuelReduction(_unityTime.FixedDeltaTime());
            }

            if (_characterService.CurrentCharacter.PercentageThroughFuel > 0)
            {
                if (_dockingState == DockingState.Undocked || _dockingState == DockingState.Undocking)
                {
                    ActorRb.freezeRotation = _dockingState == DockingState.Docked;
                    PhysicsUpdate(_unityTime.FixedDeltaTime(), _dockingState == DockingState.Undocked || _dockingState == DockingState.Undocking);
                }

                // Heat
                if (_rightLateralOn || _leftLateralOn)
                {
                    // Heat for this step scales with the physics step and the locomotive's
                    // ThrustDepletion. If the total would reach 99, both lateral thrusters are
                    // cut, but the heat is still banked.
                    var heatToAdd = _config.HeatPerBurstLateral * _unityTime.FixedDeltaTime() * ThrustDepletion;
                    if (_characterService.CurrentCharacter.Heat + heatToAdd + HeatBank >= 99)
                    {
                        _rightLateralOn = false;
                        _leftLateralOn = false;
                    }

                    HeatBank += heatToAdd;
                }

                // Only whole units reach HeatIncrease. The overheated-damage sound plays when the
                // increase reports true while already overheated, and the cooldown sound plays on
                // entering Recover.
                if (HeatBank >= 1)
                {
                    var currentOverheat = (_characterService.CurrentCharacter.OverheatState == OverheatState.Overheat);
                    var currentRecover = (_characterService.CurrentCharacter.OverheatState == OverheatState.Recover);
                    if (_characterUpdateHandler.HeatIncrease((int)HeatBank) && (int)HeatBank > 0)
                    {
                        if (currentOverheat) OverheatedFiredWeaponSfx();
                    }
                    if (_characterService.CurrentCharacter.OverheatState == OverheatState.Recover && !currentRecover)
                        CooldownSfx();
                }
                // Keeps only the fraction. For example, a bank of 2.7 sends 2 and keeps 0.7; a
                // bank below 1 is unchanged.
                HeatBank %= 1;
            }
        }
    }

    public override void OverheatedFiredWeaponSfx()
    {
        _actorAudioManager.TriggerOverheatedDamage();
    }

    public override void CooldownSfx()
    {
        _actorAudioManager.TriggerOverheatedCooldown();
    }

    public override void NearOverheatingSfx()
    {
    }

    public override void StopPlayingNearOverheatingSfx()
    {
    }

    /// <summary>
    /// Feeds thrust state to animation and audio, and reclassifies momentum. lateralState is 1 for
    /// left and -1 for right, and right wins if both are on. Animation is left alone while
    /// Undocking, because ThrustOutOfDock drives it then.
    /// </summary>
    protected override void UpdateAudioAndAnimation()
    {
        if (_actorReady && !_gameState.TitleScreen && !_gameState.LoadingGame && !_gameState.TimeStopped)
        {
            int lateralState = 0;
            if (_leftLateralOn) lateralState = 1;
            if (_rightLateralOn) lateralState = -1;

            if (_playerAnimationManager != null)
            {
                if (_dockingState == DockingState.Docking)
                {
                    _playerAnimationManager.SetDockingAnim();
                }
                else if (_dockingState == DockingState.Docked)
                {
                    _playerAnimationManager.SetProperties(0, 0, 0);
                }
                else if (_dockingState != DockingState.Undocking)
                {
                    _playerAnimationManager.SetProperties(_angularThruster, _targetSpeed / MaxSpeed, lateralState);
                }
            }
            if (_actorAudioManager != null)
            {
                _actorAudioManager.SetProperties(_angularThruster, _targetSpeed / MaxSpeed, lateralState,
                    _leftLateralOn || _rightLateralOn);
            }

            // The Medium test uses _targetSpeed, not ForwardVel. With MaxSpeed 500, a ForwardVel
            // of 300 and a target of 450 match no branch, so momentum keeps its previous value.
            if (ForwardVel <= SlowSpeedUpperLimit && CurrentMomentum != PlayerMomentum.Slow)
            {
                CurrentMomentum = PlayerMomentum.Slow;
            }

            if (ForwardVel > SlowSpeedUpperLimit && _targetSpeed < MediumSpeedUpperLimit &&
                CurrentMomentum != PlayerMomentum.Medium)
            {
                CurrentMomentum = PlayerMomentum.Medium;
            }

            if (ForwardVel >= MediumSpeedUpperLimit && CurrentMomentum != PlayerMomentum.Fast)
            {
                CurrentMomentum = PlayerMomentum.Fast;
            }
        }
    }

    /// <summary>
    /// Empties the matching container first, so a null item simply leaves that slot without a
    /// visible weapon. The prefab is instantiated under the container and stored as the primary or
    /// secondary armament.
    /// </summary>
    public void EquipArmament(bool primary, IEquipment equipment)
    {
        var container = primary ? _playerAnimationManager.PrimaryWeapon : _playerAnimationManager.SecondaryWeapon;
        ClearCurrentWeapon(container);

        if (equipment == null)
        {
            return;
        }

        var armament = _instantiator.Instantiate<Armament>(container.transform, equipment.GameObject);
        if (primary)
        {
            PrimaryWeapon = armament;
        }
        else
        {
            SecondaryWeapon = armament;
        }
    }

    /// <summary>
    /// Children are copied to a list before destruction. In play mode Destroy runs at the end of
    /// the frame; in edit mode only DestroyImmediate is allowed.
    /// </summary>
    private void ClearCurrentWeapon(Transform weapon)
    {
        var childCount = weapon.childCount;
        if (childCount > 0)
        {
            var weaponObjects = weapon.Cast<Transform>().Select(child => child.gameObject).ToList();
            if (Application.isPlaying)
            {
                weaponObjects.ForEach(Destroy);
            }
            else
            {
                weaponObjects.ForEach(x => DestroyImmediate(x));
            }
        }
    }

    /// <summary>
    /// Fires only if the weapon exists, the game is not paused, in the chart, warping, docked or
    /// docking, and the cursor is not over UI. The released flag is cleared at that point, even if
    /// a later check then refuses the shot. A weapon that is cooling down, switched off by a
    /// manifest effect, or not a Gun or Mine does not fire.
    /// </summary>
    public override void FireWeapon(bool primary)
    {
        if (primary && PrimaryWeapon == null)
            return;
        if (!primary && SecondaryWeapon == null)
            return;
        if (_gameState.GamePaused.Value || _gameState.InChart || _gameState.InWarpAnimation || _gameState.IsDocked.Value || _dockingState == DockingState.Docking || _dockingState == DockingState.Docked)
        {
            return;
        }
        if(_gameState.CursorOverUI)
        {
            return;
        }
        _weaponsReleased = false;
        if (primary)
        {
            if (PrimaryWeapon.WeaponCoolingdown || ActiveEffects.Contains(HeatQualitativeConsequence.ManifestEffect.PrimaryWeaponOff))
            {
                return;
            }

            if (PrimaryWeapon.Category != ArmamentCategory.Gun && PrimaryWeapon.Category != ArmamentCategory.Mine)
                return;
        }
        else
        {
            if (SecondaryWeapon.WeaponCoolingdown || ActiveEffects.Contains(HeatQualitativeConsequence.ManifestEffect.SecondaryWeaponOff))
            {
                return;
            }

            if (SecondaryWeapon.Category != ArmamentCategory.Gun && SecondaryWeapon.Category != ArmamentCategory.Mine)
                return;
        }

        base.FireWeapon(primary);
    }

    /// <summary>
    /// A repeated effect is not added or applied again. Observers are notified with the full list
    /// either way.
    /// </summary>
    public void AddManifestEffect(HeatQualitativeConsequence.ManifestEffect effect)
    {
        if (!ActiveEffects.Contains(effect))
        {
            ActiveEffects.Add(effect);
            ApplyManifestEffect(effect);
        }

        _charOb.ManifestEffectChange(ActiveEffects);
    }

    /// <summary>
    /// Resetting both lateral modifiers to 1 undoes any stuck or overdriven thruster.
    /// </summary>
    public void ClearManifestEffects()
    {
        RightLateralMod = 1f;
        LeftLateralMod = 1f;
        ActiveEffects.Clear();
        _charOb.ManifestEffectChange(ActiveEffects);
    }

    /// <summary>
    /// SingleStuckThruster zeroes one side's lateral modifier and ThrusterOverdrive doubles one
    /// side's, each side chosen 50/50. A later effect can overwrite a side set earlier. Other
    /// effects are only recorded in ActiveEffects.
    /// </summary>
    private void ApplyManifestEffect(HeatQualitativeConsequence.ManifestEffect effect)
    {
        if (effect == HeatQualitativeConsequence.ManifestEffect.SingleStuckThruster)
        {
            if (UnityEngine.Random.value < .5)
                RightLateralMod = 0;
            else LeftLateralMod = 0;
        }

        if (effect == HeatQualitativeConsequence.ManifestEffect.ThrusterOverdrive)
        {
            if (UnityEngine.Random.value < .5)
            {
                Debug.Log("RIGHT OVERDRIVE");
                RightLateralMod = 2f;
            }
            else
            {
                Debug.Log("LEFT OVERDRIVE");
                LeftLateralMod = 2f;
            }
        }
    }

    /// <summary>
    /// Copies the locomotive's movement tuning into the base Actor. It parents the prefab under
    /// PrefabContainer, keeping its local transform, and takes over its animation manager, audio
    /// manager and headlights. Those are the references EquipArmament, the horn, the heat sounds
    /// and ToggleLights use later.
    /// </summary>
    public void AddLocomotive(LocomotiveProperties locomotiveProperties)
    {
        ForwardThrust = locomotiveProperties.ForwardThrust;
        BackwardThrust = locomotiveProperties.BackwardThrust;
        LateralThrust = locomotiveProperties.LateralThrust;
        AngularThrust = locomotiveProperties.AngularThrust;
        AngularSpeedModifier = locomotiveProperties.AngularSpeedModifier;
        MaxSpeed = locomotiveProperties.MaxSpeed;
        Mass = locomotiveProperties.Mass;
        LinearDrag = locomotiveProperties.LinearDrag;
        LinearDragStopMod = locomotiveProperties.LinearDragStopMod;
        AngularDrag = locomotiveProperties.AngularDrag;
        SkidSuppression = locomotiveProperties.SkidSuppression;
        ThrustDepletion = locomotiveProperties.ThrustDepletion;
        ThrustRegain = locomotiveProperties.ThrustRegain;
        locomotiveProperties.Trans.SetParent(PrefabContainer, false);
        _playerAnimationManager = locomotiveProperties.PlayerAnimationManager;
        _actorAudioManager = locomotiveProperties.ActorAudioManager;
        _headlightGameObjects = locomotiveProperties.HeadlightGameObjects;

        _characterService.EnsureCorrectSlotsAreActive();
    }

    /// <summary>
    /// Ignored in the debug screen, while paused, or just after a UI element had focus. Otherwise
    /// it flips the lights, plays the matching sound, sets each non-null headlight active or
    /// inactive, and stores the inverse in PlayerHeadlightOff.
    /// </summary>
    public void ToggleLights()
    {
        if (_gameState.InDebugScreen || _gameState.GamePaused.Value || _gameState.InterfaceRecentlySelected)
            return;

        LightsOn = !LightsOn;

        _sfxService.Play(LightsOn ? _sfxService.SFXList.HeadlightsOn : _sfxService.SFXList.HeadlightsOff);

        foreach (var headlightGameObject in _headlightGameObjects)
        {
            if (headlightGameObject != null)
                headlightGameObject.SetActive(LightsOn);
        }

        _gameState.PlayerHeadlightOff = !LightsOn;
    }

    /// <summary>
    /// The vessel counts as in combat when any actor in the node graph at its position is within
    /// InCombatCheckDistance and its AgentController's CurrentOpponent is this game object. The
    /// InCombat quality is written only when that result changes.
    /// </summary>
    public void CombatCheck()
    {
        if (_characterService.CurrentCharacter == null)
            return;

        var graph = _metaNodeGraph.GetGraphForPoint(transform.position);
       
        bool inCombat = false;

        if (graph != null && graph.Actors != null)
        {
            foreach (var actor in graph.Actors)
            {
                // Unity's Equals(null) catches actors whose objects have been destroyed but are
                // still referenced in the list.
                if (actor != null && !actor.Equals(null) && Vector2.Distance(actor.transform.position, transform.position) < _config.InCombatCheckDistance)
                {
                    var agentController = (AgentController)actor;

                    if (agentController)
                        if (agentController.CurrentOpponent == gameObject)
                            inCombat = true;
                }
            }
        }
        
        if (inCombat != InCombat)
        {
            InCombat = inCombat;
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.InCombat(), InCombat ? 1 : 0);
        }
    }

    /// <summary>
    /// Any earlier warp wait is stopped before a new one starts with the current WarpPortName.
    /// </summary>
    public void TryToWarp()
    {
        if (_warpCoroutine != null)
        {
            StopCoroutine(_warpCoroutine);
            _warpCoroutine = null;
        }

        var c = WarpPortName;
        _warpCoroutine = StartCoroutine(WarpToPort(c));
    }

    /// <summary>
    /// Waits for the debug screen to close and for a scene named after the port to be found. If
    /// that scene is already loaded, it sets HavePortToWarpTo. Either way it then waits until that
    /// flag is true.
    /// </summary>
    private IEnumerator WarpToPort(string portName)
    {
        while (_gameState.InDebugScreen)
            yield return null;

        var sceneToLoad = SceneManager.GetSceneByName(portName);
        while (sceneToLoad.name == null)
        {
            sceneToLoad = SceneManager.GetSceneByName(portName);
            yield return null;
        }

        if (sceneToLoad.isLoaded)
        {
           _gameState.HavePortToWarpTo = true;
        }

        while (!_gameState.HavePortToWarpTo)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Replaces only the z angle and keeps x and y. Clearing WarpPortName and HavePortToWarpTo
    /// means the next warp must set both again.
    /// </summary>
    private void SetPositionAndRotationAfterWarp(Vector3 pos, float zRot)
    {
        var originalRot = transform.eulerAngles;
        transform.eulerAngles = new Vector3(originalRot.x, originalRot.y, zRot);
        transform.position = pos;

        WarpPortName = string.Empty;
        _gameState.HavePortToWarpTo = false;
    }

    public void FireHeatDamageSfx()
    {
        _actorAudioManager.TriggerOverheatedDamage();
    }
    /// <summary>
    /// Rebuilds both armaments from the current slots. After AddLocomotive, this places them in the
    /// new locomotive's weapon containers.
    /// </summary>
    public void EnsureWeaponsStayEquippedWhenChangingLocomotives()
    {
        EquipArmament(true, _characterService.GetArmament(SlotType.Primary));
        EquipArmament(false, _characterService.GetArmament(SlotType.Secondary));
    }

    /// <summary>
    /// The clone is made under the prototype's parent and activated, so the prototype itself can
    /// stay inactive as a template.
    /// </summary>
    public void ShowQualityNotification(Quality quality, int amount, int delay)
    {
        var notification = Instantiate(QualityNotificationPrototype, QualityNotificationPrototype.transform.parent);
        notification.gameObject.SetActive(true);
        notification.Setup(quality, amount, delay);
    }

    /// <summary>
    /// Stops the vessel and marks the warp as playing. It takes the current discovery's gate
    /// animation manager and clears the discoveries. If a gate manager exists, it plays the warp
    /// with WarpGate as the callback and records the destination and departure region names for
    /// that callback.
    /// </summary>
    public void Warp(string newRegion)
    {
        _gameState.InWarpAnimation = true;
        ActorRb.velocity = Vector2.zero;

        var gateAnimationManager = (GateAnimationManager)_availableDiscoveries.GetCurrentDiscoveryBehaviour().AnimationManager;
        _availableDiscoveries.ClearDiscoveries();
        if (gateAnimationManager != null)
        {
            gateAnimationManager.PlayWarp(WarpGate);

            destRegion = newRegion;
            var currentregion = _worldDataRepository.GetRegion(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion());
            currentRegion = currentregion.Name;
        }
    }
    /// <summary>
    /// Looks up the region named destRegion. In each segment, a landmark that warps to the departed
    /// region (a return gate) sets the arrival point. Failing that, a major port landmark sets it.
    /// A return gate in a later segment overrides earlier picks, but a major port never overrides a
    /// return gate. The landmark's local position is rotated by the segment's rotation and added to
    /// the region position. For example, a region at (1000,0), a rotation of 90 and a local (100,0)
    /// give (1000,100).
    /// </summary>
    public void WarpGate()
    {
        var foundDest = false;
        var destPos = new Vector2(0, 0);
        Region region = null;
        Segment destSegment = null;
        foreach (var rgn in _characterService.CurrentCharacter.GeneratedWorld.Regions)
        {
            var rgnData = _worldDataRepository.GetRegion(rgn);
            if (rgnData.Name == destRegion)
            {
                destRegionData = rgnData;
                region = rgn;
                foreach (var seg in rgn.SegmentList())
                {
                    var isHome = _worldDataRepository.GetScene(seg.SkylessScene).LandmarkDatas.FirstOrDefault(x => x.MajorPort);
                    var hasSendinPortY = _worldDataRepository.GetScene(seg.SkylessScene).LandmarkDatas.FirstOrDefault(x => x.WarpTo == currentRegion);
                    if (hasSendinPortY != null)
                    {
                        foundDest = true;
                        destSegment = seg;
                        destPos = _worldDataRepository.GetRegion(rgn).Position +
                            (Vector2)((Quaternion.Euler(0, 0, seg.GetRotation()) * hasSendinPortY.LocalPosition));
                    }
                    if (isHome != null && !foundDest)
                    {
                        destSegment = seg;
                        destPos = _worldDataRepository.GetRegion(rgn).Position +
                            (Vector2)((Quaternion.Euler(0, 0, seg.GetRotation()) * isHome.LocalPosition));
                    }
                }
            }
        }

        // MovePlayer reads this position when LoadRegion invokes it. The region change is applied
        // 0.3 seconds of real time later.
        newPos = destPos;
        StartCoroutine(SetupRegionChange(destSegment, .3f));
        _worldGenerator.LoadRegion(region, MovePlayer, Unwarp, false);
    }

    /// <summary>
    /// Real-time waiting keeps the delay independent of the time scale. It then records the new
    /// segment, checks region-visit achievements and updates the ambient colour for the segment.
    /// </summary>
    private IEnumerator SetupRegionChange(Segment newSegment, float delayTime)
    {
        yield return new WaitForSecondsRealtime(delayTime);
        _characterService.CurrentCharacter.GeneratedWorld.UpdateCharacterPosition(newSegment);
        _achievementService.VisitedRegionsCheck(StateTriggered.Regions);
        _ambientColourService.SegmentChange(_characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment());
    }

    /// <summary>
    /// Target position from WarpGate, with z set to 0 by the Vector2 conversion.
    /// </summary>
    private Vector3 newPos;
    private void MovePlayer()
    {
        transform.position = newPos;
    }

    /// <summary>
    /// Hides the vessel only while a warp animation is in progress.
    /// </summary>
    public void WarpHide()
    {
        if (_gameState.InWarpAnimation)
            PrefabContainer.gameObject.SetActive(false);

    }
    /// <summary>
    /// Runs once LoadRegion is done. It applies the destination skybox, plays the exit animation of
    /// the gate in the current segment and matches its rotation. It then shows the vessel, ends the
    /// warp state and starts spawning in each node zone of the segment.
    /// </summary>
    private void Unwarp()
    {
        SwitchSkybox(destRegionData);
        var gateManager = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment().SkylessScene.ScriptInstance.GetComponentInChildren<GateAnimationManager>();
        if (gateManager != null)
        {
            gateManager.ExitAnimation();
            transform.rotation = gateManager.transform.rotation;
        }

        PrefabContainer.gameObject.SetActive(true);
        _gameState.InWarpAnimation = false;
        _characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment().SkylessScene.ScriptInstance.NodeZones.ForEach(x => x.InitiateSpawning());
    }

    public void SwitchSkybox(RegionData rgn)
    {
        SkyboxMeshRenderer.material = rgn.SkyboxMaterial;
    }

    /// <summary>
    /// Does nothing while docked, paused or with the cursor over UI, or when the slot is empty. The
    /// armament is told whether the vessel is currently overheated.
    /// </summary>
    public void WeaponKeyDown(bool primary)
    {
        if (_gameState.IsDocked.Value || _gameState.GamePaused.Value || _gameState.CursorOverUI)
            return;
        var armament = primary ? PrimaryWeapon : SecondaryWeapon;

        if (armament == null)
            return;
        
        armament.WeaponButtonDown(TargetLayer, _characterUpdateHandler, this, _characterService.CurrentCharacter.OverheatState == OverheatState.Overheat);
    }

    /// <summary>
    /// Stores the callback that SetAsDocked calls once the move finishes. The animator, audio and
    /// target object all come from the port itself.
    /// </summary>
    public void PrepareToDock(PortBehaviour dock, Action<PortBehaviour, bool> callback, bool major)
    {
        _callbackDock = callback;
        PreparedToDock(dock, null, null, null, major);
    }

    /// <summary>
    /// Docking at a discovery uses the given animator, clip and object, and has no completion
    /// callback.
    /// </summary>
    public void PrepareToDockAtDiscovery(Animator dAnim, RandomClip rClip, GameObject gObj)
    {
        PreparedToDock(null, dAnim, rClip, gObj, false);
    }

    /// <summary>
    /// Invoked once by SetAsDocked and then cleared, so each PrepareToDock produces at most one
    /// callback.
    /// </summary>
    private Action<PortBehaviour, bool> _callbackDock;

    private IDisposable _interactionPromptDisposable;
    /// <summary>
    /// Only one wait is kept. Disposing the previous subscription stops its coroutine, and the new
    /// callback runs on the first frame the game is paused.
    /// </summary>
    public void UpateInteractionPrompt(Action callback)
    {
        if (_interactionPromptDisposable != null)
        {
            _interactionPromptDisposable.Dispose();
        }
        _interactionPromptDisposable = Observable.FromCoroutine(() => WaitForDock(callback)).Subscribe();
    }

    private IEnumerator WaitForDock(Action callback)
    {
        while (!_gameState.GamePaused.Value)
        {
            yield return null;
        }
        callback();
    }


    /// <summary>
    /// Chooses the animator, audio and object from the port or from the discovery arguments, and
    /// turns off cruise. It moves to the animator's position, falling back to the object's
    /// position. The vessel is then tweened over DockAnimDuration to the dock, facing the dock's
    /// angle or the angle turned 180 degrees, whichever is within 90 degrees of its current
    /// heading. SetAsDocked runs when the timer fires.
    /// </summary>
    private void PreparedToDock(PortBehaviour dock, Animator dAnim, RandomClip rClip, GameObject gObj, bool major)
    {
        Animator dockAnim = dock == null ? dAnim : dock.DockAnimation;
        RandomClip dockingAudioRandomClip = dock == null ? rClip : dock.DockingAudio;
        GameObject dockGameObject = dock == null ? gObj : dock.gameObject;
        if (_cruiseControlEnabled)
        {
            _cruiseControlEnabled = false;
            _targetSpeed = 0;
        }
        Vector3 destination;

        if (dockAnim != null)
        {
            destination = dockAnim.transform.position;
        }
        else
        {
            if (dock != null)
                Debug.Log("Dock is missing capsule collider SettingId: " + dock.SettingId);
            else
                Debug.Log("Dock is missing capsule collider: " + dockGameObject.name);
            destination = dockGameObject.transform.position;
        }
        var endRotation = dockGameObject.transform.eulerAngles;

        if (dockAnim != null)
        {
            dockAnim.SetBool("Docking", true);
        }
        if (dockingAudioRandomClip != null)
            dockingAudioRandomClip.PlayRandom();

        _dockingState = DockingState.Docking;
        ActorRb.velocity = Vector2.zero;
        ActorRb.angularVelocity = 0;
        var baseRot = Trans.eulerAngles.z;
        var deltaRot = Mathf.Abs(Mathf.DeltaAngle(baseRot, endRotation.z));
        var shouldBeRot = Vector3.zero;
        // Example: heading 10 and dock 170 differ by 160, which is over 90, so the target becomes
        // 350.
        if (deltaRot <= 90)
        {
            shouldBeRot = endRotation;
        }
        else
        {
            shouldBeRot = endRotation + new Vector3(0, 0, 180);
        }
        ActorRb.DOMove(destination, _config.DockAnimDuration);
        Trans.DORotate(shouldBeRot, _config.DockAnimDuration);
        Observable.Timer(TimeSpan.FromSeconds(_config.DockAnimDuration)).Subscribe(_ =>
        {
            SetAsDocked(dock, dockAnim, major);
        });
    }

    /// <summary>
    /// The Equals(null) test skips the rigidbody if its object was destroyed during the tween
    /// delay. The stored callback runs once, then the port is told that the sequence finished.
    /// </summary>
    private void SetAsDocked(PortBehaviour dock, Animator dockAnim, bool major)
    {
        if(!ActorRb.Equals(null))ActorRb.isKinematic = false;
        _dockingState = DockingState.Docked;
        if (_callbackDock != null)
        {
            _callbackDock(dock, major);
            _callbackDock = null;
        }
        if (dock != null)
        {
            dock.FinishedDockingSequence();
        }

    }

    /// <summary>
    /// Docks immediately with no movement tween. The callback receives the port's own IsMajorPort
    /// value.
    /// </summary>
    public void DockOnStart(PortBehaviour dock, Action<PortBehaviour, bool> callback)
    {
        if (dock.DockAnimation != null)
        {
            dock.DockAnimation.SetBool("Docking", true);
        }
        _dockingState = DockingState.Docked;
        if (callback != null)
            callback(dock, dock.IsMajorPort);
        if (dock != null)
        {
            dock.FinishedDockingSequence();
        }
    }

    /// <summary>
    /// Sets Undocked at once, and for a given port finishes its sequence, resets the Docking
    /// animator bool and plays its docking clip.
    /// </summary>
    public void SetAsUndocked(PortBehaviour dock = null)
    {
        _dockingState = DockingState.Undocked;
        if (dock != null)
        {
            dock.FinishedDockingSequence();
            if (dock.DockAnimation != null)
            {
                dock.DockAnimation.SetBool("Docking", false);
            }
            if (dock.DockingAudio != null)
                dock.DockingAudio.PlayRandom();
        }
    }

    /// <summary>
    /// Holds the Undocking state for 1.5 seconds of scaled time, forcing a target speed and
    /// ForwardThrust of 300 and driving the animation directly. It then sets Undocked and tells the
    /// port the sequence finished.
    /// </summary>
    private IEnumerator ThrustOutOfDock(PortBehaviour dock)
    {
        var cur = 0f;
        _dockingState = DockingState.Undocking;
        while (cur < 1.5f)
        {
            _targetSpeed = 300;
            ForwardThrust = 300;
            cur += Time.deltaTime;
            _playerAnimationManager.SetProperties(_angularThruster, _targetSpeed / MaxSpeed, 0);
            yield return null;
        }
        _dockingState = DockingState.Undocked;
        dock.FinishedDockingSequence();
    }

    /// <summary>
    /// Supplied by AddLocomotive. ToggleLights skips null entries.
    /// </summary>
    private GameObject[] _headlightGameObjects;

    /// <summary>
    /// Counts down in Update from 0.4. While _recentlyPaused is set, firing, the light toggle and
    /// the cruise toggle are ignored.
    /// </summary>
    private float _recentPauseCoolDown;
    private bool _recentlyPaused;

    private AudioSource _overheatWarningSfxSource;
    [Inject]
    private ISFXService _sfxService;
    [Inject]
    private IControllerService _controllerService;
    private bool _cruiseBlocked;
    private bool _overheatCanFire;
    /// <summary>
    /// The leaving-region message currently on screen. CheckRegionBounds keeps at most one.
    /// </summary>
    private TransientMessage outOfBoundsMessage;
    /// <summary>
    /// Last observed Terror level. Only a rise above it shows an ambient message.
    /// </summary>
    private int _previousTerrorLevel;
    /// <summary>
    /// Last observed DiningWithTheDead level, used the same way as the Terror level.
    /// </summary>
    private int _previousDiningWithDeadLevel;
    private bool storyletFired;
    private bool HeatThresholdHit;

    /// <summary>
    /// Set when DisablePlayer destroys the object, so Destroy is not called twice.
    /// </summary>
    private bool _disabled;
    private NodeZone currentNodeZone;

    /// <summary>
    /// Mirrors the InCombat quality. CombatCheck compares against it to avoid rewriting an
    /// unchanged value.
    /// </summary>
    [Sirenix.OdinInspector.ReadOnly, BoxGroup("Debug Properties")]
    public bool InCombat;

    /// <summary>
    /// Drives physics, animation, firing and lateral thrust: Docking, Docked, Undocking and
    /// Undocked each change which of these run.
    /// </summary>
    private DockingState _dockingState;

    /// <summary>
    /// Candidate lines for the first leaving-region warning; one is picked at random.
    /// </summary>
    [BoxGroup("Leaving Region Strings")]
    public string[] LeavingRegionStrings;

    /// <summary>
    /// The same, used when the current region is BlueKingdom.
    /// </summary>
    [BoxGroup("Leaving Region Strings Blue Kingdom")]
    public string[] LeavingRegionStringsBK;

    /// <summary>
    /// Upper edge of the stick deadzone. It equals the -0.25 literal used as the lower edge, so the
    /// deadzone is symmetric.
    /// </summary>
    private const float Deadzone = 0.25f;

}
