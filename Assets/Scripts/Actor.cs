/*
 * Base for rigidbody-driven actors. SteeringOverride stores a turn direction and a target speed,
 * and PhysicsUpdate, called with a fixed delta, turns them into impulses, torque and lateral
 * velocity changes. The forward speed cap is MaxSpeed shifted by the effectors the actor is
 * inside, which the trigger callbacks track. Lateral thrusters drain a gauge that blocks them
 * until it refills. The class also holds targeting helpers, node-graph registration, weapon firing
 * and headlight notifications, while subclasses supply per-frame audio and animation and may
 * override the empty sound and damage hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using UnityEngine;
using UnityEngine.SceneManagement;
using WeaponEffect = Skyless.Assets.Code.Skyless.Game.Data.WeaponQEffect;
using Zenject;

public abstract class Actor : MonoBehaviour
{
    [Inject]
    protected IGameState _gameState;

    [Inject]
    private IConfiguration _configuration;

    [BoxGroup("External refs")]
    public Rigidbody2D ActorRb;

    protected bool _actorReady;

    protected bool _withinPlayerHeadlight;
    
    private const string INIT_GAME_SCENE_NAME = "Init Game";

    #region Movement
    [HideInInspector]
    public string TargetLayer = string.Empty;
    [TooltipAttribute("Max % decrease in AngularThrust when Thrusting forward or backward. No thrust = 100%, full thrust = this value.")]

    [Range(0.0f,1.0f)]
    [TabGroup("Movement")]
    public float AngularSpeedModifier = 0.5f;
    /// <summary>
    /// Impulse applied along local up on each PhysicsUpdate, set by SteeringOverride. A negative
    /// value pushes backward.
    /// </summary>
    protected float _targetSpeed = 0.0f;

    protected bool _leftLateralOn = false;
    protected bool _rightLateralOn = false;
    protected float _lateralTargetSpeed = 0.0f;
    /// <summary>
    /// When true, the speed clamp at the end of PhysicsUpdate applies even while a lateral thruster
    /// is on.
    /// </summary>
    protected bool _latSpeedClamp = false;

    protected float LeftLateralMod = 1.0f;
    protected float RightLateralMod = 1.0f;

    #region Settings
    [TabGroup("Movement")]
    public float ForwardThrust; 

    [TabGroup("Movement")]
    public float BackwardThrust; 

    [TabGroup("Movement")]
    public float LateralThrust; 

    [TabGroup("Movement")]
    public float AngularThrust;

    [TabGroup("Movement")]
    public float MaxSpeed = 100.0f;

    [TabGroup("Movement")]
    public float Mass;

    [TabGroup("Movement")]
    public float LinearDrag;

    [TabGroup("Movement")]
    public float LinearDragStopMod = 2f;

    /// <summary>
    /// Static, so every actor shares one multiplier. While not turning, angular drag is AngularDrag
    /// times this value.
    /// </summary>
    private static float _angularDragStopMod = 2f;

    [TabGroup("Movement")]
    public float AngularDrag;

    [TabGroup("Movement")]
    public bool LateralManuvering = false;

    [Range(0.0f, 1.0f)]
    [TabGroup("Movement")]
    public float SkidSuppression = 1f;

    [TabGroup("Movement")]
    public float ThrustDepletion = 1f;

    [TabGroup("Movement")]
    public float ThrustRegain = 0.5f;

    #endregion

    protected bool _thrustBlocked = false;
    [ReadOnly]
    [TabGroup("Movement")]
    public float _angularThruster = 0f;
    [ReadOnly]
    [TabGroup("Movement")]
    public float _thrustI = 0f;
    [ReadOnly]
    [TabGroup("Movement")]
    public Vector3 Displacement;
    #endregion

    #region AI
    [TabGroup("AI")]
    [Space(10)]
    public Skyless.Assets.Code.Skyless.AI.ActorTag[] AITags;

    [TabGroup("AI")]
    [InlineEditor]
    public Armament PrimaryWeapon;

    [TabGroup("AI")]
    [InlineEditor]
    public Armament SecondaryWeapon;

    [TabGroup("AI")]
    [InlineEditor]
    public AgentAbility[] AgentAbilities;

    [TabGroup("AI")]
    [InlineEditor]
    public AgentAbility OnDeathAura;

    protected bool FiringPrimaryWeapon = false;
    protected bool FiringSecondaryWeapon = false;
    #endregion

    [Inject]
    public IEquipmentLibrary EquipmentLibrary;

    [Inject] private ICharacterUpdateHandler _characterUpdateHandler;
    protected NodeGraph currentNodeGraph;

    protected float ForwardVel = 0f;
    
    [HideInInspector]
    public bool Dying = false;

    /// <summary>
    /// Effectors whose trigger colliders currently hold the actor. The trigger callbacks fill it
    /// and CalculateMaxSpeedMod reads it.
    /// </summary>
    private List<Effector2D> _effectors = new List<Effector2D>();

    [HideInInspector]
    public Vector3 homePoint;
    protected Transform _trans;

    private void Awake()
    {
        _trans = GetComponent<Transform>();
    }

    protected virtual void Start()
    {
        Dying = false;
        if (ActorRb == null)
        {
            ActorRb = GetComponent<Rigidbody2D>();
        }

        // A name of null from the lookup switches the shared game state into play-test mode.
        if(SceneManager.GetSceneByName(INIT_GAME_SCENE_NAME).name == null)
        {
            _gameState.PlayTestMode = true;
        }

        _actorReady = true;
        // Drag values set here are overwritten on every PhysicsUpdate, so only the mass stays as
        // set.
        SetupPhysics();
    }

    private void SetupPhysics()
    {
        ActorRb.mass = Mass;
        ActorRb.drag = LinearDrag;
        ActorRb.angularDrag = AngularDrag;
    }

    public void Setup()
    {
        // Marks the actor ready and rebinds the rigidbody, but does not apply SetupPhysics.
        _actorReady = true;
        ActorRb = GetComponent<Rigidbody2D>();
    }

    protected virtual void Update()
    {
        UpdateAudioAndAnimation();
    }

    protected abstract void UpdateAudioAndAnimation();

    public float CheckForValidTargetAndReturnAngle(string targetLayerName, float weaponRange, float currentAngle)
    {
        int layerName = LayerMask.NameToLayer(targetLayerName);
        // Turns the layer index into the bitmask that OverlapCircleAll expects, for example layer
        // 8 becomes 256.
        layerName = 1 << layerName;
        Collider2D[] valid_targets = Physics2D.OverlapCircleAll(transform.position, weaponRange, layerName);

        // Keyed by distance, so of two targets at exactly the same distance only the later one's
        // angle is kept.
        Dictionary<float, float> validTargets = new Dictionary<float, float> { };

        if (valid_targets.Length > 0)
        {
            foreach (var target in valid_targets)
            {
                Vector3 direction = (target.transform.position - transform.position).normalized;
                float isTargetInFront = Vector3.Dot(direction, transform.up);

                // A positive dot with transform.up means the target lies in the front half-plane.
                // Targets beside or behind are skipped.
                if (isTargetInFront > 0.0f)
                {
                    // target is in front of the game object
                    Debug.Log("Target is in front of this game object.");

                    float distance = Vector2.Distance(target.transform.position, transform.position);

                    float angle = CalculateAngleToTarget(target.transform);
                    Debug.Log("Enemy Angle: " + angle);

                    validTargets[distance] = angle;
                }
            }

            // The nearest target in front wins. With none in front, the caller's currentAngle
            // comes back unchanged.
            return validTargets.Count > 0 ? validTargets.OrderBy(t => t.Key).First().Value : currentAngle;
        }

        return currentAngle;
    }

    public virtual void OverheatedFiredWeaponSfx()
    {

    }

    public virtual void CooldownSfx()
    {

    }

    public virtual void NearOverheatingSfx()
    {

    }

    public virtual void StopPlayingNearOverheatingSfx()
    {
    }

    public float CalculateAngleToTarget(Transform target)
    {
        Vector3 targetVector = target.position - transform.position;

        // AngleAxis with 0 degrees is the identity, so this is the unsigned angle (0 to 180)
        // between up and the target. DetermineTargetsLocation supplies the side.
        float angle = Vector3.Angle(Quaternion.AngleAxis(0, transform.forward) * transform.up, targetVector);

        return angle;
    }

    public float DetermineTargetsLocation(Vector3 direction)
    {
        float directionValue = 0.0f;
        // The cross product of up and forward gives an axis across the facing direction, and the
        // sign of the dot tells which side the direction lies on: 1, -1, or 0 when exactly ahead,
        // behind or zero.
        Vector3 cross = Vector3.Cross(transform.up, transform.forward);
        float dot = Vector3.Dot(cross, direction);
        if (dot > 0)
        {

            directionValue = 1.0f;
        }

        else if (dot < 0)
        {
            directionValue = -1.0f;
        }

        else
        {
            directionValue = 0;
        }

        return directionValue;
    }

    public void NodeGraphRegister(NodeGraph nodeGraph)
    {
        if (currentNodeGraph != null)
        {
            // Leaving the previous graph first keeps the actor registered in only one graph.
            currentNodeGraph.Unregister(this);
        }
        nodeGraph.RegisterActor(this);
        currentNodeGraph = nodeGraph;
    }

    public void NodeGraphUnregister()
    {
        if (currentNodeGraph != null)
        {
            // currentNodeGraph stays set, so GetNearestNode still queries this graph afterwards.
            currentNodeGraph.Unregister(this);
        }
    }

    public virtual void Remove()
    {
        Debug.Log("false remove");
    }

    public virtual void PlayLevelUpAnimation()
    {
        
    }

    public void PhysicsUpdate(float fixedDeltaTime, bool allowAngular = true)
    {
        // Naturally slow down when not adding force

        if (Math.Abs(_targetSpeed) > 0.2f || Math.Abs(_targetSpeed) < -0.2f)
        {
            // Target speed beyond 0.2 in magnitude keeps the normal drag.
            ActorRb.drag = LinearDrag;
        }
        else
        {
            // Near zero speed, drag is raised to brake, for example LinearDrag 1 with stop mod 2
            // gives drag 2.
            ActorRb.drag = LinearDrag * LinearDragStopMod;
        }

        float computedSpeed = _targetSpeed;
        // Effectors shift the cap, for example MaxSpeed 100 with a mod of -30 gives a cap of 70.
        // Max with 0 keeps the cap from going negative.
        float maxMod = CalculateMaxSpeedMod(ActorRb.velocity.normalized, ActorRb.position);

        float maxSpd = Mathf.Max(MaxSpeed + maxMod, 0);

        ForwardVel = Vector2.Dot(ActorRb.velocity, ActorRb.transform.up);
        // Once the forward velocity exceeds the cap, the multiplier of 0 withholds this step's
        // forward impulse.
        int allow = ForwardVel > maxSpd ? 0 : 1;
        computedSpeed *= allow;
        ActorRb.AddRelativeForce(Vector2.up * computedSpeed, ForceMode2D.Impulse);

        if (LateralManuvering)
        {
            // Impulse along local x: positive pushes right, negative left.
            ActorRb.AddRelativeForce(new Vector2(1, 0.0f) * _lateralTargetSpeed, ForceMode2D.Impulse);
        }

        var speedMod = _targetSpeed > 0 ? _targetSpeed : - _targetSpeed; 

        // Turning weakens as thrust grows. For example, target 50 with MaxSpeed 100 gives 1 - 0.5
        // = 0.5, clamped between AngularSpeedModifier and 1.
        float speedModifier = Mathf.Clamp((1 - ((float)speedMod/MaxSpeed)), AngularSpeedModifier, 1);
        
        if(allowAngular)
        {
            if (_angularThruster != 0f)
            {
                ActorRb.angularDrag = AngularDrag;
                // The torque sign is inverted, so a positive thruster value produces negative
                // torque.
                ActorRb.AddTorque((float)_angularThruster * -(AngularThrust * speedModifier * 10));
            }
            else
            {
                ActorRb.angularDrag = AngularDrag * _angularDragStopMod;
            }

            // This check and the lateral pushes below run only when allowAngular is true.
            if (_thrustBlocked || LateralManuvering)
            {
                _leftLateralOn = false;
                _rightLateralOn = false;
            }
            else
            {
                if (_leftLateralOn)
                {
                    // Changes velocity directly by LateralThrust times delta times the side
                    // modifier, rotated from local space into world space.
                    ActorRb.velocity += (Vector2)(transform.rotation * new Vector3(-LateralThrust * fixedDeltaTime * LeftLateralMod, 0f));
                }
                if (_rightLateralOn)
                {
                    ActorRb.velocity += (Vector2)(transform.rotation * new Vector3(LateralThrust * fixedDeltaTime * RightLateralMod, 0f));
                }
            }
        }

        // Uses Time.fixedDeltaTime itself rather than the delta passed in.
        CalcuateThrustDecay();

        //Trying to fix velocity being capped along simulated axis
        //Simulated velocity is capped only along the transforms axis
        //When we're applying thrust along another axis we get equilibrium
        //Solving this issue by clamping magnitude.
        if (!_leftLateralOn && !_rightLateralOn || _latSpeedClamp)
        {
            // SkidSuppression 1 snaps velocity to the clamped magnitude, and 0 leaves it
            // untouched. This clamps speed in every direction, not just forward.
            ActorRb.velocity = Vector2.Lerp(ActorRb.velocity, Vector2.ClampMagnitude(ActorRb.velocity, maxSpd), SkidSuppression);
        }
        Displacement = ActorRb.velocity;
    }

    /// <summary>
    /// Sums each effector's push along the direction of motion. Pushes against the motion are
    /// scaled by ForceToMaxSpeedScaleDecrease, and pushes with it by that times IncreaseSpeedScale.
    /// </summary>
    private float CalculateMaxSpeedMod(Vector3 direction, Vector3 position)
    {
        float totalForce = 0;
        foreach (Effector2D effector in _effectors)
        {
            Vector2 forceDirection = Vector2.zero;
            float force = 0;
            if (effector is PointEffector2D)
            {
                PointEffector2D pEffector = (PointEffector2D)effector;
                // Points from the effector's centre to the actor.
                forceDirection = position - pEffector.transform.position;
                force = pEffector.forceMagnitude;

                if (pEffector.forceMode is EffectorForceMode2D.InverseLinear)
                {
                    // For example, magnitude 10 at distance 5 becomes 2. InverseSquared below
                    // would give 0.4.
                    force *= 1 / forceDirection.magnitude;
                }

                if (pEffector.forceMode is EffectorForceMode2D.InverseSquared)
                {
                    force *= 1 / forceDirection.sqrMagnitude;
                }

            }
            else if (effector is AreaEffector2D)
            {
                AreaEffector2D aEffector = (AreaEffector2D)effector;
                if (aEffector != null)
                {
                    // Converts the effector's force angle plus its rotation, both in degrees, to
                    // radians for Cos and Sin.
                    float angle = 0.017453292f * (aEffector.forceAngle + aEffector.transform.rotation.eulerAngles.z);
                    forceDirection = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
                    force = aEffector.forceMagnitude;
                }
            }
            // A zero direction contributes nothing. This covers other effector types and an actor
            // exactly at a point effector's centre.
            if (forceDirection.magnitude > 0)
            {
                // Draw force
                Debug.DrawRay(position, forceDirection * 1000, Color.red);
                // A force in line with the motion counts fully, at a right angle it counts zero,
                // and a force against the motion counts negative.
                var mship = (Vector2.Dot(direction.normalized, forceDirection.normalized) * force);
                if (mship < 0)
                {
                    mship *= _configuration.ForceToMaxSpeedScaleDecrease;
                }
                else
                {
                    mship *= _configuration.ForceToMaxSpeedScaleDecrease * _configuration.IncreaseSpeedScale;
                }
                totalForce += mship;
            }
        }

        return totalForce;
    }

    private void CalcuateThrustDecay()
    {
        // && binds tighter than ||, so the left thruster always drains the gauge, while the right
        // one drains it only when not blocked.
        if (_leftLateralOn || _rightLateralOn && !_thrustBlocked)
        {
            // For example, ThrustDepletion 1 with a 0.02 step reaches 1 after 50 steps.
            // PhysicsUpdate then switches the laterals off while blocked.
            if (_thrustI >= 1)
            {
                _thrustBlocked = true;
                _thrustI = 1;
            }
            else
            {
                _thrustI += Time.fixedDeltaTime * ThrustDepletion;
            }
        }
        else
        {
            // The block lifts only once the gauge is fully empty, for example 100 steps at
            // ThrustRegain 0.5.
            if (_thrustI <= 0)
            {
                _thrustI = 0;
                _thrustBlocked = false;
            }
            else
            {
                _thrustI -= Time.fixedDeltaTime * ThrustRegain;
            }
        }
    }

    public virtual Skyless.Assets.Code.Skyless.AI.PathNode GetNearestNode()
    {
        // Requires NodeGraphRegister to have been called first.
        return currentNodeGraph.GetClosestNode(transform.position);
    }

    #region Weapons
    public virtual void FireWeapon(bool primary)
    {
        // Dying actors ignore fire requests.
        if (Dying)
        {
            return;
        }

        // A weapon already firing or still cooling down ignores the request.
        if (primary && FiringPrimaryWeapon == false && PrimaryWeapon.WeaponCoolingdown == false)
        {
            FirePrimary();
        }
        else if (primary == false && FiringSecondaryWeapon == false && SecondaryWeapon.WeaponCoolingdown == false)
        {
            FireSecondary();
        }
    }

    protected void FirePrimary()
    {
        PrimaryWeapon.InitiateFiring(TargetLayer, string.Empty, _characterUpdateHandler, this);
    }

    protected void FireSecondary()
    {
        SecondaryWeapon.InitiateFiring(TargetLayer, string.Empty, _characterUpdateHandler, this);
    }
    #endregion

    public virtual void ReceivedDamage(int damage, Vector2 force, Actor firingActor = null)
    {
        // The base version only applies the knockback and does not use the damage value.
        ApplyForce(force);
    }

    public virtual void CheckWeaponEffects(List<WeaponEffect> weaponEffects)
    {

    }

    public virtual void ApplyForce(Vector2 force)
    {
        // Covers calls made before Start has bound ActorRb.
        if (ActorRb == null)
        {
            GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
        }
        else
        {
            ActorRb.AddForce(force, ForceMode2D.Impulse);
        }
    }

    public Skyless.Assets.Code.Skyless.AI.NodeGraph GetCurrentNodeGraph()
    {
        return currentNodeGraph;
    }

    #region Trigger
    public void OnTriggerEnter2D(Collider2D coll)
    {
        // Headlight contacts count only while the player's headlight is on.
        if (coll.gameObject.CompareTag("Headlight") && !_gameState.PlayerHeadlightOff)
        {
            // An actor with WrathBehaviour is told whose headlight it entered. Otherwise the
            // headlight owner's WrathBehaviour is told that this actor entered.
            WrathBehaviour wRB = gameObject.GetComponent<WrathBehaviour>();

            if (wRB != null)
            {
                wRB.EnteredActorsHeadlight(coll.GetComponentInParent<Actor>());
            }

            else
            {
                WrathBehaviour hRB = coll.GetComponentInParent<WrathBehaviour>();

                if (hRB != null)
                {
                    hRB.ActorEntersHeadlight(this);
                }
            }

            // Only a headlight on the Player layer sets this flag.
            if (coll.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                _withinPlayerHeadlight = true;
            }
        }

        if (coll.usedByEffector)
        {
            // Effector triggers are recorded for the speed-cap calculation in
            // CalculateMaxSpeedMod.
            _effectors.Add(coll.GetComponent<Effector2D>());
        }
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.usedByEffector)
        {
            _effectors.Remove(coll.GetComponent<Effector2D>());
        }

        // The flag is cleared even while the headlight is off, so it cannot stay stuck on.
        if (coll.gameObject.CompareTag("Headlight") && coll.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            _withinPlayerHeadlight = false;
        }
    }
    #endregion

    /// <summary>
    /// Maps an angle to a full thruster value: for example -0.5 gives 0, -30 gives -1 and 45 gives
    /// 1. The target speed is stored as given.
    /// </summary>
    public void SteeringOverride(float desiredAngleChange, float targetSpeed)
    {
        float angular;
        // if the desiredAngleChange is at least 1 degree it works out which way the Angular Thrusters need to go.
        if (Math.Abs(desiredAngleChange) >= 1)
            angular = (desiredAngleChange < 0) ? -1 : 1;

        // else no change to the Angular.
        else
        {
            angular = 0;
        }

        _angularThruster = angular;
        _targetSpeed = targetSpeed;
    }
}
