/*
 * Each frame, LateUpdate refreshes the agent context from AgentController, points its Agent at
 * ArmamentSlot, and rebuilds the list of candidate targets to choose an Opponent. Update runs
 * earlier in the Unity frame, so it acts on the choice made in the previous LateUpdate. When there
 * is an opponent, it turns ArmamentSlot toward it and tries the weapon and abilities. When no
 * candidate is left, it turns the slot to the front. Start spawns the armament and ability
 * instances, and while the agent is dying the spawned armament object is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI {
    public class TurretController : MonoBehaviour {
        [Zenject.Inject]
        private IInstantiator _instantiator;

        [Zenject.Inject]
        private ICharacterUpdateHandler _characterUpdateHandler;

        [Zenject.Inject]
        private IConfiguration _configuration;

        /// <summary>
        /// The turn rate is 360 / RotationSpeedModifier degrees per second, so 1 allows a full turn
        /// each second and 10 allows 36 degrees.
        /// </summary>
        [RangeAttribute(1, 10)]
        public float RotationSpeedModifier = 1f;

        [InlineEditor]
        public Armament TurretArmament;

        /// <summary>
        /// Set by EquipArmament; Start parents the ability instances under it when it is set.
        /// </summary>
        private Armament _spawnedArmament = null;

        [InlineEditor]
        public AgentAbility[] AgentAbilities;

        /// <summary>
        /// Per-frame snapshot of one candidate, rebuilt on every DetermineTurretsTarget call.
        /// </summary>
        public class TurretTargets {
            public GameObject Target;
            public int WrathTowardTarget;
            public float DistanceFromTarget;
            public float AngleFromTurret;

            public TurretTargets(GameObject target, int wrath, float dist, float angleFromTurret) {
                this.Target = target;
                this.WrathTowardTarget = wrath;
                this.DistanceFromTarget = dist;
                this.AngleFromTurret = angleFromTurret;
            }
        }

        public Transform ArmamentSlot;
        public AgentController AgentController;
        public GameObject ForwardObjectToFace;

        /// <summary>
        /// After DetermineTurretsTarget runs, this holds only candidates whose wrath reaches the
        /// combat threshold.
        /// </summary>
        private List<TurretTargets> _possibleTargets = new List<TurretTargets>();
        private AgentContext _agentContext;
        private Quaternion _startRotation;
        private Quaternion _targetRotation;

        /// <summary>
        /// Layer name of the current opponent, passed to InitiateFiring; it is empty while there is
        /// no opponent.
        /// </summary>
        private string _turretTargetLayer = string.Empty;


        /// <summary>
        /// EquipArmament runs first so that _spawnedArmament is set before the abilities are
        /// parented.
        /// </summary>
        private void Start() {
            if (TurretArmament != null) {
                EquipArmament(TurretArmament);
            }

            // Each prefab reference in AgentAbilities is replaced by its instance, so later code
            // works on the spawned copies.
            for (int a = 0; a < AgentAbilities.Length; a++) {
                AgentAbilities[a] = _instantiator.Instantiate<AgentAbility>(
                    _spawnedArmament == null ? ArmamentSlot : _spawnedArmament.gameObject.transform, AgentAbilities[a].gameObject);
            }
        }

        /// <summary>
        /// On success both TurretArmament and _spawnedArmament point at the new instance under
        /// ArmamentSlot, replacing the inspector prefab reference. Null equipment or a prefab
        /// without an Armament changes nothing.
        /// </summary>
        public void EquipArmament(Equipment equipment) {
            Transform anchor = ArmamentSlot;
            if (equipment == null) {
                return;
            }

            Armament hold = _instantiator.Instantiate<Armament>(anchor.transform, equipment.GameObject);
            if (hold == null) {
                Debug.Log("Turret: Armament component not found on Equipment prefab");
                return;
            }

            this.TurretArmament = hold;

            // Get the target position from anchor
            var holdAnchor = anchor.transform.position;

            // Move the armament to the anchor's position
            hold.transform.position = new Vector3(holdAnchor.x, holdAnchor.y, holdAnchor.z);

            this._spawnedArmament = hold;
        }

        private void Update() {
            if (this.AgentController.PlayerTooFarAway)
                return;

            if (AgentController.Dying) {
                this.TurretDeath();
                return;
            }

            if (_agentContext != null) {
                // If candidates exist but none became the opponent (for example, all are out of
                // range), the else branch finds a non-empty list and the slot keeps its current
                // rotation.
                if (_agentContext.Opponent != null && this._possibleTargets.Count > 0) {
                    RotateToTarget();
                } else if (_possibleTargets.Where(x => x.WrathTowardTarget >= _configuration.CombatTheshold).Count() <= 0) {
                    RotateToFront();
                }
            }
        }

        private void RotateToTarget() {
            // Get the direction to the target
            Quaternion targetRotation = Quaternion.LookRotation(ArmamentSlot.transform.position - this._agentContext.OpponentPosition, Vector3.forward);
            // Keeping only the z and w components makes the result a turn about the z axis, so the
            // slot rotates in the XY plane.
            targetRotation.x = 0;
            targetRotation.y = 0;

            // Example: modifier 2 and deltaTime 0.02 give (360 / 2) * 0.02 = 3.6 degrees this
            // frame.
            float rotationAmount = (360f / RotationSpeedModifier) * Time.deltaTime;

            // Rotate the armament slot towards this direction
            this.ArmamentSlot.transform.rotation = Quaternion.RotateTowards(this.ArmamentSlot.transform.rotation, targetRotation, rotationAmount);

            // Firing is attempted on every frame spent turning toward a target, whether or not the
            // aim has finished.
            if (_agentContext != null) {
                WeaponUpdate(this._agentContext);
            }
        }

        private void RotateToFront() {
            var forwardPosition = gameObject.transform.position;
            // Without ForwardObjectToFace, the turret's own position is used as the point to face.
            if (ForwardObjectToFace != null) {
                forwardPosition = ForwardObjectToFace.transform.position;
            }

            // Get the direction to the forward position
            Quaternion targetRotation = Quaternion.LookRotation(ArmamentSlot.transform.position - forwardPosition, Vector3.forward);
            targetRotation.x = 0;
            targetRotation.y = 0;

            float rotationAmount = (360f / RotationSpeedModifier) * Time.deltaTime;

            // Rotate the armament slot towards this direction
            this.ArmamentSlot.transform.rotation = Quaternion.RotateTowards(this.ArmamentSlot.transform.rotation, targetRotation, rotationAmount);
        }

        private void LateUpdate() {
            if (AgentController.Dying) {
                TurretDeath();
                return;
            }

            if (this.AgentController == null)
                return;

            // The context is fetched anew each frame, and its Agent is set to the slot before
            // targets are chosen.
            _agentContext = this.AgentController.ReturnAgentContext();
            if (_agentContext == null)
                return;

            _agentContext.Agent = ArmamentSlot.gameObject;

            DetermineTurretsTarget();
        }

        /// <summary>
        /// Example with threshold 15 and MaximumRange 10: A (wrath 50, distance 30, angle 40) and B
        /// (wrath 20, distance 8, angle 10). A leads on wrath, but B is in range within 20 degrees,
        /// so B wins. If B's angle were 30 and TurretDistanceThreshold were 5, A's 30 exceeds 15,
        /// so the nearest in-range candidate, B, is taken. With none in range, Opponent becomes
        /// null.
        /// </summary>
        public void DetermineTurretsTarget() {
            if (this.TurretArmament == null)
                return;

            _possibleTargets = new List<TurretTargets>();
            // Entries with a null key are dropped before distances and angles are read from their
            // transforms.
            var possibleTargets = AgentController.ReturnPossibleTargets().Where(x => x.Key != null);
            possibleTargets.ForEach(
                x => _possibleTargets.Add(new TurretTargets(x.Key, x.Value, Vector3.Distance(x.Key.transform.position, ArmamentSlot.transform.position), AngleFromTurret(x.Key.transform.position))));

            _possibleTargets =
                _possibleTargets.Where(x => x.WrathTowardTarget >= _configuration.CombatTheshold).ToList();
            var primaryTarget =
                _possibleTargets.OrderByDescending(x => x.WrathTowardTarget).FirstOrDefault();

            if (primaryTarget == null) {
                this._agentContext.Opponent = null;
                return;
            }

            // FirstOrDefault takes the first match in list order, not the nearest or angriest. Any
            // in-range candidate within 20 degrees of the current aim overrides the highest-wrath
            // pick.
            var closerTarget =
                _possibleTargets.FirstOrDefault(x => x.DistanceFromTarget <= this.TurretArmament.MaximumRange && x.AngleFromTurret < 20);

            if (closerTarget != null) {
                primaryTarget = closerTarget;
            }

            // The fallback applies only when no aligned target exists and the pick lies beyond
            // range plus the extra tolerance.
            if (primaryTarget.DistanceFromTarget > this.TurretArmament.MaximumRange + _configuration.TurretDistanceThreshold && closerTarget == null) {
                var closestTarget =
                    _possibleTargets.OrderBy(x => x.DistanceFromTarget);

                primaryTarget = closestTarget.FirstOrDefault(x => x.DistanceFromTarget <= this.TurretArmament.MaximumRange);
            }

            if (primaryTarget != null) {
                this._agentContext.Opponent = primaryTarget.Target;
                this._agentContext.OpponentPosition = primaryTarget.Target.transform.position;

                _turretTargetLayer = LayerMask.LayerToName(this._agentContext.Opponent.layer);
            }
            else {
                this._agentContext.Opponent = null;
                _turretTargetLayer = string.Empty;
            }
        }

        /// <summary>
        /// Returns degrees between the slot's current rotation and the z-only rotation that faces
        /// the target; 0 means it is already aimed.
        /// </summary>
        private float AngleFromTurret(Vector3 targetPosition) {
            Quaternion targetRotation = Quaternion.LookRotation(ArmamentSlot.transform.position - targetPosition, Vector3.forward);
            targetRotation.x = 0;
            targetRotation.y = 0;
            return Quaternion.Angle(ArmamentSlot.transform.rotation, Quaternion.Normalize(targetRotation));
        }

        private void WeaponUpdate(IAgentContext context) {
            if (context == null)
                return;

            if (context.Opponent == null)
                return;

            Armament primaryWeapon = TurretArmament;

            // Only ranged armaments fire here, and only when their own conditions pass for this
            // context.
            if (primaryWeapon != null && primaryWeapon.Category == ArmamentCategory.Ranged && primaryWeapon.TestConditions(context)) {
                FireWeapon();
            }

            //Abilities and Unique Attacks
            foreach (AgentAbility ability in AgentAbilities) {
                // Each ability is tested on its own, so several may fire in the same frame as the
                // weapon.
                if (ability.TestConditions(context)) {
                    Transform attackAnchor = ArmamentSlot.transform;
                    // With HolsterForSpecial, abilities fire from the armament's projectile spawn
                    // point instead of the slot.
                    if (this.TurretArmament != null && this.TurretArmament.HolsterForSpecial) {
                        attackAnchor = this.TurretArmament.ProjectileSpawnPoint;
                    }

                    ability.FireFromTurret(this.AgentController, attackAnchor);
                }
            }
        }

        public void FireWeapon() {
            if (TurretArmament.WeaponCoolingdown == false) {
                if (TurretArmament.HasWarmupAnimation) {
                    // The flag is raised before the delayed call so later frames do not queue
                    // another warmup attack.
                    TurretArmament.WeaponCoolingdown = true;
                    TurretArmament.DelayedTurretAttack(FirePrimaryTurret);
                }
                else {
                    FirePrimaryTurret();
                }
            }
        }

        protected void FirePrimaryTurret() {
            this.TurretArmament.InitiateFiring(this.AgentController.TargetLayer, this._turretTargetLayer, _characterUpdateHandler, this.AgentController);
        }

        private void TurretDeath() {
            if (this.TurretArmament == null || this.TurretArmament.Equals(null))
                return;

            // Application.isEditor is also true in play mode inside the editor, where the object
            // is removed at once; in builds, Destroy defers removal to the end of the frame.
            if (Application.isEditor)
                DestroyImmediate(this.TurretArmament.gameObject);
            else
                Destroy(this.TurretArmament.gameObject);
        }

    }
}
