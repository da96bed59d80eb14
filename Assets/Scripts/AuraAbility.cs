/*
 * Agent ability that copies a disabled area-attack prototype. It places the copy at the firer or
 * turret, or attaches it there, gives it services and weapon effects, then activates it and starts
 * its build-up audio.
 */
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;
using WeaponQEffect = Skyless.Assets.Code.Skyless.Game.Data.WeaponQEffect;

public class AuraAbility : AgentAbility 
{
    [Inject] private ICharacterUpdateHandler _characterUpdateHandler;
    [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
    [Inject] private IHUDController _HUDController;
    public AuraAttack AuraAttackPrototype;
    public float Cooldown;

    public System.Collections.Generic.List<WeaponQEffect> WeaponQEffects;
    public bool FollowsAgent;

    /// <summary>
    /// The ability cannot refire until the previous aura has warmed up and then cooled for Cooldown
    /// seconds. The prototype is deactivated so the scene copy never runs its own warm-up.
    /// </summary>
    public void Start()
    {
        _cooldown = AuraAttackPrototype.WarmupTime + Cooldown;
        AuraAttackPrototype.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the inherited timer to the full cooldown at each shot.
    /// </summary>
    public override void Fire(Actor firingAgent)
    {
        _timer = _cooldown;
        var gameObj = Instantiate(AuraAttackPrototype.gameObject);
        // A non-following aura stays where the firer was at the moment of firing; a following one
        // is parented with a zeroed local pose, so it moves and turns with the firer.
        if (!FollowsAgent)
        {
            gameObj.transform.SetPositionAndRotation(firingAgent.transform.position, firingAgent.transform.rotation);
        }
        else
        {
            gameObj.transform.SetParent(firingAgent.transform);
            gameObj.transform.localPosition = Vector3.zero;
            gameObj.transform.localRotation = Quaternion.identity;
        }

        // The copy of an inactive prototype is itself inactive, so Setup runs before activation
        // starts the aura's Update warm-up.
        gameObj.GetComponent<AuraAttack>().Setup(_wellKnownQualityProvider, _characterUpdateHandler, firingAgent, _HUDController, WeaponQEffects);
        gameObj.SetActive(true);
        gameObj.GetComponent<AuraAttack>().StartAudio();
    }

    /// <summary>
    /// Same flow as Fire, but placed on or attached to the turret transform; the firing actor is
    /// still credited.
    /// </summary>
    public override void FireFromTurret(Actor firingAgent, Transform turretTransform)
    {
        _timer = _cooldown;
        var gameObj = Instantiate(AuraAttackPrototype.gameObject);
        if (!FollowsAgent)
        {
            gameObj.transform.SetPositionAndRotation(turretTransform.position, turretTransform.rotation);
        }
        else
        {
            gameObj.transform.SetParent(turretTransform);
            gameObj.transform.localPosition = Vector3.zero;
            gameObj.transform.localRotation = Quaternion.identity;
        }
        gameObj.GetComponent<AuraAttack>().SetupTurret(_wellKnownQualityProvider, _characterUpdateHandler, firingAgent, _HUDController, WeaponQEffects);
        gameObj.SetActive(true);
        gameObj.GetComponent<AuraAttack>().StartAudio();
    }
}
