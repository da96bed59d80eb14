/*
 * Drives a weapon mounted on an actor. It decides whether a shot may go out, spawns one or more
 * projectiles, and times salvos and cooldowns in coroutines that pause while game time is stopped.
 * Callers first store the firing context through InitiateFiring or WeaponButtonDown. FireArmament
 * then checks heat, raises WeaponCoolingdown, and either spawns at once or runs SalvoFire;
 * WeaponCooldown clears the flag later. SetupProjectile gives each spawned projectile its stats,
 * adds mine or rocket setup, and remembers the last rocket so the next button press detonates it
 * instead of firing. Melee and ramming hits reuse the same cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using Zenject;
using WeaponQEffect = Skyless.Assets.Code.Skyless.Game.Data.WeaponQEffect;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public class Armament : Equipment
    {
        /// <summary>
        /// Upper bound of the MaximumRange slider in the inspector.
        /// </summary>
        private const int _constMaxRange = 1000;

        [Space(10)]
        public ArmamentCategory Category;
        public List<WeaponQEffect> WeaponQEffects;
        public int Damage;
        public float Cooldown;
        /// <summary>
        /// Fraction of Cooldown by which each cooldown may be lengthened or shortened; see
        /// WeaponCooldown for the calculation.
        /// </summary>
        [Range(0,1)]
        public float CooldownRandomModifier;
        public int HeatIncrease;
        [Range(1, 50)]
        public int NumberOfProjectiles;
        /// <summary>
        /// Shots per trigger pull: 1 fires at once, while larger values go through SalvoFire spaced
        /// by SalvoInterval.
        /// </summary>
        [Range(1, 50)]
        public int Salvo = 1;
        public float SalvoInterval;
        public float Knockback;
        public float Recoil;
        public float BlastRange;
        public float BlastDamage;
        public float BlastKnockback;

        /// <summary>
        /// Last rocket fired, kept so WeaponButtonDown can detonate it; cleared once Detonate
        /// reports success.
        /// </summary>
        [Space(10)]
        private Projectile _currentRocket;

        public float Speed;
        public bool SelfDestruct;

        [Header("Rocket/Mine")]
        public float TimeToDetonation;
        public float ArmingTime;
        public float DetonateDelay;
        public float MineProxRadius;


        [Space(20)]
        [Header("If left at 0, the Range will default to the edge of the screen")]
        [Header("On a Melee weapon this refers to distance from target a swipe attack will take place")]
        [Range(50, _constMaxRange)]
        public int MaximumRange;
        public RandomClip Audio;
        public MonoBehaviour Projectile; // MonoBehaviour instead of Projectile, we do not always want to spawn the MonoBehaviour version
        public Transform ProjectileSpawnPoint;
        public bool HasWarmupAnimation;

        /// <summary>
        /// True from the moment a shot is accepted until WeaponCooldown finishes; WeaponButtonDown
        /// will not fire a rocket while it is set.
        /// </summary>
        public bool WeaponCoolingdown { get; set; }

        public bool LockRotation;

        [Inject] private IUnityTime _unityTime;
        [Inject] private IGameState _gameState;
        [Inject] private IProjectileService _projectileService;
        [Inject] private IRandomUtility _randomUtility;
        [Inject] private ICharacterService _characterService;
        [Inject] private IConfiguration _configuration;

        /// <summary>
        /// Every entry must pass for TestConditions to return true.
        /// </summary>
        public Test[] AgentConditions;

        private float _weaponRange;
        private ICharacterUpdateHandler _characterUpdateHandler;
        private Actor _firingActor;
        private string _targetLayer = string.Empty;
        private ProjectileTarget currentTarget;
        private Actor _rootActor;
 
        [Header("Ramming")]
        public AnimationClip RamPrepClip;
        public AnimationClip RamSuccessClip;
        public AnimationClip RamFailureClip;
        public float RamPrepTime;
        public float RamMaxSpeed;
        public float RamForwardThrust;
        public float RamAngularThrust;
        public float RamTime = 2;
        public float RamAngle = 45;
        public int TerrainCollisionDamage;
        public bool HolsterForSpecial;
        [Space(20)]
        [Header("Ramming")]
        public Animator TurretAnimator;

        private const string TURRETATTACKONE = "TurretAttack1";
        private const string TURRETATTACKTWO = "TurretAttack2";

        /// <summary>
        /// -1 means not yet computed; FireArmament fills it on the first shot and then keeps it for
        /// the life of this component.
        /// </summary>
        private float _speedMod = -1;
        private Action _delayedTurretAttack;
        private string _turretTarget = string.Empty;
        /// <summary>
        /// Set together with _speedMod; decides whether SetupProjectile applies the character's arc
        /// setup.
        /// </summary>
        private bool _playerFiring;

        /// <summary>
        /// Stores the context that FireArmament, CheckAndIncreaseHeat and SetupProjectile read, so
        /// it must run before any shot; a later call overwrites all four values.
        /// </summary>
        public void InitiateFiring(string targetLayerName, string turretTarget, ICharacterUpdateHandler charHandler, Actor firingActor)
        {
            _targetLayer = targetLayerName;
            _turretTarget = turretTarget;
            _characterUpdateHandler = charHandler;
            _firingActor = firingActor;

            FireArmament();
        }

        /// <summary>
        /// With LockRotation set, the weapon copies the world rotation of the nearest Actor above
        /// it every frame, so it does not turn with any parent in between; that Actor is looked up
        /// once and cached.
        /// </summary>
        public void Update()
        {
            if (LockRotation)
            {
                if (_rootActor == null)
                {
                    _rootActor = gameObject.GetComponentInParent<Actor>();
                }

                transform.eulerAngles = _rootActor.transform.eulerAngles;
            }
        }

        public void FireArmament()
        {
            // A destroyed Unity component compares equal to null, so a call that arrives after
            // destruction does nothing.
            if (this == null)
            {
                return;
            }

            // Players fire at unmodified speed; any other firer gets a multiplier from
            // configuration based on the current character's ProjectileSpeedDiff, computed once.
            if (_speedMod == -1)
            {
                var playerController = _firingActor as PlayerController;
                if (playerController == null)
                {
                    _playerFiring = false;
                    _speedMod = _configuration.ProjectileSpeedMod(_characterService.CurrentCharacter.ProjectileSpeedDiff);
                }
                else
                {
                    _playerFiring = true;
                    _speedMod = 1f;
                }
            }

            // A refused heat increase blocks the shot entirely; the cooling flag and cooldown
            // start only for accepted shots.
            if (CheckAndIncreaseHeat())
            {
                WeaponCoolingdown = true;

                if (Salvo == 1)
                {
                    SpawnProjectile();
                    StartCoroutine(WeaponCooldown());
                }
                else
                {
                    StartCoroutine(SalvoFire());
                }
            }
        }

        /// <summary>
        /// Starts a cooldown for melee weapons, which fire nothing through FireArmament.
        /// </summary>
        public void TriggerMeleeWeaponCooldown()
        {
            WeaponCoolingdown = true;
            StartCoroutine(WeaponCooldown());
        }

        public void SuccessfulRamming(Actor playerController)
        {
            WeaponCoolingdown = true;

            // StartCoroutine cannot run on a destroyed component, but the damage below is still
            // dealt either way.
            if (this != null)
            {
                StartCoroutine(WeaponCooldown());
            }

            // Applies the armament's Damage with zero knockback and no attacking actor.
            playerController.ReceivedDamage(Damage, Vector2.zero, null);
        }

        /// <summary>
        /// Neither this nor FailedAttack sets WeaponCoolingdown, so their cooldown loop only waits
        /// if the flag is already set, for example by TriggerMeleeWeaponCooldown.
        /// </summary>
        public void SuccessfulMelee(Actor playerController)
        {
            StartCoroutine(WeaponCooldown());
            playerController.ReceivedDamage(Damage, Vector2.zero, null);
        }

        public void FailedAttack()
        {
            StartCoroutine(WeaponCooldown());
        }

        public void SpawnProjectile()
        {
            // Every projectile from this shot receives this value as its target in
            // SetupProjectile.
            currentTarget = null;

            if (Audio != null)
            {
                Audio.PlayRandom();
            }
            //Recoil for the gun being fired
            _firingActor.ActorRb.AddRelativeForce(new Vector2(0, -1) * Recoil, ForceMode2D.Impulse);
            
            //If there is more than one projectile to be fired, spawn multiple with a random but narrow arc, otherwise spawn in a single shot no arc
            if (NumberOfProjectiles > 1)
            {
                // Each projectile gets its own arc offset of up to 20 degrees either side and a
                // speed difference of up to 50 either way.
                for (var i = 0; i < NumberOfProjectiles; i++)
                {
                    SetupProjectile(UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(-50f, 50f));
                }
            }
            else
            {
                // A single projectile flies straight along the weapon's heading with no speed
                // difference.
                SetupProjectile(0, 0);
            }
        }

        /// <summary>
        /// Heat applies only when the target layer is "Agent"; any other target always fires. The
        /// overheated and recovering states are read before HeatIncrease so the sounds can react to
        /// the change it makes.
        /// </summary>
        private bool CheckAndIncreaseHeat()
        {
            if (_targetLayer != "Agent")
            {
                return true;
            }

            var playerOverheated = _characterUpdateHandler.IsPlayerOverheated();
            var playerRecovering = _characterUpdateHandler.IsPlayerRecovering();

            // The return value of HeatIncrease alone decides whether this shot goes out.
            var didHeatIncrease =_characterUpdateHandler.HeatIncrease(HeatIncrease);
            
            // The overheated sound plays only when a heat-adding shot goes through while already
            // overheated.
            if (didHeatIncrease && _firingActor != null && HeatIncrease > 0 && playerOverheated)
            {
                _firingActor.OverheatedFiredWeaponSfx();
            }

            // The cooldown sound plays only when this heat call has just moved the handler into
            // recovery.
            if (_characterUpdateHandler.IsPlayerRecovering() && playerRecovering == false)
            {
                _firingActor.CooldownSfx();
            }

            return didHeatIncrease;
        }

        public void SetupProjectile(float pointInArc, float speedDiff)
        {
            if (gameObject == null)
            {
                return;
            }
            
            // The heading adds the weapon's z angle, the prefab's own z angle and the arc offset;
            // for example, a weapon at 90, a prefab at 0 and an offset of -12 give 78.
            Vector3 angleForArc = new Vector3(0, 0, transform.eulerAngles.z + Projectile.gameObject.transform.eulerAngles.z + pointInArc);
            var gameObj = Instantiate(Projectile.gameObject, ProjectileSpawnPoint.position, transform.rotation);
            gameObj.transform.eulerAngles = angleForArc;

            // The prefab in Projectile must carry a Projectile component for InitFire below.
            Projectile projectile = gameObj.GetComponent<Projectile>();

            // Knockback is split across projectiles so a spread pushes as hard in total as one
            // shot: Knockback 10 with 5 projectiles gives 2 each. Speed is scaled by the cached
            // _speedMod.
            projectile.InitFire(Category, MaximumRange, Damage, speedDiff, Speed * _speedMod,
                Knockback / NumberOfProjectiles, BlastRange, BlastDamage, BlastKnockback, currentTarget,
                _projectileService, _gameState, _unityTime, _firingActor, _targetLayer, SelfDestruct, _turretTarget, WeaponQEffects);

            // Only player shots get the character-dependent arc setup.
            if (_playerFiring)
            {
                projectile.ArcDiffSetup(_characterService.CurrentCharacter, _configuration);
            }
 
            if (Category == ArmamentCategory.Mine)
            {
                // Mine timing and proximity radius are applied after InitFire, using this
                // armament's values.
                MineProjectile mineProjectile = (MineProjectile)projectile;
                if (mineProjectile == null)
                {
                    Debug.LogError("WARNING Armament with mine category " + gameObject.name + " not given a mine projectile");
                }
                else
                {
                    mineProjectile.MineSetup(MineProxRadius, ArmingTime, TimeToDetonation, DetonateDelay);
                }
            }
            if (Category == ArmamentCategory.Rocket)
            {
                //Actual timer for a weapons detonation call, not to be confused with TimeToDetonation which is how long the rocket waits to boom when the player calls it
                projectile.StartRocketTimers(ArmingTime, TimeToDetonation);
                // Remembered so the next WeaponButtonDown press detonates this rocket instead of
                // firing another.
                _currentRocket = projectile;
            }
        }

        /// <summary>
        /// Counts only frames in which time is not stopped. Each shot waits until the accumulated
        /// time reaches SalvoInterval, so Salvo 3 with SalvoInterval 0.2 fires near 0.2, 0.4 and
        /// 0.6 seconds of unpaused time, and SalvoInterval 0 fires on consecutive frames. The
        /// cooldown starts only after the last shot.
        /// </summary>
        private IEnumerator SalvoFire()
        {
            float salvoCooldown = 0;
            int fired = 0;
            while (fired < Salvo)
            {
                if (!_gameState.TimeStopped)
                {
                    if (salvoCooldown >= SalvoInterval)
                    {
                        fired += 1;
                        SpawnProjectile();
                        salvoCooldown = 0;
                    }

                    salvoCooldown += Time.deltaTime;
                }
                yield return null;
            }
            StartCoroutine(WeaponCooldown());
        }

        /// <summary>
        /// The duration is chosen once per cooldown. A RandomFloat of 0.75 gives rand 0.5, so
        /// Cooldown 2 with CooldownRandomModifier 0.2 waits 2 + 0.5 × 0.2 × 2 = 2.2 seconds. The
        /// loop ends early if WeaponCoolingdown is cleared elsewhere, and stopped time does not
        /// count.
        /// </summary>
        private IEnumerator WeaponCooldown()
        {
            var rand = _randomUtility.RandomFloat() - 0.5f;
            rand *= 2f;
            var cooldownAmt = Cooldown + rand * CooldownRandomModifier * Cooldown;
            float cooldownTimer = 0;

            while (WeaponCoolingdown)
            {
                if (!_gameState.TimeStopped)
                {
                    if (cooldownTimer >= cooldownAmt)
                    {
                        break;
                    }
                    cooldownTimer += Time.deltaTime;
                }

                yield return null;
            }
            WeaponCoolingdown = false;
            StopCoroutine(WeaponCooldown());
        }

        /// <summary>
        /// Every condition is evaluated even after one fails, and an empty AgentConditions passes.
        /// For mines and rockets, the conditions are judged from ProjectileSpawnPoint by setting it
        /// as the context's Agent; the original Agent is put back before returning.
        /// </summary>
        public bool TestConditions(IAgentContext agentContext)
        {
            bool allPassed = true;
            var originalTarget = agentContext.Agent;//used when we check for rockets/mines (which have a target in the ProjectileSpawnPoint
            if (Category == ArmamentCategory.Mine || Category == ArmamentCategory.Rocket)//covers rockets and mines
            {
                agentContext.Agent = ProjectileSpawnPoint.gameObject;
            }
            foreach (var condition in AgentConditions)
            {
                if (!condition.IsMet(agentContext))
                {
                    allPassed = false;
                }
            }

            agentContext.Agent = originalTarget;
            return allPassed;
        }

        /// <summary>
        /// Stores the action to run and fires the turret's first attack trigger;
        /// OnTurretAttackWarmupComplete later invokes the stored action.
        /// </summary>
        public void DelayedTurretAttack(Action callbackAction)
        {
            _delayedTurretAttack = callbackAction;
            TurretAnimator.SetTrigger(TURRETATTACKONE);
        }
        
        /// <summary>
        /// The stored action is not cleared after it runs, so each later call repeats it until
        /// DelayedTurretAttack replaces it.
        /// </summary>
        public void OnTurretAttackWarmupComplete()
        {
            if (_delayedTurretAttack != null)
            {
                _delayedTurretAttack();
            }   
        }

        /// <summary>
        /// A press while the last rocket is still moving is spent on detonating it, never on
        /// firing. The rocket is forgotten only if Detonate returns true, so after a failed attempt
        /// the next press tries again. Otherwise only rocket armaments fire here, and only when
        /// neither cooling down nor overheating. _turretTarget keeps whatever InitiateFiring last
        /// set.
        /// </summary>
        public void WeaponButtonDown(string targetLayerName, ICharacterUpdateHandler charHandler, Actor firingActor, bool overheating)
        {
            var canFire = true;
            if (_currentRocket != null && !_currentRocket.ShouldNoLongerMove())
            {
                canFire = false;
                if (_currentRocket.Detonate(DetonateDelay))
                {
                    _currentRocket = null;
                }
            }

            if (canFire)
            {
                if (Category == ArmamentCategory.Rocket && !WeaponCoolingdown && !overheating)
                {
                    _targetLayer = targetLayerName;
                    _characterUpdateHandler = charHandler;
                    _firingActor = firingActor;
                    FireArmament();
                }
            }

        }

        /// <summary>
        /// Stops any running salvo or cooldown coroutine along with the object.
        /// </summary>
        public void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
