/*
 * Turns an actor's movement state and gameplay events into sound through AudioLoop, RandomClip and
 * SplitClip components, each used only when assigned. SetProperties stores motion values that
 * Update reads each frame to switch the engine loops and detect when lateral thrust starts.
 * One-shot triggers play a random clip. Once TriggerDeath sets _dead, Update and most triggers
 * stop, while weapon, melee, ram, horn and aggro calls still play. Armed records aggro state so
 * that aggro sounds play only on a change.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Sirenix.OdinInspector;
using UnityEngine;


namespace Skyless.Assets.Code.Skyless.Audio.Managers
{
    public class ActorAudioManager : MonoBehaviour
    {
        /// <summary>
        /// Set by TriggerDeath and never cleared.
        /// </summary>
        private bool _dead;
        /// <summary>
        /// Increased by Update every frame and reset on each melee sound. It starts at 0, so a
        /// melee sound can play only after 0.4 s of frames.
        /// </summary>
        private float _timeSinceMelee;
        public bool audioDebug = false;

        public AudioLoop Forward;
        public AudioLoop Turning;
        public AudioLoop AggroLoop;
        public AudioLoop RamLoop;
        public RandomClip LateralThrusters;
        public RandomClip LateralThrustersOverheated;

        public SplitClip HornSFX;

        public RandomClip Hit;
        public RandomClip Death;
        public RandomClip Aggro;
        public RandomClip DeAggro;
        public RandomClip Melee;
        public RandomClip PrimaryWeapon;
        public RandomClip SecondaryWeapon;

        public RandomClip AnimSFX1;
        public RandomClip AnimSFX2;
        public RandomClip AnimSFX3;
        public RandomClip AnimSFX4;

        public RandomClip HeadlightsToggle;
        public RandomClip OverheatedCooldownSFX;
        public RandomClip OverheatedDamageSFX;
        public RandomClip CloseToOverheatingSFX;

        [HeaderAttribute("Ramming Sounds")]
        public RandomClip RamStartupSFX;
        public RandomClip RamSuccessCollisionSFX;
        public RandomClip RamTerrainCollisionSFX;
    
        /// <summary>
        /// Lateral thrust state from the previous Update, used to sound the thrusters only when
        /// firing starts.
        /// </summary>
        private bool prevLateral = false;
    
        private bool RamStarted = false;

        /// <summary>
        /// Written only by this class. Odin shows these fields read-only in the inspector.
        /// </summary>
        [BoxGroupAttribute("Debug properties")]
        [DisplayAsString]
        public float Turn;
        [BoxGroupAttribute("Debug properties"), DisplayAsString] 
        public float Acceleration;
        [BoxGroupAttribute("Debug properties"), DisplayAsString] 
        public float Thrust;
        [BoxGroupAttribute("Debug properties"), DisplayAsString] 
        public bool Armed;
        [BoxGroupAttribute("Debug properties"), DisplayAsString] 
        public bool LateralThrustersFiring;

        /// <summary>
        /// Stores values only. Sounds change on the next Update.
        /// </summary>
        public void SetProperties(float rotation, float acelleration, float thrust, bool lateralThrust = false)
        {
            Turn = rotation;
            Acceleration = acelleration;
            Thrust = thrust;
            LateralThrustersFiring = lateralThrust;
        }
        
        /// <summary>
        /// Reacts only to a change of state: a repeated true while Armed is already true, or a
        /// repeated false while it is false, does nothing.
        /// </summary>
        public void TriggerAggro(bool isAggro)
        {
            if (isAggro && !Armed)
            {
                if (audioDebug)
                    Debug.Log("Aggro On");
                
                Armed = true;
                if (Aggro != null)
                    Aggro.PlayRandom();
                if (AggroLoop != null)
                    AggroLoop.ToggleAudio(true);
            }
        
            if (!isAggro && Armed)
            {
                Armed = false;
                if (audioDebug)
                    Debug.Log("Aggro Off");
                if (DeAggro != null)
                    DeAggro.PlayRandom();
                if (AggroLoop != null)
                    AggroLoop.ToggleAudio(false);
            }
        }
    
        /// <summary>
        /// Called by Update when lateral thrust starts, and can also be called directly.
        /// </summary>
        public void TriggerLateralThrusters()
        {
            if (audioDebug)
                Debug.Log("Lateral Thrusters");
            
            if (_dead) return;
        
            if (LateralThrusters != null)
            {
                LateralThrusters.PlayRandom();
            }
        }
        
        public void TriggerLateralThrustersOverheated()
        {
            if (audioDebug)
                Debug.Log("Lateral Thrusters Overheated");
            
            if (_dead) return;
        
            if (LateralThrustersOverheated != null)
            {
                LateralThrustersOverheated.PlayRandom();
            }
        }

        public void TriggerHit()
        {
            if (audioDebug)
                Debug.Log("Hit");
            
            if (_dead) return;

            if (Hit != null)
            {
                Hit.PlayRandom();
            }
        }

        /// <summary>
        /// Has no _dead guard, so each call plays Death again. It stops the forward, turning and
        /// aggro loops.
        /// </summary>
        public void TriggerDeath()
        {
            if (audioDebug)
                Debug.Log("Death");
            
            _dead = true;
            if (Death != null)
            {
                Death.PlayRandom();
            }

            if (Forward != null)
            {
                Forward.ToggleAudio(false);
            }

            if (Turning != null)
            {
                Turning.ToggleAudio(false);
            }

            if (AggroLoop != null)
            {
                AggroLoop.ToggleAudio(false);
            }
        }

        public void TriggerOverheatedCooldown()
        {
            if (audioDebug)
                Debug.Log("Overheated");
            
            if (_dead) return;

            if (OverheatedCooldownSFX != null)
            {
                OverheatedCooldownSFX.PlayRandom();
            }
        }
        
        public void TriggerOverheatedDamage()
        {
            if (audioDebug)
                Debug.Log("Overheated");
            
            if (_dead) return;

            if (OverheatedDamageSFX != null)
            {
                OverheatedDamageSFX.PlayRandom();
            }
        }

        /// <summary>
        /// Plays at most once every 0.4 s, because the timer is reset only when a sound actually
        /// plays.
        /// </summary>
        public void MeleeAttack()
        {
            if (audioDebug)
                Debug.Log("Melee attack");
            
            if (Melee != null && _timeSinceMelee >= 0.4f)
            {
                _timeSinceMelee = 0;
                Melee.PlayRandom();
            }
        }

        public void FirePrimary()
        {
            if (audioDebug)
                Debug.Log("Fire Primary");
            
            if (PrimaryWeapon != null )
            {
                PrimaryWeapon.PlayRandom();
            }
        }

        public void FireSecondary()
        {
            if (audioDebug)
                Debug.Log("Fire Secondary");
            
            if (SecondaryWeapon != null )
            {
                SecondaryWeapon.PlayRandom();
            }
        }

        public void AnimSFXEvent1()
        {
            if (audioDebug)
                Debug.Log("Anim SFX Event 1");
            
            if (_dead) return;

            if (AnimSFX1 != null) { AnimSFX1.PlayRandom(); }
        }

        public void AnimSFXEvent2()
        {
            if (audioDebug)
                Debug.Log("Anim SFX Event 2");
            
            if (_dead) return;

            if (AnimSFX2 != null) { AnimSFX2.PlayRandom(); }
        }

        public void AnimSFXEvent3()
        {
            if (audioDebug)
                Debug.Log("Anim SFX Event 3");
            
            if (_dead) return;

            if (AnimSFX3 != null) { AnimSFX3.PlayRandom(); }
        }

        public void AnimSFXEvent4()
        {
            if (audioDebug)
                Debug.Log("Anim SFX Event 4");
            
            if (_dead) return;

            if (AnimSFX4 != null) { AnimSFX4.PlayRandom(); }
        }

        public void RamStartup()
        {
            if (audioDebug)
                Debug.Log("Ram Startup");

            if (RamStartupSFX != null)
            {
                RamStartupSFX.PlayRandom();
            }
        }
        
        public void RamSuccess()
        {
            if (audioDebug)
                Debug.Log("Ram Success");

            if (RamSuccessCollisionSFX != null)
            {
                RamSuccessCollisionSFX.PlayRandom();
            }
        }
        
        public void RamFailure()
        {
            if (audioDebug)
                Debug.Log("Ram Failure");

            if (RamTerrainCollisionSFX != null)
            {
                RamTerrainCollisionSFX.PlayRandom();
            }
        }

        /// <summary>
        /// Passes the flag straight through. AudioLoop ignores a request for the state it is
        /// already in.
        /// </summary>
        public void TriggerRam(bool isRamming)
        {
            if (RamLoop != null)
            {
                RamLoop.ToggleAudio(isRamming);
            }
        }

        /// <summary>
        /// The SplitClip supplies the intro and outro, so StartHorn and EndHorn are meant to be
        /// called as a pair.
        /// </summary>
        public void StartHorn()
        {
            if (audioDebug)
                Debug.Log("Start horn");

            if (HornSFX != null)
            {
                HornSFX.PlayIntro();
            }
        }

        public void EndHorn()
        {
            if (audioDebug)
                Debug.Log("End horn");

            if (HornSFX != null)
            {
                HornSFX.PlayOutro();
            }
        }

        void Update()
        {
            if (_dead) return;

            if (Forward != null)
            {
                // Called every frame. AudioLoop acts only when the requested state changes, so
                // this does not restart the loop.
                Forward.ToggleAudio(System.Math.Abs(Acceleration) > 0.1f);
            }

            if (LateralThrustersFiring)
            {
                // Trigger only when firing for the first time
                if (!prevLateral)
                {
                    TriggerLateralThrusters();
                    prevLateral = true;
                }
            }
            else
            {
                prevLateral = false;
            }
            
            if (Turning != null)
            {
                // Thrust or turn above 0.1 keeps the turning loop on. Turn 0.05 with Thrust 0.2
                // plays it, and 0.05 for both stops it.
                if (System.Math.Abs(Thrust) > 0.1f)
                {
                    Turning.ToggleAudio(true);
                }
                else if (System.Math.Abs(Turn) > 0.1f)
                {
                    Turning.ToggleAudio(true);
                }
                else
                {
                    Turning.ToggleAudio(false);
                }
            }

            _timeSinceMelee += Time.deltaTime;
        }
    }
}
