/*
 * Drives one enemy vessel in a 2D Unity scene. Each Update chooses between combat and idle
 * behaviour. In combat, the tactic service picks a tactic, weapons fire, and a combat node on the
 * node graphs is chosen. When idle, a passion picks a locus node, the agent paths toward it, and
 * the hull regenerates. Both branches only set TargetPosition, TargetAngle and _stopAtNode.
 * MoveTowardsTarget turns those into thrust values, which FixedUpdate hands to PhysicsUpdate, and
 * SteerToAvoid can override them near obstacles. Damage goes through ReceivedDamage into
 * WrathBehaviour and the hull; a lethal hit runs HandleDeath, which ends in Remove.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Enums;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UnityEngine;
using Zenject;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.Art.Managers;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Audio.Managers;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.UI.Tooltips;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using IInstantiator = Skyless.Assets.Code.Skyless.Game.Services.IInstantiator;

/// <summary>
/// Enemy actor whose AI state is exposed in the inspector through the Odin groups. Zenject fills
/// the [Inject] members, so they are only usable once injection has run, which Start relies on.
/// </summary>
public class AgentController : Actor
{
    #region Injections

    [Inject]
    private MetaNodeGraph _metaNodeGraph;
    [Inject]
    public ITacticService TacticService;
    [Inject]
    public IUnityTime UnityTime;
    [Inject]
    public ILogger Logger;
    [Inject]
    private ICharacterProgressionService _characterProgressionService;
    /// <summary>
    /// Despite its name, this locomotive service supplies the player's transform and the shared
    /// HostileAgents counter that this agent increments and decrements.
    /// </summary>
    [Inject] private ILocomotiveService _playerController;
    [Inject]
    public IPassionService PassionService;
    [Inject]
    public ITime Time;
    [Inject]
    public Priderel.Core.DataInterfaces.IQualityRepository QualityRepository;
    [Inject]
    public ICharacterService CharacterService;
    [Inject]
    public Skyless.Assets.Code.Skyless.Game.Config.IConfiguration Configuration;
    [Inject] private IAgentService _agentService;
    [Inject]
    private WrathNotificationFactory _wrathNotificationFactory;
    [Inject]
    private IUIDirector _uiDirector;
    
    //Scripts
    private AgentBehaviour _agentBehaviour;
    [Inject]
    private IInstantiator _instantiator;
    [Inject]
    private IOnScreenMessageService _onScreenMessageService;
        
    [Inject]
    private IVesselNameService _vesselNameService;
    /// <summary>
    /// Short alias for the inherited game state. Update, SetOpponent and UpdateAudioAndAnimation
    /// check it to pause AI on the title screen, during fades, in the death screen or while time is
    /// stopped.
    /// </summary>
    private IGameState ain => _gameState;

    #endregion

    /// <summary>
    /// Starts at MaxHull in Start. ReceivedDamage lowers it, clamped at 0, and Regenerate raises
    /// it, clamped at MaxHull.
    /// </summary>
    [BoxGroup("Debug Properties"), ReadOnly]
    public float CurrentHull;

    [TabGroup("Stats & Rewards")]
    public float MaxHull = 100f;
    /// <summary>
    /// Percentage of MaxHull restored for every 60 units of summed delta time. With 20 and MaxHull
    /// 100, that is 20 hull over those 60 units.
    /// </summary>
    [TabGroup("Stats & Rewards")]
    public float RegenerationRate = 20f;
    /// <summary>
    /// Loot is only dropped when this is above zero and the dying agent is the last one in its
    /// flock.
    /// </summary>
    [TabGroup("Stats & Rewards")]
    public int LootStoryletId;
    [TabGroup("Stats & Rewards")]
    public AgentTierReward.Type Experience;

    //External refs
    [BoxGroup("External refs")]
    public AgentAnimationManager AgentAnimationManager;
    [BoxGroup("External refs")]
    public ActorAudioManager AudioManager;
    [BoxGroup("External refs")]
    [Space(10)]
    public VesselNameBehaviour VesselNameScript;
    [BoxGroup("External refs")]
    public NamedVesselType VesselNameType = NamedVesselType.Unnamed;
    
    /// <summary>
    /// Private variables
    /// </summary>
    private bool _hasDisplayedName;
    /// <summary>
    /// An empty value means no name is held, so OnDestroy has nothing to give back to the vessel
    /// name service.
    /// </summary>
    private string _vesselName = string.Empty;

    [Space(20)] 
    [BoxGroup("Debug Properties"), ReadOnly]
    public Passion CurrentPassion;
    /// <summary>
    /// Node chosen by the current passion. Null makes GetPassionPosition ask PassionService for a
    /// new one, and makes CheckPassionCompletion report "not complete".
    /// </summary>
    private PathNode _passionLocus;
    /// <summary>
    /// Lets Update recompute the passion path only when the nearest graph node changes, rather than
    /// every frame.
    /// </summary>
    private PathNode _currentNearestNode;
    [BoxGroup("Debug Properties"), ReadOnly]
    public Tactic CurrentTactic;
    [BoxGroup("Debug Properties"), ReadOnly]
    public List<string> AvailableTactics;
    
    /// <summary>
    /// Two sentinels are read by MoveTowardsTarget. float.MaxValue means "face the direction of
    /// travel" and float.MinValue means "apply no turning". Any other value is a world angle in
    /// degrees.
    /// </summary>
    [BoxGroup("Debug Properties"), ReadOnly]
    public float TargetAngle;
    /// <summary>
    /// Seconds accumulated in the current tactic by GetTactic. It is reset whenever the tactic
    /// changes and compared against Tactic.Timeout.
    /// </summary>
    private float _timeInTactic;

    [BoxGroup("Debug Properties"), ReadOnly]
    public GameObject CurrentOpponent;

    /// <summary>
    /// When true, MoveTowardsTarget uses the raw offset to TargetPosition instead of a max-speed
    /// vector, so thrust shrinks as the final node is reached.
    /// </summary>
    private bool _stopAtNode;
    
    //Combat decisions
    private bool _hasRammed;
    private bool _hasMeleeAttacked;

    /// <summary>
    /// Set when a tactic switches into a melee-attacking completion tactic. While set, gunfire is
    /// suppressed in Update and WeaponCheck.
    /// </summary>
    [BoxGroup("Debug Properties"), ReadOnly]
    public bool TryingToMelee;
    
    /// <summary>
    /// Set while the current tactic's completion tactic is a melee attack. Besides blocking
    /// gunfire, it makes SteerToAvoid ignore the player so the agent can close in.
    /// </summary>
    [BoxGroup("Debug Properties"), ReadOnly]
    public bool PreparingToMelee;

    [TabGroup("AI")]
    [InlineEditor(InlineEditorModes.GUIOnly)] public Passion[] Passions;
    [TabGroup("AI")]
    [InlineEditor(InlineEditorModes.GUIOnly)] public Provocation[] Provocations;
    [TabGroup("AI")]
    [InlineEditor(InlineEditorModes.GUIOnly)] public Tactic[] Tactics;
    /// <summary>
    /// True while this agent has added itself to HostileAgents. Every increment and decrement
    /// checks it so the shared counter is changed at most once each way.
    /// </summary>
    private bool _inAggroPool;

    public bool Despawn { get; private set; }

    /// <summary>
    /// Copy of the last combat context built in Update, exposed through ReturnAgentContext for
    /// inspection.
    /// </summary>
    private AgentContext _agentContext;

    /// <summary>
    /// Name setup waits for the first Update, where VesselNameScript is given the name once.
    /// </summary>
    private bool _nameStored;
    
    [BoxGroup("Debug Properties"), ReadOnly]
    public Vector3 TargetPosition = new Vector3(1000, 0);

    /// <summary>
    /// Minimum value of angle minus angular velocity, in degrees, before MoveTowardsTarget fires
    /// the angular thruster.
    /// </summary>
    private float _turningDeadzone = 0.2f;
    /// <summary>
    /// Threshold that _lateralTargetSpeed must exceed before the right lateral flag is set.
    /// </summary>
    private float _latDeadZone = 10.0f;

    /// <summary>
    /// Set by Update when the player is beyond Configuration.AgentDisCheck. While it is true the
    /// agent's AI is skipped that frame.
    /// </summary>
    public bool PlayerTooFarAway;

    [BoxGroup("Debug Properties"), ReadOnly]
    public LocalAvoidance Avoidance = new LocalAvoidance();
    
    /// <summary>
    /// Recomputed in MoveTowardsTarget each frame. While it is true, FixedUpdate applies no
    /// physics, SteerToAvoid is skipped and the animator gets zero movement.
    /// </summary>
    private bool _tranquil;

    /// <summary>
    /// Created on demand by GetRammingController. Always reach it through that method, never
    /// through this field directly.
    /// </summary>
    private RammingController _rammingController;
    private WrathBehaviour _wrathBehaviour;

    /// <summary>
    /// Resets AI state, names the vessel, fills the hull, equips weapons and clones abilities
    /// before base.Start. It then creates the wrath component and registers with a node graph.
    /// </summary>
    protected override void Start()
    {
        CurrentPassion = null;
        _nameStored = false;
        _latSpeedClamp = true;
        
        // Asks the name service for a vessel name here. Update's first frame asks again and shows
        // the name it gets then.
        _vesselName = _vesselNameService.ReturnBackerVesselName(VesselNameType);
        _hasDisplayedName = false;
        
        TargetLayer = "Player";
        CurrentHull = MaxHull;
        
        // EquipArmament reads AgentAnimationManager's mount points before its null check.
        // AgentAnimationManager must therefore be assigned even when a weapon slot is empty.
        EquipArmament(true, PrimaryWeapon);
        EquipArmament(false, SecondaryWeapon);

        // Replaces each prefab reference with an instance parented to this agent, so that firing
        // and condition checks run on per-agent copies.
        for (int i = 0; i < AgentAbilities.Length; i++)
        {
            AgentAbilities[i] = _instantiator.Instantiate<AgentAbility>(transform, AgentAbilities[i].gameObject);
        }

        // The death aura gets the same treatment, so HandleDeath fires a live instance.
        if (OnDeathAura != null)
        {
            OnDeathAura = _instantiator.Instantiate<AgentAbility>(transform, OnDeathAura.gameObject);
        }
        
        base.Start();
        // Called for its side effect: the WrathBehaviour is added and initialised before any
        // damage or collision arrives.
        GetWrathBehaviour();
        // Uses the graph that contains the spawn point. If no graph covers it, any NodeGraph in
        // the scene is registered instead.
        NodeGraph graph = _metaNodeGraph.GetGraphForPoint(transform.position);
        if (graph == null)
        {
            graph = FindObjectOfType<NodeGraph>();
        }
        NodeGraphRegister(graph);

        Dying = false;
        _passionLocus = null;
    }

    #region Externally accessible functions
    
    /// <summary>
    /// Returns the last context stored by Update's combat branch. It stays at its default until a
    /// tactic has run.
    /// </summary>
    public AgentContext ReturnAgentContext()
    {
        return _agentContext;
    }
    
    /// <summary>
    /// Forwards the wrath component's table of candidate targets and their integer values.
    /// </summary>
    public Dictionary<GameObject, int> ReturnPossibleTargets()
    {
        return _wrathBehaviour.ReturnPossibleTargets();
    }

    /// <summary>
    /// Adds and initialises a RammingController the first time it is needed. Later calls return the
    /// cached one.
    /// </summary>
    public RammingController GetRammingController()
    {
        if (_rammingController == null)
        {
            _rammingController = gameObject.AddComponent<RammingController>();
            _rammingController.Init(this);
        }

        return _rammingController;
    }
    
    /// <summary>
    /// Reuses a WrathBehaviour already on the object or adds one. Init runs only when the cache is
    /// empty, so repeated calls do not re-initialise it.
    /// </summary>
    public WrathBehaviour GetWrathBehaviour()
    {
        if (_wrathBehaviour == null)
        {
            if (GetComponent<WrathBehaviour>() == null)
            {
                gameObject.AddComponent<WrathBehaviour>();
            }

            _wrathBehaviour = GetComponent<WrathBehaviour>();
            GetComponent<WrathBehaviour>().Init(Time, _playerController, QualityRepository, CharacterService, Configuration, ain, _wrathNotificationFactory, _uiDirector);
        }

        return _wrathBehaviour;
    }
    
    /// <summary>
    /// Mirrors the owning AgentBehaviour object's tag onto this object. Tag checks such as "Agent"
    /// in OnCollisionEnter2D then match colliders here too.
    /// </summary>
    public void StoreAgentBehaviourReference(AgentBehaviour agentBehaviour)
    {
        _agentBehaviour = agentBehaviour;
        if (agentBehaviour.gameObject != gameObject)
        {
            gameObject.tag = agentBehaviour.gameObject.tag;
        }
    }

    /// <summary>
    /// Records wrath against the shooter when one is given, then lowers the hull clamped at 0. For
    /// example, MaxHull 100, CurrentHull 30 and damage 50 give hull 0, fraction 0, and therefore
    /// death. Above 0 it only plays hit audio.
    /// </summary>
    public override void ReceivedDamage(int damage, Vector2 force, Actor firingActor = null)
    {
        if (firingActor != null)
        {
            GetWrathBehaviour().TakeDamage(damage, firingActor);
        }
        
        base.ReceivedDamage(damage, force, firingActor);
        
        float hull = CurrentHull - damage;
        if (hull < 0)
        {
            hull = 0;
        }
        float hullP = hull / MaxHull;

        // The damage level is updated from the new fraction before CurrentHull is assigned. The
        // hit animation plays on every hit, lethal or not.
        UpdateDamageLevel(hullP);
        AgentAnimationManager.TriggerHit();

        CurrentHull = hull;
        if (CurrentHull <= 0)
        {
            // Wrath is told of the kill before HandleDeath, with the firing actor (possibly null)
            // as the killer.
            GetWrathBehaviour().AgentDied(firingActor);
            HandleDeath();
        } else
        {
            if (AudioManager != null)
            {
                AudioManager.TriggerHit();
            }
        }
    }

    /// <summary>
    /// Tears down a killed agent. Dying makes repeated lethal hits, arriving before removal, return
    /// at once.
    /// </summary>
    private void HandleDeath()
    {
        if (Dying)
        {
            return;
        }

        Dying = true;

        // Clearing the tactic stops MeleeAttack and the combat code from acting on it during the
        // death animation.
        CurrentTactic = null;
        
        // An active ram is finished so the ramming controller does not keep running after death.
        if (GetRammingController().ramActive)
        {
            GetRammingController().FinishRam();
        }
        
        //Fire onDeathAoE.
        if (OnDeathAura != null)
        {
            OnDeathAura.Fire(this);
        }

        //Remove all Primary and Secondary Weapons.
        if (PrimaryWeapon != null)
        {
            // Both weapon instances are destroyed, so later reads of PrimaryWeapon and
            // SecondaryWeapon see destroyed objects.
            Destroy(PrimaryWeapon.gameObject);
        }
        if (SecondaryWeapon != null)
        {
            Destroy(SecondaryWeapon.gameObject);
        }

        //If the flock has 0 minions left award player loot.
        if (_agentService.RemoveAgentFromFlockReturnIsLastAgentInFlock(_agentBehaviour))
        {
            //Award Player loot.
            if (LootStoryletId > 0)
            {
                // Experience comes from the Experience tier. The LootDiscovery prefab is loaded
                // from Resources and placed at the agent's position with the loot storylet.
                _characterProgressionService.AwardPlayerExp(AgentTierReward.GetRewardExperience(Experience), true);
                DiscoveryBehaviour discovery = _instantiator.Instantiate<DiscoveryBehaviour>((Resources.Load("Prefabs/Agents/LootDiscovery") as GameObject));
                discovery.transform.position = transform.position;
                discovery.Init(LootStoryletId);
            }
        }

        if (AudioManager != null)
        {
            AudioManager.TriggerDeath();
        }

        // Disabling the collider stops further hits and collisions from reaching a dying agent.
        Collider2D coll = GetComponent<Collider2D>();
        if (coll != null)
        {
            coll.enabled = false;
        }
        
        // With an animation manager, Remove is passed as the callback of the kill animation.
        // Without one, the agent is removed at once.
        if (AgentAnimationManager != null)
        {
            if (VesselNameScript != null)
            {
                VesselNameScript.OnKill();
            }
            AgentAnimationManager.Killed(Remove);
        }
        else
        {
            Remove();
        }
    }

    #endregion
    

    #region Core Systems

    /// <summary>
    /// Fires only gunfire weapons allowed by the current tactic. Its context fixes CanRamAttack and
    /// CanMeleeAttack at 1 and leaves out TurretsAgentPosition, unlike Update's combat context.
    /// </summary>
    public void WeaponCheck(GameObject opponent)
    {
        AgentContext agentContext = new AgentContext
        {
            Agent = gameObject,
            Opponent = opponent,
            ClosestAgent = ClosestActor(),
            PercentageHullRemaining = (int)((CurrentHull / MaxHull) * 100),
            CanRamAttack = 1f,
            HasRammed = _hasRammed ? 1f : 0f,
            CanMeleeAttack = 1f,
            HasMeleeAttacked = _hasMeleeAttacked ? 1f : 0f,
            Tags = AITags,
            HomePosition = homePoint
        };

        //If this NPC is mid attack - don't try melee attack.
        if (CurrentTactic != null && AgentAnimationManager.WeaponsReady && !TryingToMelee && !PreparingToMelee)
        {
            if (CurrentTactic.WeaponPrimary && PrimaryWeapon != null && PrimaryWeapon.Category == ArmamentCategory.Gunfire)
            {
                WeaponUpdate(true, agentContext);
            }
            if (CurrentTactic.WeaponSecondary && SecondaryWeapon != null && SecondaryWeapon.Category == ArmamentCategory.Gunfire)
            {
                WeaponUpdate(false, agentContext);
            }
        }
    }

    /// <summary>
    /// Switches target and clears the tactic, so the next GetTactic picks a fresh one. Nothing
    /// changes while the game is returning to the title screen.
    /// </summary>
    public void SetOpponent(GameObject target)
    {
        if (ain.ReturningToTitleScreen.Value)
        {
            return;
        }

        // Moving from the player to a non-player target takes this agent out of the hostile count,
        // if it was in it.
        if (CurrentOpponent != null && TagHelpers.HasTag(CurrentOpponent, TagName.Player) && !TagHelpers.HasTag(target, TagName.Player) && _inAggroPool)
        {
            _playerController.HostileAgents--;
            _inAggroPool = false;
        }
        
        CurrentOpponent = target;
        CurrentTactic = null;
    }
    
    /// <summary>
    /// Runs the AI for one frame. Every early return skips base.Update and MoveTowardsTarget, so
    /// thrust values keep their previous settings.
    /// </summary>
    protected override void Update()
    {
        // One-time name setup, done here rather than in Start.
        if (!_nameStored)
        {
            if (VesselNameScript != null)
            {
                _vesselName = _vesselNameService.ReturnBackerVesselName(VesselNameType);
                VesselNameScript.SetName(_vesselNameService.ReturnNameForType(VesselNameType), _vesselName);
            }
            _hasDisplayedName = false;
            _nameStored = true;
        }
        if (!_actorReady || Dying ||
            ain.ReturningToTitleScreen.Value ||
            ain.TitleScreen ||
            ain.TimeStopped ||
            ain.InDeathScreen ||
            ain.Fading)
        {
            return;
        }

        // An active ram takes over the whole frame. RamUpdate drives movement, and tactic and
        // passion logic are not run.
        if (GetRammingController().ramActive)
        {
            GetRammingController().RamUpdate(UnityTime.DeltaTime());
            return;
        }
        else
        {
            // Distance culling. Beyond Configuration.AgentDisCheck the forward target speed is
            // zeroed and the rest of the frame is skipped.
            if (_playerController.PlayerTransform != null)
            {
                float dist = Vector2.Distance(_playerController.PlayerTransform.position, transform.position);
                if (dist > Configuration.AgentDisCheck)
                {
                    PlayerTooFarAway = true;
                    _targetSpeed = 0;
                    return;
                }
                else
                {
                    PlayerTooFarAway = false;
                }
            }
            // The name banner is shown at most once, the first time the agent is inside the
            // player's headlight. Unnamed vessels are never shown.
            if(_withinPlayerHeadlight && !_hasDisplayedName && VesselNameType != NamedVesselType.Unnamed)
            {
                if (VesselNameScript != null)
                {
                    VesselNameScript.Sighted(_vesselNameService.CanDisplayType(VesselNameType));
                }
                _hasDisplayedName = true;
            }

            // Aggro animation and audio follow whether any opponent is set.
            AgentAnimationManager.Aggro = CurrentOpponent != null;
            if (AudioManager != null)
            {
                AudioManager.TriggerAggro(CurrentOpponent != null);
            }
            
            if (CurrentOpponent != null)
            {
                
                // Combat context built from live state. CantRam and CantMelee give 1 when that
                // attack is unavailable, and SuccessfulRam and SuccessfulMelee give 1 once it has
                // landed.
                AgentContext agentContext = new AgentContext
                {
                    Agent = gameObject,
                    Opponent = CurrentOpponent,
                    ClosestAgent = ClosestActor(),
                    PercentageHullRemaining = (int)((CurrentHull / MaxHull) * 100),
                    CanRamAttack = CantRam(),
                    HasRammed = SuccessfulRam(),
                    CanMeleeAttack = CantMelee(),
                    HasMeleeAttacked = SuccessfulMelee(),
                    Tags = AITags,
                    HomePosition = homePoint,
                    TurretsAgentPosition = gameObject.transform.position
                };

                // Keeps the player's hostile count in step with the distance to the opponent
                // before the tactic is evaluated.
                UpdateDistanceToOpponent();

                //Sort the current tactic.
                CurrentTactic = GetTactic(agentContext);

                if (CurrentTactic != null)
                {
                    // Aura tactics fire every ability whose own conditions pass on this frame's
                    // context.
                    if (CurrentTactic.AuraAbilities)
                    {
                        foreach (AgentAbility agentAbility in AgentAbilities)
                        {
                            if (agentAbility.TestConditions(agentContext))
                            {
                                agentAbility.Fire(this);
                            }
                        }
                    }

                    // Gunfire waits while weapons are not ready or a melee attack is being set up
                    // or carried out.
                    if (AgentAnimationManager.WeaponsReady && !TryingToMelee && !PreparingToMelee)
                    {
                        if (CurrentTactic.WeaponPrimary)
                        {
                            WeaponUpdate(true, agentContext);
                        }
                        
                        if (CurrentTactic.WeaponSecondary)
                        {
                            WeaponUpdate(false, agentContext);
                        }
                    }


                    // The combat position is set before the rotation. Both read CurrentTactic,
                    // which is non-null inside this block.
                    GetCombatPosition(agentContext);
                    GetCombatRotation();
                    
                    //Store Most recent context - this is for testing troubleshooting.
                    _agentContext = agentContext;
                }
            }

            else
            {
                // Idle branch. It follows the current passion until its completion condition is
                // met, then advances along the passion chain.
                if (CurrentPassion != null)
                {
                    if (!CheckPassionCompletion())
                    {
                        // The long-distance path is only recomputed when the agent's nearest node
                        // changes, which limits pathfinding to node crossings.
                        PathNode n = currentNodeGraph.GetClosestNode(transform.position);
                        if (_currentNearestNode != n)
                        {
                            _currentNearestNode = n;
                            GetPassionPosition();
                        }
                    }

                    else
                    {
                        if (CurrentPassion.DespawnOnFinish)
                        {
                            // The AgentBehaviour may sit on this object or on a parent. Despawn is
                            // called on whichever is found.
                            AgentBehaviour agent = GetComponent<AgentBehaviour>() ?? GetComponentInParent<AgentBehaviour>();
                            agent.Despawn();
                        }
                        
                        // Chains to NextPassion, or clears the passion. Clearing the locus forces
                        // GetPassionPosition to pick a new node for the next passion.
                        CurrentPassion = CurrentPassion.NextPassion ? CurrentPassion.NextPassion : null;
                        _passionLocus = null;
                    }
                }
                
                else
                {
                    // No passion yet: PassionService picks one with a context that has no
                    // opponent, and a locus is chosen at once.
                    AgentContext agentContext = new AgentContext
                    {
                        Agent = gameObject,
                        Opponent = CurrentOpponent,
                        ClosestAgent = ClosestActor(),
                        PercentageHullRemaining = (int)((CurrentHull / MaxHull) * 100),
                        Tags = AITags,
                        HomePosition = homePoint,
                        TurretsAgentPosition = gameObject.transform.position
                    };
                    CurrentPassion = PassionService.GetForAgent(Passions, agentContext);

                    GetPassionPosition();
                }

                // Hull regenerates only while the agent has no opponent.
                Regenerate();
            }
        }

        // base.Update runs before MoveTowardsTarget, which reads the targets set above.
        base.Update();
        MoveTowardsTarget();
    }

    /// <summary>
    /// Only a player opponent counts toward HostileAgents. The agent is in the pool while within
    /// Configuration.CombatAggroRange and out of it beyond.
    /// </summary>
    private void UpdateDistanceToOpponent()
    {
        if (CurrentOpponent != null && TagHelpers.HasTag(CurrentOpponent, TagName.Player))
        {
            AggroPool(Vector2.Distance(_trans.position, CurrentOpponent.transform.position) < Configuration.CombatAggroRange);
        }
    }

    /// <summary>
    /// Adds or removes this agent from the shared hostile count. The flag makes repeated calls with
    /// the same value do nothing.
    /// </summary>
    private void AggroPool(bool add)
    {
        if (add && !_inAggroPool)
        {
            _playerController.HostileAgents++;
            _inAggroPool = true;
        }
        else if (!add && _inAggroPool)
        {
            _playerController.HostileAgents--;
            _inAggroPool = false;
        }
    }

    /// <summary>
    /// Gives back the vessel name and takes this agent out of the hostile count, so destroyed
    /// agents do not leave either one held.
    /// </summary>
    private void OnDestroy()
    {
        //Release the vessel name if one was assigned.
        if (!string.IsNullOrEmpty(_vesselName))
        {
            _vesselNameService.RelinquishVesselName(VesselNameType, _vesselName);
        }
        
        //Notify Player service that this agent is no longer hostile.
        if(CurrentOpponent != null && TagHelpers.HasTag(CurrentOpponent, TagName.Player) && _inAggroPool)
        {
            _playerController.HostileAgents--;
        }
    }

    /// <summary>
    /// Only gunfire and ramming weapons are fired here, and only when the weapon's conditions pass
    /// and no delayed attack is playing. Melee is started from GetCombatPosition.
    /// </summary>
    void WeaponUpdate(bool primary, IAgentContext context)
    {
        Armament weapon = primary ? PrimaryWeapon : SecondaryWeapon;
        
        if (weapon != null)
        {
            if (weapon.Category == ArmamentCategory.Gunfire || weapon.Category == ArmamentCategory.Ramming)
            {
                if (weapon.TestConditions(context) && !AgentAnimationManager.DelayedAttackInProgress)
                {
                    FireWeapon(primary);
                }
            }
        }
    }

    /// <summary>
    /// Plays the melee swing and sound only when the opponent is within the weapon's MaximumRange.
    /// The caller has already started the cooldown either way.
    /// </summary>
    void MeleeAnimation(Vector3 opponentPosition, Armament weapon, bool isPrimary)
    {
        if (Vector2.Distance(transform.position, opponentPosition) <= weapon.MaximumRange)
        {
            
            AgentAnimationManager.AttackAnimation(isPrimary);
            if (AudioManager != null)
            {
                AudioManager.MeleeAttack();
            }
        }
    }

    /// <summary>
    /// Plays the attack animation for the given slot. The opponent position and weapon arguments
    /// are not read.
    /// </summary>
    void RammingAnimation(Vector3 opponentPosition, Armament weapon, bool isPrimary)
    {
        AgentAnimationManager.AttackAnimation(isPrimary);        
    }
    
    /// <summary>
    /// Adds (RegenerationRate/100) × (delta/60) × MaxHull each call. With 20, 100 and delta 0.02,
    /// that is about 0.0067 hull per frame. The damage level is refreshed even at full hull.
    /// </summary>
    public void Regenerate() {

        if (CurrentHull < MaxHull)
        {
            CurrentHull += (RegenerationRate/100) * (UnityTime.DeltaTime() / 60) * MaxHull;
            CurrentHull = Mathf.Clamp(CurrentHull, 0, MaxHull);
        }

        UpdateDamageLevel((CurrentHull / MaxHull));

    }

    /// <summary>
    /// Maps a hull fraction to damage level 0, 1 or 2. The second check overwrites the first: with
    /// thresholds of 0.5 and 0.25, a fraction of 0.3 gives 1 and 0.2 gives 2.
    /// </summary>
    private void UpdateDamageLevel(float hullPercent)
    {
        int lv = 0;
        if (hullPercent < Configuration.Level1DamageTheshold)
        {
            lv = 1;
        }
        if (hullPercent < Configuration.Level2DamageTheshold)
        {
            lv = 2;
        }

        AgentAnimationManager.DmgLv = lv;
    }

    /// <summary>
    /// Returns the tactic to run this frame. The current one continues unless its completion
    /// condition passes with no follow-up, or its Timeout (-1 meaning none) is exceeded. Then the
    /// TimedoutTactic or a service pick replaces it.
    /// </summary>
    Tactic GetTactic(AgentContext context)
    {
        _timeInTactic += UnityTime.DeltaTime();

        bool tacOver = false;
        if (CurrentTactic == null)
        {
            tacOver = true;
        }
        else
        {
            // Flags melee preparation while the current tactic will hand over to a melee-attacking
            // completion tactic.
            if (CurrentTactic.CompletionTactic != null && CurrentTactic.CompletionTactic.WeaponMeleeAttacking)
            {
                PreparingToMelee = true;
            }
            
            // A met completion condition chains straight into CompletionTactic and restarts the
            // timer. Only a tactic with no follow-up ends here.
            if (CurrentTactic.CompletionCondition.IsMet(context))
            {
                if (CurrentTactic.CompletionTactic != null)
                {
                    CurrentTactic = CurrentTactic.CompletionTactic;
                    _timeInTactic = 0;

                    if (CurrentTactic.WeaponMeleeAttacking)
                    {
                        TryingToMelee = true;
                    }
                }
                else
                {
                    tacOver = true;
                }
            }

            // The timeout is checked against the tactic now current, which may be the completion
            // tactic just switched to. Its timer was reset to 0, so it cannot time out on this
            // same call.
            if (_timeInTactic > CurrentTactic.Timeout && CurrentTactic.Timeout != -1)
            {
                tacOver = true;
            }
        }

        if (tacOver)
        {
            bool timedOut = false;
            
            if (CurrentTactic != null)
            {
                // Tells timeout apart from completion, so that only a timed-out tactic may hand
                // over to its TimedoutTactic.
                timedOut = _timeInTactic > CurrentTactic.Timeout && CurrentTactic.Timeout != -1;
            }

            _timeInTactic = 0;

            Tactic tactic = null;
            if (CurrentTactic != null && timedOut && CurrentTactic.TimedoutTactic != null)
            {
                tactic = CurrentTactic.TimedoutTactic;
            }

            if (tactic == null)
            {
                // Fallback: the tactic service chooses among Tactics for this context and may
                // return null.
                tactic = TacticService.GetForAgent(Tactics, context);
            }
            
            // Used for editor/debug purposes only.
            if (Application.isEditor)
            {
                if (AvailableTactics == null)
                {
                    AvailableTactics = new List<string>();
                }

                AvailableTactics.Clear();
                foreach (var availableTactic in TacticService.GetAllForAgent(Tactics, context))
                {
                    AvailableTactics.Add(availableTactic.Weight + "\t" + availableTactic.Item.name);
                }
            }

            // Any tactic change clears both melee flags, so gunfire and normal avoidance resume.
            if (PreparingToMelee)
            {
                PreparingToMelee = false;
            }
            
            if (TryingToMelee)
            {
                TryingToMelee = false;
            }

            // A new tactic that leads into melee re-arms _hasMeleeAttacked, allowing one more
            // landed hit in MeleeAttack.
            if (tactic != null)
            {
                if (tactic.CompletionTactic != null)
                {
                    if (tactic.CompletionTactic.WeaponMeleeAttacking)
                    {
                        _hasMeleeAttacked = false;
                    }
                }
            }
            
            return tactic;
        }

        return CurrentTactic;
    }

	/// <summary>
	/// Returns the nearest other actor registered on the current graph, or null if there is none.
	/// Destroyed entries, detected with Unity's null check, are logged and pruned.
	/// </summary>
	GameObject ClosestActor()
    {
        float currentClosestDistance = float.MaxValue;
        GameObject currentClosestAgent = null;
        
        HashSet<Actor> actorsToRemove = new HashSet<Actor>();
        
        foreach (Actor a in currentNodeGraph.Actors)
        {
            if (a == null)
            {
                Logger.LogWarning("Removed destroyed actor from nodegraph. Somewhere we're missing removing them.");
                actorsToRemove.Add(a);
                continue;
            }

            if (a.gameObject == null)
            {
                Logger.LogWarning("Removed destroyed actor from nodegraph. Somewhere we're missing removing them.");
                actorsToRemove.Add(a);
                continue;
            }
            
            if (a.gameObject != gameObject)
            {
                float dist = Vector2.Distance(transform.position, a.transform.position);
                if(dist < currentClosestDistance)
                {
                    currentClosestDistance = dist;
                    currentClosestAgent = a.gameObject;
                }
            }
        }

        // Pruning happens after the loop, because removing items during the foreach would
        // invalidate the enumerator.
        currentNodeGraph.Actors.RemoveAll(x => actorsToRemove.Contains(x));
        return currentClosestAgent;
    }

    /// <summary>
    /// PlayerFacing tactics aim at the opponent using atan2 in degrees. Other tactics use the
    /// MaxValue sentinel, so the agent faces where it travels.
    /// </summary>
    void GetCombatRotation()
    {
        if (CurrentTactic.PlayerFacing)
        {
            Vector2 targ = CurrentOpponent.transform.position - transform.position;
            TargetAngle = Mathf.Atan2(targ.y, targ.x) * Mathf.Rad2Deg;
        }
        else
        {
            TargetAngle = float.MaxValue;
        }
    }

    /// <summary>
    /// Melee tactics charge straight at the opponent and start the first melee weapon that is off
    /// cooldown. Other tactics score nearby combat nodes and steer to the next waypoint of a path
    /// to the best one.
    /// </summary>
    void GetCombatPosition(AgentContext agentContext)
    {
        if (CurrentTactic.WeaponMeleeAttacking)
        {
            _stopAtNode = false;
            TargetPosition = agentContext.Opponent.transform.position;

            // Primary melee is preferred. Secondary is only tried when the primary is not melee or
            // is cooling down.
            if (CurrentTactic.WeaponMeleeAttacking)
            {
                if (PrimaryWeapon.Category == ArmamentCategory.Melee && !PrimaryWeapon.WeaponCoolingdown)
                {
                    PrimaryWeapon.TriggerMeleeWeaponCooldown();
                    MeleeAnimation(agentContext.Opponent.transform.position, PrimaryWeapon, true);
                }
                else if (SecondaryWeapon.Category == ArmamentCategory.Melee && !SecondaryWeapon.WeaponCoolingdown)
                {
                    SecondaryWeapon.TriggerMeleeWeaponCooldown();
                    MeleeAnimation(agentContext.Opponent.transform.position, SecondaryWeapon, false);
                }
            }

            return;
        }


        // Tactics without node weights leave TargetPosition unchanged.
        if (CurrentTactic.NodeWeighting.Count == 0)
        {
            return;
        }
        
        if (currentNodeGraph.transform.childCount == 0)
        {
            Logger.LogWarning("GetCombatPosition: Nodegraph had no children");
            return;
        }

        // Scores start at 0, so a node only replaces the default first graph node when it scores
        // above zero.
        PathNode targetNode = currentNodeGraph.Nodes[0];
        float score = 0;
        foreach (PathNode node in GetCombatNodes(agentContext))
        {
            float tempScore = CurrentTactic.GetNodeScore(new AgentContext()
            {
                NodeFinder = agentContext.Agent,
                AgentPosition = node.GetPosition(),
                Opponent = agentContext.Opponent,
                ClosestAgent = agentContext.ClosestAgent,
                HomePosition = homePoint
            });
            if (score < tempScore)
            {
                score = tempScore;
                targetNode = node;
            }
        }

        IEnumerable<PathNode> x = new List<PathNode>();
        // Pathfinds with A* within the current graph. When the best node belongs to another graph,
        // a border path through the meta graph is used instead.
        if (targetNode.Parent == currentNodeGraph)
        {
            x = AStarPathfinding.FindPath(transform.position, targetNode.GetPosition(), CurrentTactic, agentContext, currentNodeGraph);
        }
        else
        {
            PathNode startNode = _metaNodeGraph.GetGraphForPoint(transform.position).GetClosestNode(transform.position);
            x = _metaNodeGraph.BorderpathFind(startNode, targetNode);
        }

        if (!x.Any())
        {
            Logger.LogWarning("No pathfinding nodes found for agnent: " + name);
            return;
        }

        // With two or more nodes, the agent steers at full speed toward the second node as the
        // next waypoint. With one node, it stops on it.
        if (x.Count() > 1)
        {
            _stopAtNode = false;
            TargetPosition = x.ToList()[1].GetPosition();
        }
        else
        {
            _stopAtNode = true;
            TargetPosition = x.ToList()[0].GetPosition();
        }


    }

    /// <summary>
    /// Gathers combat nodes around the opponent from the agent's graph, plus those from the
    /// opponent's graph when it is a different, non-null graph.
    /// </summary>
    List<PathNode> GetCombatNodes(AgentContext agentContext)
    {
        List<PathNode> combatNodes = currentNodeGraph.GetCombatNodes(transform.position,
            agentContext.Opponent.transform.position, Configuration.SurroundingLeavesRadius);


        NodeGraph graph = _metaNodeGraph.GetGraphForPoint(agentContext.Opponent.transform.position);
        if (graph != currentNodeGraph && graph != null)
        {
            combatNodes.AddRange(
                graph.GetCombatNodes(transform.position, agentContext.Opponent.transform.position, Configuration.SurroundingLeavesRadius));
        }

        return combatNodes;
    }

    /// <summary>
    /// Returns false while no locus is chosen. Otherwise it tests the passion's completion
    /// condition, with the locus position given as OpponentPosition.
    /// </summary>
    bool CheckPassionCompletion()
    {
        if (_passionLocus == null)
        {
            return false;
        }
        
        bool completed = false;

        AgentContext agentContext = new AgentContext
            {
                Agent = gameObject, 
                OpponentPosition = _passionLocus == null ? Vector3.one : _passionLocus.GetPosition(),
                ClosestAgent = ClosestActor(),
                PercentageHullRemaining = (int)((CurrentHull / MaxHull) * 100), 
                Tags  = AITags,
                HomePosition = homePoint,
                TurretsAgentPosition = gameObject.transform.position
            };
        
        if (CurrentPassion.CompletionCondition.IsMet(agentContext))
        {
            completed = true;
        }

        return completed;
    }
    
    /// <summary>
    /// Picks a locus for the current passion if needed and sets TargetPosition along a
    /// long-distance path to it.
    /// </summary>
    void GetPassionPosition()
    {
        if (CurrentPassion == null)
        {
            return;
        }
        // Tranquil passions hold the current position. The MinValue angle only survives when this
        // method returns before the final assignment.
        if (CurrentPassion.locusSelectionMethod == Passion.LocusSelectionMethod.Tranquil)
        {
            TargetPosition = ActorRb.position;
            TargetAngle = float.MinValue;
        }
        
        if (_passionLocus == null)
        {
            AgentContext agentContext = new AgentContext
            {
                Agent = gameObject,
                Opponent = null,
                ClosestAgent = ClosestActor(),
                PercentageHullRemaining = (int)((CurrentHull / MaxHull) * 100),
                Tags = AITags,
                CurrentNodeGraph = currentNodeGraph,
                HomePosition = homePoint,
                TurretsAgentPosition = gameObject.transform.position,
                NodeFinder = gameObject
            };
            
            _passionLocus = PassionService.GetTargetNode(CurrentPassion, agentContext);
        }

        if (_passionLocus == null)
        {
            return;
        }
        
        // A locus with no parent graph is dropped, so the next call picks again.
        if (_passionLocus.Parent == null)
        {
            _passionLocus = null;
            return;
        }

        List<PathNode> nodes = _metaNodeGraph.LongDistancePathFind(currentNodeGraph.GetClosestNode(transform.position), _passionLocus);

        // For a path of three or more nodes, the agent heads for the second node. For two nodes or
        // fewer, or no path at all, it heads straight for the locus.
        if (nodes != null && nodes.Count > 2)
        {
            TargetPosition = nodes[1].GetPosition();
        }
        else
        {
            TargetPosition = _passionLocus.GetPosition();
        }
        
        TargetAngle = float.MaxValue;
    }
    #endregion
    
    #region Physics

    /// <summary>
    /// Applies the thrust values from MoveTowardsTarget and SteerToAvoid. Dying and tranquil agents
    /// get no physics update.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (Dying || _tranquil)
        {
            return;
        }

        PhysicsUpdate(UnityTime.FixedDeltaTime(), true);
    }

    /// <summary>
    /// Converts TargetPosition and TargetAngle into forward, angular and lateral thrust values.
    /// SteerToAvoid then runs unless the agent is tranquil.
    /// </summary>
    public void MoveTowardsTarget()
    {
        Vector3 desiredVecter = TargetPosition - transform.position;

        // Away from a final node, the desired vector is always MaxSpeed long. At a final node, it
        // is the raw offset, so thrust shrinks near the target.
        if (!_stopAtNode)
        {
            desiredVecter = desiredVecter.normalized;
            desiredVecter *= MaxSpeed;
        }

        // Forward thrust is the desired vector projected on the local up axis, clamped to
        // BackwardThrust in reverse and ForwardThrust ahead.
        float a = ThrustCalculate(desiredVecter, new Vector2(0, 1));
        _targetSpeed = Mathf.Clamp(a, -BackwardThrust, ForwardThrust);

        float angle;
        // 90 degrees are subtracted because the vessel's forward is its local up. A desired vector
        // along +Y, at 90 degrees, therefore means a rotation of 0.
        if (TargetAngle == float.MaxValue)
        {
            float orientation = Mathf.Atan2(desiredVecter.y, desiredVecter.x) * Mathf.Rad2Deg;
            angle = Mathf.DeltaAngle(orientation - 90f, ActorRb.rotation);
        }
        else
        {
            angle = Mathf.DeltaAngle(TargetAngle - 90f, ActorRb.rotation);
        }
        if (TargetAngle == float.MinValue)
        {
            _angularThruster = 0;
        }
        else
        {
            float num = angle - ActorRb.angularVelocity;
            // The angle left after subtracting angular velocity must exceed the deadzone. The
            // thruster direction then follows the sign of the raw angle only.
            _angularThruster = Mathf.Abs(num) > _turningDeadzone ? angle < 0.0 ? -1 : 1 : 0;
        }
        

        // Lateral thrust is the projection on the local right axis, clamped to ±LateralThrust.
        _lateralTargetSpeed = ThrustCalculate(desiredVecter, new Vector2(1,0));
        _lateralTargetSpeed = Mathf.Clamp(_lateralTargetSpeed, -LateralThrust, LateralThrust);
        // Right lateral needs a value above _latDeadZone. Left lateral fires for any negative
        // value.
        _rightLateralOn = _lateralTargetSpeed > _latDeadZone && _lateralTargetSpeed > 0;
        _leftLateralOn = _lateralTargetSpeed < _latDeadZone && _lateralTargetSpeed < 0;

        // Tranquil only applies when there is no opponent and the current passion uses the
        // Tranquil locus method.
        _tranquil = false;
        if (CurrentOpponent == null && CurrentPassion != null)
        {
            _tranquil = CurrentPassion.locusSelectionMethod == Passion.LocusSelectionMethod.Tranquil;
        }

        if (!_tranquil)
        {
            SteerToAvoid();
        }
    }

    /// <summary>
    /// Casts a 40-radius circle ahead, with a reach of 100 plus 500 × the forward-speed fraction
    /// (for example 350 at half MaxSpeed). Near obstacles, it overrides forward, turning and
    /// lateral thrust.
    /// </summary>
    public void SteerToAvoid()
    {
        RaycastHit2D[] result;
        float radius = 40f;
        
        //Forward vector dot product movement vector
        float facingDot = Vector2.Dot(ActorRb.velocity, ActorRb.transform.up) / MaxSpeed;

        // Reach grows with forward velocity, so faster agents see obstacles earlier.
        float areaToCheck = 100f + (facingDot * 500f);
        
        result = Physics2D.CircleCastAll((ActorRb.position + (Vector2)(ActorRb.transform.up * radius)), radius, ActorRb.transform.up, areaToCheck);
        // Trigger hits are enabled only around the AgentBlocker cast and then restored, which
        // leaves the global physics setting as it was.
        bool queriesHit = Physics2D.queriesHitTriggers;
        Physics2D.queriesHitTriggers = true;
        RaycastHit2D hit = Physics2D.CircleCast((ActorRb.position + (Vector2)(ActorRb.transform.up * radius)), radius, ActorRb.transform.up, areaToCheck, LayerMask.GetMask("AgentBlocker"));
        Physics2D.queriesHitTriggers = queriesHit;
        
        
        //this is like when you're stuck in a building's raycast layer it's walls are so close that your raycasts hit the walls around you
        //to get out we just head forward
        if (hit.collider != null && hit.distance <= 0)
        {
            //angular to target
            Vector3 desorientation = base.transform.position - hit.collider.bounds.center;
            // The blocker overlaps the cast origin. The agent turns away from the blocker's centre
            // at full rate.
            TargetAngle = Mathf.Atan2(desorientation.y, desorientation.x) * Mathf.Rad2Deg;
            var myAngle = Mathf.DeltaAngle(TargetAngle - 90f, ActorRb.rotation);
            _angularThruster = myAngle < 0 ? -1 : 1;
        
            //facing towards target
            var facingDifferenceDot = Vector2.Dot(desorientation.normalized, ActorRb.transform.up);
            // Forward thrust scales with the square of how well the agent already faces away.
            // Facing 60 degrees off gives 0.5² = 0.25 of ForwardThrust, and facing into the
            // blocker gives 0.
            facingDifferenceDot = Mathf.Clamp(facingDifferenceDot, 0.0f, 1.0f);
            facingDifferenceDot *= facingDifferenceDot;
            _targetSpeed = ForwardThrust * facingDifferenceDot;
            
            return;
        }
        
        if (result != null || hit.collider != null)
        {
            // Hits on the agent's own body are discarded, and a blocker hit at positive distance
            // joins the candidates.
            List<RaycastHit2D> results = result.Where(x => x.transform.gameObject != ActorRb.gameObject).ToList();
            if (hit.collider != null && hit.distance > 0)
            {
                results.Add(hit);
            }

            // While preparing melee, the player is not treated as an obstacle, so the charge is
            // not deflected.
            if (PreparingToMelee)
            {
                results = results.Where(x => !TagHelpers.HasTag(x.transform.gameObject, TagName.Player)).ToList();
            }
            
            if (results.Any())
            {
                // Counts time spent obstructed. It is reset to 0 once the path is clear.
                Avoidance.Timer += UnityTime.DeltaTime();
                
                RaycastHit2D obstruction = results.OrderBy(x => x.distance).FirstOrDefault();
                Vector2 point = obstruction.point;
                Vector2 directionVector = obstruction.point - (Vector2)transform.position;
                float dot = Vector2.Dot(directionVector.normalized, ActorRb.transform.up);
                
                Debug.DrawLine(transform.position, point, Color.magenta);
                
                // A dot above 0.5 means the nearest obstruction lies within about 60 degrees of
                // forward.
                if (dot > 0.5f)
                {
                    float distance = Vector2.Distance(ActorRb.position, point);

                    Avoidance.AccelMod = Mathf.Clamp((LocalAvoidance.MIN_DISTANCE + distance) / LocalAvoidance.ACCEPTABLE_DISTANCE, 0f, 1f);
                    
                    Debug.DrawRay(ActorRb.position, ActorRb.transform.up * areaToCheck, Color.Lerp(Color.red, Color.white, Avoidance.AccelMod));
                    
                    
                    
                    // Reverse thrust blends in after one second of obstruction: at 1.5 seconds,
                    // speed is halfway to -BackwardThrust, and from 2 seconds it is fully
                    // reversed.
                    float reverseFactor = Avoidance.Timer - 1.0f;
                    reverseFactor = Mathf.Clamp(reverseFactor, 0, 1);
                    _targetSpeed = Mathf.Lerp(_targetSpeed, -BackwardThrust, reverseFactor);
                    
                    
                    
                    // Rotation speed is forced toward MAX_ROT_VEL as AccelMod falls near the
                    // obstacle, keeping the current turning direction. Zero angular velocity
                    // counts as negative.
                    float maxRotSpd = LocalAvoidance.MAX_ROT_VEL * (1 - Avoidance.AccelMod);
                    
                    if(ActorRb.angularVelocity > 0)
                    {
                        ActorRb.angularVelocity = maxRotSpd;
                    }

                    else
                    {
                        ActorRb.angularVelocity = -maxRotSpd;
                    }
                    
                    // Lateral thrust is computed against the local left axis toward the
                    // obstruction, with the flags' signs mirrored from MoveTowardsTarget.
                    _lateralTargetSpeed = ThrustCalculate(directionVector, new Vector2(-1, 0));
                    _lateralTargetSpeed = Mathf.Clamp(_lateralTargetSpeed, -LateralThrust, LateralThrust);
                    _rightLateralOn = _lateralTargetSpeed > _latDeadZone && _lateralTargetSpeed < 0;
                    _leftLateralOn = _lateralTargetSpeed < _latDeadZone && _lateralTargetSpeed > 0;
                    
                }
                else
                {
                    // An obstruction off to the side does not slow the agent: full forward thrust,
                    // with turning and lateral thrust cleared.
                    _targetSpeed = ForwardThrust;
                    _angularThruster = 0;
                    _rightLateralOn = false;
                    _leftLateralOn = false;
                }

                Avoidance.IsObstructed = true;
                return;
            }
        }

        Debug.DrawRay(ActorRb.position, ActorRb.transform.up * areaToCheck);
        
        // Reaching here means no obstacle remains, so the reverse timer starts over.
        Avoidance.Timer = 0;
        Avoidance.IsObstructed = false;
    }

    /// <summary>
    /// Circle-casts around the agent, with radius equal to its speed but at least 100, ignoring
    /// itself and Agent or Player tags. The first obstacle ahead, or hit by a ray rotated 30
    /// degrees toward it, makes the agent stop forward thrust and turn away.
    /// </summary>
    private void OldAvoidance()
    {
        //do a velocity particle-in-a-box calc to see how close the player is to a wall
        float trajectory = ActorRb.velocity.magnitude;
        trajectory = Mathf.Max(trajectory, 100);

        RaycastHit2D[] obstacles = Physics2D.CircleCastAll(transform.position, trajectory, transform.rotation * Vector3.up, 0f);

        //for debug drawing.
        for (int i = -1; i < 2; i++)
        {
            for (int j = -1; j < 2; j++)
            {
                Vector3 dirVec = (new Vector3(i, j, 0).normalized) * trajectory;
                Debug.DrawRay(transform.position, dirVec, Color.blue * 0.5f);
            }
        }

        Vector3 forward = transform.rotation * Vector3.up;
        Vector3 right = new Vector3(-forward.normalized.y, forward.normalized.x);

        bool runAvoidingRightNow = false;
        foreach (var collision in obstacles)
        {
            if (!runAvoidingRightNow
                && collision.collider.gameObject != gameObject
                && collision.collider.gameObject.tag != "Agent"
                && collision.collider.gameObject.tag != "Player")
            {
                float rotationDetectionRange = 30f;

                //figure out how facing the collision is
                float collDot = Vector3.Dot(forward.normalized, ((Vector3)collision.point - transform.position).normalized);

                bool potentialDodge = false;
                Vector2 rayEnd = collision.point;

                //if its basically infront of the agent
                if (collDot > (1 - (rotationDetectionRange / 90f)))
                {
                    potentialDodge = true;
                }
                else
                {
                    bool collisionRight = Vector3.Dot(right, (transform.position - (Vector3)collision.point).normalized) > 0;
                    Vector2 rotatedVec = Quaternion.Euler(0f, 0f, collisionRight ? (-rotationDetectionRange) : rotationDetectionRange) * forward;
                    Debug.DrawRay(transform.position, rotatedVec * trajectory);

                    RaycastHit2D hitwithOffset1 = Physics2D.RaycastAll(transform.position, rotatedVec, trajectory).FirstOrDefault(x => x.transform == collision.transform);

                    if (hitwithOffset1.collider != null)
                    {
                        potentialDodge = true;
                        rayEnd = hitwithOffset1.point;
                    }
                }

                if (potentialDodge)
                {
                    Debug.DrawLine(transform.position, rayEnd, Color.green);
                    bool dodgeRight = Vector3.Dot(right, (transform.position - (Vector3)rayEnd).normalized) > 0;
                    Debug.DrawRay(transform.position, transform.rotation * new Vector3(dodgeRight ? -1000 : 1000, 0, 0), Color.cyan);

                    //hard set lateral stuff.
                    _angularThruster = dodgeRight ? -1 : 1;
                    _targetSpeed = 0;
                    runAvoidingRightNow = true;
                }
            }
        }
    }

    /// <summary>
    /// When selected in the editor, draws velocity in red, the steering target in green and the
    /// passion locus in yellow.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (ActorRb)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, transform.position + (Vector3) ActorRb.velocity);
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, TargetPosition);

            if (_passionLocus != null)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(transform.position, _passionLocus.GetPosition());
            }
        }
    }
    
    /// <summary>
    /// Projects the desired vector on a local axis. Angles with |dot| below 0.5 give 0: a 100-long
    /// vector at 70 degrees has dot ≈ 0.34 and yields 0, while at 30 degrees it yields about 87.
    /// </summary>
    float ThrustCalculate(Vector2 desiredVector, Vector2 direction)
    {
        float vectorMagnitude = desiredVector.magnitude;

        float dot = Vector2.Dot(desiredVector.normalized, (transform.rotation * direction).normalized);

        if (Mathf.Abs(dot) < 0.5f)
        {
            dot = 0;
        }
        
        vectorMagnitude *= dot;
        
        return vectorMagnitude;
    }

    /// <summary>
    /// Drives animation and engine audio from the thrust values. Right lateral overrides left,
    /// LateralManuvering replaces both with a speed fraction, and tranquil agents are animated as
    /// idle.
    /// </summary>
    protected override void UpdateAudioAndAnimation()
    {
        if (_actorReady && !ain.TitleScreen && !ain.LoadingGame && !ain.TimeStopped)
        {
            float lateral = 0;
            if (_leftLateralOn)
            {
                lateral = 1;
            }

            if (_rightLateralOn)
            {
                lateral = -1;
            }

            if (LateralManuvering)
            {
                lateral = _lateralTargetSpeed / MaxSpeed;
            }
            
            if (AgentAnimationManager != null)
            {
                if (!_tranquil)
                {
                    AgentAnimationManager.SetMovementProperties(_angularThruster, _targetSpeed / MaxSpeed, lateral, TargetPosition);
                }
                else
                {
                    AgentAnimationManager.SetMovementProperties(0, 0, 0, TargetPosition);
                }
            }
            if (AudioManager != null)
            {
                AudioManager.SetProperties(_angularThruster, _targetSpeed / MaxSpeed, lateral, false);
            }
        }
    }

    /// <summary>
    /// Unregisters from the node graph, so ClosestActor no longer finds this agent, then destroys
    /// the owning AgentBehaviour object.
    /// </summary>
    public override void Remove()
    {
        currentNodeGraph.Unregister(this);
        if (_agentBehaviour.Equals(null) || _agentBehaviour.gameObject.Equals(null))
        {
            Debug.Log("Null Agent");
        }
        else
        {
            Destroy(_agentBehaviour.gameObject);
        }
    }

    #endregion

    #region Armaments

    /// <summary>
    /// Instantiates the equipment prefab under the primary or secondary mount and places it at the
    /// mount's world position.
    /// </summary>
    public void EquipArmament(bool primary, Equipment equipment)
    {
        Transform weaponPos = primary ? AgentAnimationManager.PrimaryWeapon : AgentAnimationManager.SecondaryWeapon;

        if (equipment == null)
        {
            return;
        }

        Armament armV = _instantiator.Instantiate<Armament>(weaponPos.transform, equipment.GameObject);

        if (armV == null)
        {
            Logger.LogError("Armament componet not found on Equipment prefab");
        }

        if (primary)
        {
            PrimaryWeapon = armV;
        } else
        {
            SecondaryWeapon = armV;
        }

        Vector3 position = weaponPos.transform.position;
        armV.transform.position = new Vector3(position.x, position.y, position.z);
    }

    /// <summary>
    /// Lands a melee hit once per melee tactic, guarded by _hasMeleeAttacked. Player colliders
    /// resolve their Actor from a parent, and other colliders from their own object.
    /// </summary>
    public void MeleeAttack(Collider2D coll)
    {
        if (CurrentTactic == null)
        {
            return;
        }
        
        if (CurrentTactic.WeaponMeleeAttacking && !_hasMeleeAttacked)
        {
            if (PrimaryWeapon.Category == ArmamentCategory.Melee ||
                SecondaryWeapon.Category == ArmamentCategory.Melee)
            {
                _hasMeleeAttacked = true;
                
                Actor a = TagHelpers.HasTag(coll, TagName.Player)
                    ? coll.GetComponentInParent<Actor>()
                    : coll.GetComponent<Actor>();

                if (a != null)
                {
                    // The primary weapon delivers the hit when it is melee. Otherwise the
                    // secondary does.
                    if (PrimaryWeapon.Category == ArmamentCategory.Melee)
                    {
                        PrimaryWeapon.SuccessfulMelee(a);
                    }
                    else if (SecondaryWeapon.Category == ArmamentCategory.Melee)
                    {
                        SecondaryWeapon.SuccessfulMelee(a);
                    }
                } 
            }
        }
    }
    
    /// <summary>
    /// Forwards impacts to an active ram, and reports contact with the player or another agent to
    /// the wrath component.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Collider2D coll = collision.collider;

        if(coll == null)
        {
            return;
        }

        if (GetRammingController().ramActive)
        {
            GetRammingController().Impact(collision);
        }

        if (coll.tag == "Player" || coll.tag == "Agent")
        {
            Actor a = coll.tag == "Player" 
                ? coll.GetComponentInParent<Actor>() 
                : coll.GetComponent<Actor>();
            GetWrathBehaviour().CollidedWithActor(a);
        }
    }
    

    /// <summary>
    /// Truncates rather than rounds: 37.9 hull of 100 gives 37.
    /// </summary>
    public int GetHullPercent()
    {
        return (int) ((CurrentHull / MaxHull) * 100);
    }

    /// <summary>
    /// Returns 1 when a ram should not be attempted. That is the case when the primary is a ramming
    /// weapon cooling down, or a non-ramming primary has no ramming secondary, or a ramming
    /// secondary is cooling down. With no weapons at all, it returns 0.
    /// </summary>
    public float CantRam()
    {
        float x = 0;
        if (PrimaryWeapon != null)
        {
            if (PrimaryWeapon.Category == ArmamentCategory.Ramming)
            {
                if (PrimaryWeapon.WeaponCoolingdown)
                {
                    x = 1;
                }
            }
            else if (SecondaryWeapon != null)
            {
                if (SecondaryWeapon.Category != ArmamentCategory.Ramming)
                {
                    x = 1;
                }
            }
            else
            {
                x = 1;
            }
        }

        if (SecondaryWeapon == null)
        {
            return x;
        }

        if (SecondaryWeapon.Category != ArmamentCategory.Ramming)
        {
            return x;
        }

        if (SecondaryWeapon.WeaponCoolingdown)
        {
            x = 1;
        }

        return x;
    }
    /// <summary>
    /// Float form of _hasRammed, used for the HasRammed context value.
    /// </summary>
    public float SuccessfulRam()
    {
        return _hasRammed ? 1 : 0;
    }
    /// <summary>
    /// Float form of _hasMeleeAttacked, used for the HasMeleeAttacked context value.
    /// </summary>
    public float SuccessfulMelee()
    {
        return _hasMeleeAttacked ? 1 : 0;
    }

    /// <summary>
    /// Ramming weapons off cooldown start a ram at the opponent's ActorCentrePoint when it has one.
    /// Other weapons fire at once, or through DelayedAttack when they have a warmup animation.
    /// </summary>
    public override void FireWeapon(bool primary)
    {
        Armament gun = primary ? PrimaryWeapon : SecondaryWeapon;

        if (gun.Category == ArmamentCategory.Ramming)
        {
            if (!gun.WeaponCoolingdown)
            {
                ActorCentrePoint centrePoint = CurrentOpponent.GetComponentInChildren<ActorCentrePoint>();
                GetRammingController().InitRam(gun, centrePoint == null ? CurrentOpponent : centrePoint.gameObject);
            }
        }
        else 
        { 
            if (primary && !PrimaryWeapon.WeaponCoolingdown)
            {
                bool playAudio = false;
                if (PrimaryWeapon.HasWarmupAnimation)
                {
                    if (!AgentAnimationManager.DelayedAttackInProgress)
                    {
                        playAudio = true;
                        // The cooldown flag is set before the delayed shot, so later frames do not
                        // queue another warmup while this one plays.
                        PrimaryWeapon.WeaponCoolingdown = true;
                        AgentAnimationManager.DelayedAttack(primary, FirePrimary);
                    }
                    
                }
                else
                {
                    playAudio = true;
                    FirePrimary();
                }

                // Fire audio plays when the attack starts, including at the start of a warmup, not
                // when the shot leaves.
                if (playAudio && AudioManager != null)
                {
                    AudioManager.FirePrimary();
                }
            } 
            else if (!primary && !SecondaryWeapon.WeaponCoolingdown)
            {
                bool playAudio = false;
                if (SecondaryWeapon.HasWarmupAnimation)
                {
                    if (!AgentAnimationManager.DelayedAttackInProgress)
                    {
                        playAudio = true;
                        SecondaryWeapon.WeaponCoolingdown = true;
                        AgentAnimationManager.DelayedAttack(primary, FireSecondary);
                    }
                }
                else
                {
                    playAudio = true;
                    FireSecondary();
                }

                if (playAudio && AudioManager != null)
                {
                    AudioManager.FireSecondary();
                }
            }
        }
    }

    /// <summary>
    /// Same case analysis as CantRam, for melee weapons. It returns 1 when a melee attack is
    /// cooling down or no melee weapon is equipped alongside a primary.
    /// </summary>
    public float CantMelee()
    {
        float x = 0;
        if (PrimaryWeapon != null)
        {
            if (PrimaryWeapon.Category == ArmamentCategory.Melee)
            {
                if (PrimaryWeapon.WeaponCoolingdown)
                {
                    x = 1;
                }
            }
            else if (SecondaryWeapon != null)
            {
                if (SecondaryWeapon.Category != ArmamentCategory.Melee)
                {
                    x = 1;
                }
            }
            else
            {
                x = 1;
            }
        }

        if (SecondaryWeapon == null)
        {
            return x;
        }

        if (SecondaryWeapon.Category != ArmamentCategory.Melee)
        {
            return x;
        }

        if (SecondaryWeapon.WeaponCoolingdown)
        {
            x = 1;
        }

        return x;
    }

    #endregion
}
