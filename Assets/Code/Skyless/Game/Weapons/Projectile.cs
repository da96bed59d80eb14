/*
 * Drives one fired projectile from launch to removal. InitFire copies the weapon's stats and
 * services, then Fire sets the velocity along the local up axis and starts a coroutine that ends
 * the shot as a miss once it travels past its range. Each physics step the projectile may steer
 * toward a target found by the projectile service, and rockets count down their arming and
 * detonation timers. Trigger contacts deal direct damage, and every ending goes through TriggerHit
 * or TriggerMiss, which stop movement, apply an area blast, play an optional effect and then
 * destroy the object. The _shouldNoLongerMove flag lets the first ending win and blocks any later
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using Priderel.Core;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Art.Interactions;
using Skyless.Assets.Code.Skyless.Art.Animations.Triggers;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public class Projectile : MonoBehaviour
    {
        private const float ROTATE_SPEED = 3f;
        private const int ROTATE_LIMIT = 10;
        private Rigidbody2D _rigidBody;
        
        private Vector3 _startPosition;
        private float _speed;
        private int _projectileRange;
        private int _damage;
        private float _speedDiff;
        private float _knockback;
        private float _blastRange;
        private float _blastDamage;
        private float _blastKnockback;
        private float _arcing;
        private Transform _target;
        private string _targetLayer;
        private int _rotateCounter;
        private Actor _firingActor;
        private bool _selfDestruct;
        private ArmamentCategory _category;
        private float _armingTimer;
        /// <summary>
        /// A value of -1 marks a timer that is not running; StartRocketTimers and Detonate start
        /// these timers.
        /// </summary>
        private float _rocketTimer = -1;
        private float _detonateTimer = -1;

        /// <summary>
        /// Zero means no steering, because FixedUpdate clamps each course correction to this value
        /// times the step length.
        /// </summary>
        public float TurningForcePerSecond;
        public float ArcingTargetRadius = 400;
        public float ArcingTargetMaxAngle = 45;
        public bool AimingAssistanceAllowed;
        /// <summary>
        /// When not empty, this is searched instead of _targetLayer when looking for a homing
        /// target.
        /// </summary>
        private string _turretTarget = string.Empty;
        
        [HeaderAttribute("Gameobjects")]
        public GameObject Bullet;
        public Collider2D ProjectileCollider;
        public VFXTrigger Hit;
        public VFXTrigger Miss;
        
        private IGameState _gameState;
        private IUnityTime _unityTime;
        private IProjectileService _projectileService;
        private bool _shouldNoLongerMove = false;
        /// <summary>
        /// Status effects handed to the first player this projectile hits; the list is cleared
        /// afterwards so they are passed on only once.
        /// </summary>
        private List<WeaponQEffect> _weaponQEffects;
        

        public bool ShouldNoLongerMove()
        {
            return _shouldNoLongerMove;
        }

        private void Awake()
        {
            if (_rigidBody == null)
            {
                _rigidBody = GetComponent<Rigidbody2D>();
            }
        }

        /// <summary>
        /// Needs Awake to have cached the rigidbody first, because the start position for the range
        /// check is read from it; a null effects list becomes an empty one.
        /// </summary>
        public void InitFire(ArmamentCategory armamentCategory,int range, int damage, float speedDiff, float speed, float knockback, float blastRange,float blastDamage,float blastKnockback, ProjectileTarget projTarget, IProjectileService projectileService, IGameState gamestate, IUnityTime unityTime, Actor firingAgentController, string targetLayer, bool selfDestruct, string turretTarget, List<WeaponQEffect> weaponQEffects)
        {
            _category = armamentCategory;
            _speed = speed;
            _knockback = knockback;
            _blastDamage = blastDamage;
            _blastRange = blastRange;
            _blastKnockback = blastKnockback;
            _firingActor = firingAgentController;
            _gameState = gamestate;
            _unityTime = unityTime;
            _projectileService = projectileService;
            _damage = damage;
            _speedDiff = speedDiff;
            _startPosition = _rigidBody.position;
            _projectileRange = range;
            _targetLayer = targetLayer;
            _turretTarget = turretTarget;
            _selfDestruct = selfDestruct;
            _weaponQEffects = weaponQEffects ?? new List<WeaponQEffect>();
            Fire();
        }

        public void ArcDiffSetup(SkylessCharacter skylessCharacter, IConfiguration configuration)
        {
            int aimingLevel = skylessCharacter.AimingAssitance;
            // Assistance values from configuration replace the authored ones only when the prefab
            // has no turning force and allows assistance; otherwise the authored turning force is
            // scaled by the level's modifier.
            if (TurningForcePerSecond == 0 && AimingAssistanceAllowed)
            {
                ArcingTargetMaxAngle = configuration.AimingAssistMaxAngle(aimingLevel);
                ArcingTargetRadius = configuration.AimingAssistTargetRadius(aimingLevel);
                TurningForcePerSecond = configuration.AimingAssistTurningForce(aimingLevel);
            }
            else
            {
                TurningForcePerSecond *= configuration.AimingAssistMod(aimingLevel);
            }
            
        }
        
        public virtual void Fire()
        {
            // Moves along the local up axis at base speed plus the per-shot speed difference; the
            // -90 degree offset in FixedUpdate keeps this axis aligned with the velocity.
            _rigidBody.velocity = transform.rotation * new Vector3(0, _speed + _speedDiff);   //in world space
            StartCoroutine(CheckRangeHasntExceeded());
        }

        public void StartRocketTimers(float armingtimer, float denotatetimer)
        {
            _armingTimer = armingtimer;
            _rocketTimer = denotatetimer;
        }

        private void UpdateTarget()
        {
            _target = _projectileService.ReturnValidTarget(string.IsNullOrEmpty(_turretTarget) ? _targetLayer : _turretTarget ,ArcingTargetRadius, ArcingTargetMaxAngle, transform);
        }

        private void FixedUpdate()
        {
            if (_shouldNoLongerMove)
            {
                return;
            }
            
            // A target is looked up again every physics step, so the projectile can switch
            // targets, or stop steering when none is returned.
            UpdateTarget();
            if (_target != null)
            {
                Vector2 targetPosition = _target.position;
               

                Vector2 vectorToTarget = targetPosition - (Vector2)transform.position;

                Debug.DrawRay(transform.position, vectorToTarget, Color.red, 10f);
                
                //work out adjustment required to get new speed in the correct direction
                Vector2 adjustmentRequired = vectorToTarget - _rigidBody.velocity;
                // Limits how far the course can turn in one step; for example, a turning force of
                // 50 with a 0.02 s step allows a velocity change of at most 1 unit.
                adjustmentRequired = Vector2.ClampMagnitude(adjustmentRequired, TurningForcePerSecond * Time.fixedDeltaTime);
                
                Debug.DrawRay(transform.position, adjustmentRequired, Color.yellow, 10f);
                float existingSpeed = _rigidBody.velocity.magnitude;
                _rigidBody.velocity += adjustmentRequired;
                // Restores the previous speed so that steering changes only the direction, never
                // how fast the projectile travels.
                _rigidBody.velocity = _rigidBody.velocity.normalized * existingSpeed;
                
                Vector2 dir = _rigidBody.velocity;
                float newAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                // Subtracts 90 degrees because Atan2 measures from the x axis, while the
                // projectile heads along its up axis.
                transform.rotation = Quaternion.AngleAxis(newAngle-90, Vector3.forward);
            }

            if (_category == ArmamentCategory.Rocket)
            {
                // The arming countdown runs only while the rocket timer is active, so a rocket
                // that never had StartRocketTimers called keeps an arming time of 0 and can be
                // detonated at once.
                if (_rocketTimer != -1)
                {
                    _armingTimer -= Time.fixedDeltaTime;
                    
                    _rocketTimer -= Time.fixedDeltaTime;
                    if (_rocketTimer <= 0)
                    {
                        TriggerHit();
                    }
                }
                
                // Started by Detonate; once either timer reaches 0 the hit is triggered, and the
                // early return on _shouldNoLongerMove stops either timer from firing it again.
                if (_detonateTimer != -1)
                {
                    _detonateTimer -= Time.fixedDeltaTime;
                    if (_detonateTimer <= 0)
                    {
                        TriggerHit();
                    }
                }
            }
        }

        protected virtual void OnTriggerEnter2D(Collider2D coll)
        {
            bool shouldNotDamage = false;
            // Rockets and mines react to a trigger collider only when it belongs to another
            // projectile; that contact sets this one off and calls BeenHit if the other is a mine,
            // and other triggers are ignored. Every other category ignores all trigger colliders.
            if (_category == ArmamentCategory.Rocket || _category == ArmamentCategory.Mine)
            {
                if (coll.isTrigger)
                {
                    Projectile projectile = coll.GetComponent<Projectile>();
                    if (projectile != null)
                    {
                        TriggerHit();
                        if (TagHelpers.HasTag(coll, TagName.Projectile))
                        {
                            MineProjectile mine = coll.GetComponent<MineProjectile>();
                            if (mine != null && !mine.Equals(null))
                            {
                                Debug.Log("mine trg by projec");
                                mine.BeenHit();    
                            }
                                    
                        }
                    }
                    else
                    {
                        return;
                    }
                    //will be hit by another projectile
                   
                }
               
            }
            else if (coll.isTrigger)
            {
                return;
            }

            if (TagHelpers.HasTag(coll, TagName.SceneRootObject))
            {
                return;
            }
            
            if (TagHelpers.HasTag(coll, TagName.Agent))
            {
                Actor actor = coll.GetComponent<Actor>();
                // This amounts to hitting any agent except the shooter, or any agent at all when
                // self-destructing; sparing the shooter also means the projectile is not ended by
                // touching it.
                if (actor != _firingActor && !_selfDestruct || _selfDestruct)
                {
                    actor.ReceivedDamage(_damage, transform.up * _knockback, _firingActor);
                }
                else
                {
                    shouldNotDamage = true;
                }
            }
            
            if (TagHelpers.HasTag(coll, TagName.Player))
            {
                // The player's Actor is looked up on a parent, unlike an agent's, which sits on
                // the collider's own object.
                Actor player = coll.GetComponentInParent<Actor>();
                player.ReceivedDamage(_damage, transform.up * _knockback, _firingActor);


                if (_weaponQEffects != null && _weaponQEffects.Count > 0)
                {
                    player.CheckWeaponEffects(_weaponQEffects);
                    _weaponQEffects = new List<WeaponQEffect>();
                }
            }

            if (TagHelpers.HasTag(coll, TagName.DestuctableTerrain))
            {
                DestructableTerrain destructableTerrain =
                    coll.GetComponent<DestructableTerrain>();
                if (destructableTerrain != null)
                {
                    destructableTerrain.BlowUp();    
                }
            }

            // Contact with another projectile never ends this shot here; rockets and mines have
            // already been set off above.
            if (!TagHelpers.HasTag(coll, TagName.Projectile) && !shouldNotDamage)
            {
                TriggerHit();
            }
            
            
        }

        public IEnumerator CheckRangeHasntExceeded()
        {
            // Checked once per frame as a straight-line distance from the start point that
            // InitFire recorded, not along a curved homing path.
            while (Vector2.Distance(_startPosition, _rigidBody.position) < _projectileRange)
            {
                yield return null;
            }

            TriggerMiss();
        }

        private void StopMovement()
        {
            // Setting this flag first is what makes TriggerHit and TriggerMiss run only once, and
            // destroying the collider ends further trigger contacts.
            _shouldNoLongerMove = true;
            _rigidBody.velocity = Vector2.zero;
            _rigidBody.collisionDetectionMode = CollisionDetectionMode2D.Discrete;
            Bullet.SetActive(false);
            if (ProjectileCollider != null)
            {
                Object.Destroy(ProjectileCollider);    
            }
        }

        private void Blast()
        {
            // This uses overlapping colliders, so it can catch an object whose centre lies beyond
            // _blastRange; that object's falloff then comes out at 0 or below and it takes
            // nothing.
            Collider2D[] outInRange = Physics2D.OverlapCircleAll(transform.position, _blastRange);

            foreach (Collider2D coll in outInRange)
            {
                if (TagHelpers.HasTag(coll, TagName.Projectile))
                {
                    MineProjectile mine = coll.GetComponent<MineProjectile>();
                    if (mine != null)
                    {
                        mine.BeenHit();    
                    }
                    
                }
                if (TagHelpers.HasTag(coll, TagName.Agent) || TagHelpers.HasTag(coll, TagName.Player))
                {
                    
                    
                    float dist = Vector2.Distance(transform.position, coll.transform.position);
                    float Normalised = 0;
                    if (dist >= 0)
                    {
                        Normalised = dist / _blastRange;
                    }

                    Normalised = 1 - Normalised;
                    if (Normalised > 0)
                    {
                        Actor actor = null;
                        
                        //Soldiers
                        if (TagHelpers.HasTag(coll, TagName.Agent))
                        {
                            actor = coll.GetComponent<Actor>();  
                        }
                        
                        if (TagHelpers.HasTag(coll, TagName.Player))
                        {
                            actor = coll.GetComponentInParent<Actor>();
                        }
                        
                        
                        // Scales damage and knockback from 0.5 at the edge to 1 at the centre; for
                        // example, with a range of 10 a target 4 away gets Normalised 0.6 and a
                        // factor of 0.8.
                        float dotProduct = 0.5f + (Normalised/2);
                        float damageToDeal = dotProduct * _blastDamage;

                        if (_selfDestruct && _firingActor == actor)
                        {
                            // A self-destructing shooter caught in its own blast takes a fixed
                            // 99999 instead of the scaled amount.
                            damageToDeal = 99999;
                        }
                        
                        Vector2 forcedToApply = coll.transform.position - transform.position;
                        // Knockback pushes away from the blast centre.
                        forcedToApply = forcedToApply.normalized * _blastKnockback;
                        forcedToApply *= dotProduct;
                        //Apply knockback and damage
                        actor.ReceivedDamage((int) damageToDeal, forcedToApply, _firingActor);
                    }
                    
                    Debug.DrawLine(transform.position, coll.transform.position, new Color(Normalised, 1-Normalised, 0), 10f);
                }

            }
        }

        public void HitTriggeredByMine()
        {
            TriggerHit();
        }

        protected void TriggerHit()
        {
            if (_shouldNoLongerMove)
            {
                return;
            }
            StopMovement();
            Blast();
            
            if (Hit == null)
            {
                Object.Destroy(gameObject);
                return;
            }
           
            // The object is destroyed only after the hit effect finishes; with no effect assigned,
            // it is destroyed at once.
            Hit.OnCompleted = () =>
            {
                Object.Destroy(gameObject);
            };
            Hit.Trigger();
        }

        private void TriggerMiss()
        {
            if (_shouldNoLongerMove)
            {
                return;
            }
            StopMovement();
            // A miss blasts exactly like a hit, so running out of range also damages anything
            // nearby.
            Blast();
            if (Miss == null)
            {
                Object.Destroy(gameObject);
                return;
            }
            
            Miss.OnCompleted = () =>
            {
                Object.Destroy(gameObject);
            };
            Miss.Trigger();
        }

        public bool Detonate(float timer)
        {
            // Detonation is accepted only once arming has run down; the blast itself comes later
            // in FixedUpdate when _detonateTimer reaches 0, and only for rockets.
            if (_armingTimer <= 0)
            {
                _detonateTimer = timer;
                return true;
            }

            return false;
        }
    }
}
