/*
 * An area effect acting on whatever stands in its trigger. It can deal periodic damage, change the
 * supplies-consumption multiplier or the terror state, enact quality effects on entry and exit,
 * and enact chance-based periodic effects. Start subscribes tick buffers for damage and periodic
 * effects; these are disposed on return to the title screen or when the component is disabled.
 * Trigger enter and exit track the current player controller and the agent controllers that the
 * periodic callbacks act on, and exit resets the multiplier and the terror state to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using Zenject;

#pragma warning disable CS0414

public class HaloBehaviour : MonoBehaviour
{
    [Inject] private ITime _time;
    [Inject] private IConfiguration _configuration;
    [Inject] private ICharacterUpdateHandler _characterUpdateHandler;
    [Inject] private ICharacterService _characterService;
    [Inject] private IQualityRepository _qualityRepository;
    [Inject] private IGameState _gameState;
    [Inject] private IRandomUtility _randomUtility;

    /// <summary>
    /// Non-null only while the player is inside; periodic effects and damage to the player depend
    /// on it.
    /// </summary>
    private PlayerController _playerController;
    /// <summary>
    /// Agents currently inside; entries can be null, and ApplyDamage skips them.
    /// </summary>
    private List<AgentController> _agentControllers = new List<AgentController>();
    private List<IDisposable> _disposables;

    public bool DamageOverTime;
    public bool SuppliesCosumptionChange;
    public bool TerrorStateChange;
    public bool LightFlicker;
    public bool PeriodicQEffectChance;
    
    [TitleGroup("Effect settings")]
    [ShowIf("DamageOverTime")]
    public int DamageAmmount;

    [ShowIf("SuppliesCosumptionChange")]
    public float SuppliesConsumptionMultiplier;
    
    [ShowIf("TerrorStateChange")]
    [Range(-1, 2)] public int TerrorState = 1;

    public List<EditableQualityEffect> OnEnterEffects;
    public List<EditableQualityEffect> OnLeaveEffects;

    [ShowIf("PeriodicQEffectChance")]
    [Range(0, 100)] public int QEffectChance;

    [ShowIf("PeriodicQEffectChance")]
    public List<EditableQualityEffect> PerodicEffects;
    
    public void Start()
    {
        _disposables = new List<IDisposable>();
        if (DamageOverTime)
        {
            // Buffer emits once every HaloDamagePeriod ticks, so damage is dealt once per period
            // rather than once per tick.
            _disposables.Add(
                _time.WhenTicks.Buffer(_configuration.HaloDamagePeriod)
                    .Subscribe(x => { ApplyDamage(); }));
        }

        if (PeriodicQEffectChance)
        {
            _disposables.Add(
                _time.WhenTicks.Buffer(_configuration.HaloQEffectPeriod)
                    .Subscribe(x => { ApplyPeriodicEffect(); }));
        }

        // On return to the title screen every tick subscription made above is disposed.
        _gameState.ReturningToTitleScreen.BindSingleTrigger(()=>
        {
            _disposables.ForEach(x => { x.Dispose(); });
        },true);
        
    }

    public void OnDisable()
    {
        if (_disposables != null && !_disposables.Equals(null))
        {
            foreach (var disposable in _disposables.Where( x => !x.Equals(null) && x != null))
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Effects go to the current character only, never to agents, and only while the player is
    /// inside.
    /// </summary>
    public void ApplyPeriodicEffect()
    {
        if (_playerController == null) return;
        if (_randomUtility.RandomPercent() < QEffectChance)
        {
            foreach (EditableQualityEffect qEffect in PerodicEffects)
            {
                _characterService.CurrentCharacter.EnactQEffect(qEffect.AsQEffect(_qualityRepository));
            }
        }
    }

    /// <summary>
    /// The player and each non-null agent inside take DamageAmmount, passed with a zero vector.
    /// </summary>
    public void ApplyDamage()
    {
        if (_playerController != null)
        {
            _playerController.ReceivedDamage(DamageAmmount, Vector2.zero);
        }

        for (int i = 0; i < _agentControllers.Count; i++)
        {
            AgentController agentController = _agentControllers[i];
            if (agentController != null)
            {
                agentController.ReceivedDamage(DamageAmmount, Vector2.zero);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        // Colliders that are themselves triggers are ignored, so only solid colliders count.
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
            // The controller is searched for on the collider's object and its parents.
            _playerController = coll.GetComponentInParent<PlayerController>();
            if (SuppliesCosumptionChange)
            {
                _characterUpdateHandler.SetHaloSuppliesModifier(SuppliesConsumptionMultiplier);
            }

            if (TerrorStateChange)
            {
                _playerController.UpdateHaloTerrorState(TerrorState);
            }

            foreach (EditableQualityEffect qEffect in OnEnterEffects)
            {
                _characterService.CurrentCharacter.EnactQEffect(qEffect.AsQEffect(_qualityRepository));
            }
        }
    }

     public void OnTriggerExit2D(Collider2D coll)
     {
         if (coll.HasTag(TagName.Agent))
         {
             _agentControllers.Remove(coll.GetComponent<AgentController>());
         }

         if (coll.HasTag(TagName.Player))
         {
             if (SuppliesCosumptionChange)
             {
                 _characterUpdateHandler.SetHaloSuppliesModifier(1);
             }

             if (TerrorStateChange)
             {
                 _playerController.UpdateHaloTerrorState(1);
             }

             foreach (EditableQualityEffect qEffect in OnLeaveEffects)
             {
                 _characterService.CurrentCharacter.EnactQEffect(qEffect.AsQEffect(_qualityRepository));
             }
             // Cleared only after the terror-state reset above, which still uses it; from here on,
             // periodic effects and damage to the player stop.
             _playerController = null;
         }
     }
}
