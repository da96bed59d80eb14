/*
 * Delayed area effect aimed at the player. After WarmupTime it plays its deploy audio once, deals
 * hull damage and knockback to the player if inside, applies weapon effects once, removes crew and
 * adds terror, then destroys itself 5 seconds later. Setup must supply the services before the
 * warm-up ends.
 */
using System.Collections.Generic;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using WeaponQEffect = Skyless.Assets.Code.Skyless.Game.Data.WeaponQEffect;

public class AuraDamageOverTime : MonoBehaviour
{
    private IWellKnownQualityProvider _wellKnownQualityProvider;
    private ICharacterUpdateHandler _characterUpdateHandler;
    private IHUDController _HUDController;

    public int HullDamage;
    /// <summary>
    /// Private but serialized, so these are set in the inspector and cannot be changed by other
    /// classes.
    /// </summary>
    [SerializeField] private int CrewDamage;
    [SerializeField] private int TerrorAdded;
    [SerializeField] private float KnockBack;

    public float WarmupTime = 5;
    
    private float _timer;
    private bool _warmingUp = true;
    private List<AgentController> _agentControllers = new List<AgentController>();
    
    private PlayerController _playerController;
    private Actor _firingActor;
    public RandomClip BuildAudio;
    public RandomClip DeployAudio;

    private List<WeaponQEffect> _weaponQEffects;

    public void Setup(IWellKnownQualityProvider wellKnownQualityProvider, ICharacterUpdateHandler characterUpdateHandler, Actor firingActor, IHUDController hudController, List<WeaponQEffect> weaponQEffects)
    {
        _HUDController = hudController;
        _firingActor = firingActor;
        _wellKnownQualityProvider = wellKnownQualityProvider;
        _characterUpdateHandler = characterUpdateHandler;
        // A null effects list becomes empty, so Fire's count check is enough.
        _weaponQEffects = weaponQEffects ?? new List<WeaponQEffect>();
    }

    public void StartAudio()
    {
        if (BuildAudio != null)
        {
            BuildAudio.SetupAudioSource();
            BuildAudio.PlayRandom();   
        }
    }

    private void BlastAudio()
    {
        if (DeployAudio != null)
        {
            DeployAudio.PlayRandom();
        }
    }

    /// <summary>
    /// Fires only once: the warm-up flag turns off right after Fire, and the object is destroyed 5
    /// seconds later.
    /// </summary>
    private void Update()
    {
        if (_warmingUp)
        {
            _timer += Time.deltaTime;

            if (_timer > WarmupTime)
            {
                Fire();
                _warmingUp = false;
                Destroy(gameObject, 5);
            }
        }
    }

    private void Fire()
    {
        BlastAudio();

        // Only the tracked player is affected here; agents in _agentControllers are not damaged by
        // Fire.
        if (HullDamage != 0 || KnockBack != 0)
        {
            if (_playerController != null)
            {
                Vector2 knockbackVec = _playerController.transform.position;
                knockbackVec = knockbackVec.normalized * KnockBack;

                _playerController.ReceivedDamage(HullDamage, knockbackVec, _firingActor);
                if (_weaponQEffects != null && _weaponQEffects.Count > 0)
                {
                    // The list is emptied after use, so the effects land at most once.
                    _playerController.CheckWeaponEffects(_weaponQEffects);
                    _weaponQEffects = new List<WeaponQEffect>();
                }
            }
        }

        if (_playerController != null)
        {
            if (CrewDamage != 0)
            {
                _HUDController.TriggerAnimation("CrewLossBurst");
                // A negative amount of the crew quality removes CrewDamage crew.
                _playerController._characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Crew(), -CrewDamage);
            }

            if (TerrorAdded != 0)
            {
                _HUDController.TriggerAnimation("TerrorUpBurst");
                _characterUpdateHandler.TerrorIncrease(TerrorAdded);
            }
        }
    }

    /// <summary>
    /// Trigger colliders are ignored. The player is found on the collider's parents, since the
    /// tagged collider may sit on a child object.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.isTrigger)
        {
            return;
        }

        if (coll.HasTag(TagName.Agent))
        {
            _agentControllers.Add(coll.GetComponent<AgentController>());
        }

        if (coll.HasTag(TagName.Player))
        {
            _playerController = coll.GetComponentInParent<PlayerController>();
        }
    }

    /// <summary>
    /// Any exit tagged Player clears the tracked player, whichever of its colliders left.
    /// </summary>
    public void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.HasTag(TagName.Agent))
        {
            _agentControllers.Remove(coll.GetComponent<AgentController>());
        }

        if (coll.HasTag(TagName.Player))
        {
            _playerController = null;
        }
    }
}
