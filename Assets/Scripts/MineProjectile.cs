/*
 * Mine projectile run by a timer state machine: setup, then armed, then detonatePrep, then done.
 * MineSetup adds a disabled child proximity trigger that is switched on when arming ends. An Agent
 * or Player entering proximity, a BeenHit call, or the armed timer running out all start
 * detonatePrep, which waits DetonateDelay and then calls TriggerHit once. Direct contact with the
 * mine's own collider runs the base hit and makes any other projectile it touches report a mine
 * hit.
 */
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using UnityEngine;

public class MineProjectile : Projectile
{
    private enum MineState
    {
        setup, armed, detonatePrep, done
    }

    private float _timeToDetonate;
    private float _detonateDelay;
    /// <summary>
    /// Default arming time, replaced by MineSetup.
    /// </summary>
    private float _setupTimer = 1f;

    private CircleCollider2D _proxTrigger;

    private MineState _state;

    /// <summary>
    /// Restarts the state machine in setup before the base launch.
    /// </summary>
    public override void Fire()
    {
        _state = MineState.setup;
        base.Fire();
    }

    public void MineSetup(float triggerRadius, float setupTime, float timeToDetonate, float detonateDelay)
    {
        _detonateDelay = detonateDelay;
        _timeToDetonate = timeToDetonate;

        _setupTimer = setupTime;

        // The proximity collider sits on a child at the mine's centre and starts disabled, so
        // nothing can set the mine off before it is armed.
        GameObject triggerGameObject = new GameObject("Trigger");
        triggerGameObject.transform.SetParent(transform);
        triggerGameObject.transform.localPosition = Vector3.zero;
      
        _proxTrigger = triggerGameObject.AddComponent<CircleCollider2D>();
        _proxTrigger.radius = triggerRadius;
        _proxTrigger.isTrigger = true;
        _proxTrigger.enabled = false;
    }

   
    protected override void OnTriggerEnter2D(Collider2D coll)
    {
        if (ProjectileCollider == null)
        {
            return;
        }
        
        // Contacts touching the projectile's own collider count as direct hits; anything else
        // reaching this callback is treated as the proximity ring.
        if (ProjectileCollider.IsTouching(coll)) // weapon (not prox) 
        {
            base.OnTriggerEnter2D(coll);

            if (LayerMask.LayerToName(coll.gameObject.layer) == "Projectile")
            {
                var projectile = coll.GetComponent<Projectile>();
                // Equals(null) also catches a projectile component that Unity has already
                // destroyed.
                if (projectile != null && !projectile.Equals(null))
                {
                    projectile.HitTriggeredByMine();
                }
            }
        }
        else // not weapon (prox)
        {
            Actor actor = null;

            if (coll.HasTag(TagName.Agent))
            {
                actor = coll.GetComponent<Actor>();
            }
            else if (coll.HasTag(TagName.Player))
            {
                actor = coll.GetComponentInParent<Actor>();
            }

            // Any Agent or Player actor in range starts the detonation delay, including from the
            // armed state before its timer expires.
            if (actor != null)
            {
                _state = MineState.detonatePrep;
            }
        }
    }

    public void BeenHit()
    {
        _state = MineState.detonatePrep;
    }

    /// <summary>
    /// Timers count Time.deltaTime. With setup 1, TimeToDetonation 10 and delay 0.5, an untouched
    /// mine fires about 11.5 seconds after launch; in done, nothing further happens.
    /// </summary>
    private void Update()
    {
        switch (_state)
        {
            case MineState.setup:

                _setupTimer -= Time.deltaTime;
                if (_setupTimer <= 0)
                {
                    _state = MineState.armed;
                    _proxTrigger.enabled = true;
                }

                break;

            case MineState.armed:

                _timeToDetonate -= Time.deltaTime;
                if (_timeToDetonate <= 0)
                {
                    _state = MineState.detonatePrep;
                }

                break;

            case MineState.detonatePrep:

                _detonateDelay -= Time.deltaTime;
                if (_detonateDelay <= 0)
                {
                    TriggerHit();
                    _state = MineState.done;
                }

                break;
        }
    }
}
