/*
 * Relays an agent's gameplay state to its Animator. SetMovementProperties stores the movement
 * values and Update pushes them every frame, each one only if the controller declares that
 * parameter. One-shot triggers cover hits, death and attacks. Death and delayed attacks store a
 * callback that runs later, when OnKilled or OnAttackWarmupComplete is called; this class never
 * calls either one itself.
 */
using Skyless.Assets.Code.Skyless.Art.Animations.Agent_Scripts;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Art.Managers
{
    public class AgentAnimationManager : MonoBehaviour
    {
        [Sirenix.OdinInspector.Required]
        public Transform PrimaryWeapon;
        [Sirenix.OdinInspector.Required]
        public Transform SecondaryWeapon;
        [Sirenix.OdinInspector.Required]
        public Animator Animator;
        public ShipParallax Parallax;

        private Action _deathCallBack;
        private Action _delayedAttack;

        private const string TURN = "Turn";
        private const string PARALLAX = "Parallax";
        private const string ACCELERATE = "Accelerate";
        private const string THRUST = "LateralThrust";
        private const string HIT = "Hit";
        private const string AGGRO = "Aggro";
        private const string MOVING = "Moving";
        private const string KILLED = "Killed";
        private const string ATTACKONE = "Attack1";
        private const string ATTACKTWO = "Attack2";

        [Sirenix.OdinInspector.InfoBox("This is used to trigger animations")]
        public bool TriggerAttack;

        /// <summary>
        /// Update reassigns this from Aggro every frame, so a true set by OnWeaponsReady holds only
        /// until the next Update.
        /// </summary>
        public bool WeaponsReady { get; private set; }

        public bool DelayedAttackInProgress { get { return _delayedAttack != null; } }


        /// <summary>
        /// These fields show read-only in the inspector; Update sends all of them except TargetPos
        /// to the Animator each frame.
        /// </summary>
        [Sirenix.OdinInspector.BoxGroup("Debug properties"), Sirenix.OdinInspector.DisplayAsString]
        public float Turn;

        [Sirenix.OdinInspector.BoxGroup("Debug properties"), Sirenix.OdinInspector.DisplayAsString]
        public float Acceleration;

        [Sirenix.OdinInspector.BoxGroup("Debug properties"), Sirenix.OdinInspector.DisplayAsString]
        public float Thrust;

        [Sirenix.OdinInspector.BoxGroup("Debug properties"), Sirenix.OdinInspector.DisplayAsString]
        public bool Aggro;

        [Sirenix.OdinInspector.BoxGroup("Debug properties"), Sirenix.OdinInspector.DisplayAsString]
        public Vector3 TargetPos;

        [Sirenix.OdinInspector.BoxGroup("Debug properties"), Sirenix.OdinInspector.DisplayAsString]
        public int DmgLv;

        [HideInInspector]
        public InvisibilityBehaviour InvisibilityBehaviour;

        private List<string> parameters;

        void Awake()
        {
            // Clears any value saved with the component so agents start with TriggerAttack off.
            TriggerAttack = false;
        }

        public void SetMovementProperties(float rotation, float acceleration, float thrust, Vector3 targetPosition)
        {
            Turn = rotation;
            Acceleration = acceleration;
            Thrust = thrust;
            TargetPos = targetPosition;
        }

        void Update()
        {
            // Parameter names are cached once, on the first Update rather than in Awake; the
            // Update helpers depend on this list being built.
            if (parameters == null)
            {
                parameters = new List<string>();
                foreach (var item in Animator.parameters)
                {
                    parameters.Add(item.name);
                }
            }
            UpdateFloat(TURN, Turn);
            UpdateFloat(ACCELERATE, Acceleration);
            UpdateFloat(THRUST, Thrust);
            UpdateBool(AGGRO, Aggro);
            UpdateInt("DamageLv", DmgLv);
            // The parallax shifts opposite to turning plus lateral thrust: Turn 0.3 and Thrust 0.1
            // give an offset of -0.2.
            if (Parallax != null) Parallax.SetOffset(-Turn + Thrust);
            // Any nonzero acceleration, forward or backward, counts as moving.
            UpdateBool(MOVING, Mathf.Abs(Acceleration) > 0);

            WeaponsReady = Aggro;
        }

        public void TriggerHit()
        {
            Animator.SetTrigger(HIT);
        }

        private void UpdateInt(string parameter, int value)
        {
            // Parameters the controller lacks are skipped, so one manager works with controllers
            // that declare only some of these names.
            if (parameters.Contains(parameter)) Animator.SetInteger(parameter, value);
        }

        private void UpdateFloat(string parameter, float value)
        {
            if (parameters.Contains(parameter)) Animator.SetFloat(parameter, value);
        }

        private void UpdateBool(string parameter, bool value)
        {
            if (parameters.Contains(parameter)) Animator.SetBool(parameter, value);
        }

        /// <summary>
        /// A second call replaces the stored callback; the Killed trigger is set without checking
        /// the parameter list.
        /// </summary>
        public void Killed(Action deathCallbackAction)
        {
            _deathCallBack = deathCallbackAction;
            Animator.SetTrigger(KILLED);
        }

        public void OnKilled()
        {
            // The callback is not cleared, so each OnKilled call runs it again.
            if (_deathCallBack != null) _deathCallBack();
        }

        public void AttackAnimation(bool isPrimary)
        {
            Animator.SetTrigger(isPrimary ? ATTACKONE : ATTACKTWO);
        }

        public void DelayedAttack(bool isPrimary, Action callbackAction)
        {
            // A null callback only logs an error. While another delayed attack is pending, the new
            // one is dropped and no attack trigger is set.
            if (callbackAction == null) Debug.LogError("Tried to delay an attack without providing a valid attack callback");
            else if (_delayedAttack == null)
            {
                _delayedAttack = callbackAction;
                Animator.SetTrigger(isPrimary ? ATTACKONE : ATTACKTWO);
            }
        }


        public void OnAttackWarmupComplete()
        {
            // The callback runs before the field is cleared, so DelayedAttackInProgress is still
            // true inside it and any DelayedAttack requested from there is ignored.
            if (_delayedAttack != null)
            {
                _delayedAttack();
                _delayedAttack = null;
            }
        }

        public void BecomeVisible()
        {
            // InvisibilityBehaviour is hidden in the inspector, so it has to be assigned from
            // code; when it is unset this does nothing.
            if (InvisibilityBehaviour != null)
                InvisibilityBehaviour.MeleeAttackMakeVisible();
        }


        public void OnWeaponsReady()
        {
            WeaponsReady = true;
        }

        public void SetWrath(float wrathPercent)
        {
            // Set without the parameter-list check used for the movement values.
            Animator.SetFloat("AgentWrath", wrathPercent);
        }
    }
}
