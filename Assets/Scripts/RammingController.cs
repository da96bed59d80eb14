/*
 * Drives an agent's ram attack against a target. It steers the agent toward the target every
 * update and waits until the agent has slowed. After the armament's prep time it swaps in the ram
 * speed and thrust values and boosts until a collision or the ram timer ends it. Init must run
 * before InitRam, and InitRam before RamUpdate or Impact. FinishRam restores the movement values
 * saved at InitRam.
 */
using System.Collections;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using UnityEngine;

public class RammingController : MonoBehaviour
{
    enum RammingState { Prep, Ready, Accel, Collis, Finish }

    public bool ramActive;
    public GameObject _target;
    AgentController _agentController;
    RammingState _state;
    Armament _armament;

    Coroutine _prepCoroutine;

    float _defaultMaxSpeed;
    float _defaultForwardThrust;
    float _defaultAngThrust;

    float _ramTime;

    public void Init(AgentController agentController)
    {
        _state = RammingState.Prep;
        _agentController = agentController;
    }

    public void InitRam(Armament armament, GameObject target)
    {
        _agentController.AudioManager.TriggerRam(true);
        _armament = armament;
        _target = target;
        ramActive = true;
        _state = RammingState.Prep;

        // The pre-ram movement values are saved here so FinishRam can restore them after the prep
        // coroutine overwrites them.
        _defaultMaxSpeed = _agentController.MaxSpeed;
        _defaultForwardThrust = _agentController.ForwardThrust;
        _defaultAngThrust = _agentController.AngularThrust;
    }

    public void RamUpdate(float deltaTime)
    {
        if (_agentController == null || _target == null)
        {
            return;
        }
        // The vector points from the target to the agent. Adding 90 degrees to its angle gives the
        // rotation the agent must reach to face the target.
        Vector3 dirToTarget = _agentController.transform.position - _target.transform.position;

        float toTargetAngle = Mathf.Atan2(dirToTarget.y, dirToTarget.x) * Mathf.Rad2Deg;

        // Signed shortest difference in degrees, from -180 to 180. It is fed to steering and, in
        // Impact, compared against the ram angle.
        float curAproxAng = Mathf.DeltaAngle(toTargetAngle + 90, _agentController.ActorRb.rotation);

        // prog is 1 when the agent faces the target and 0 when facing away. It only tints the
        // debug line.
        float prog = Mathf.Abs(curAproxAng) / 180f;
        prog = 1 - prog;

        Debug.DrawLine(_agentController.transform.position, _target.transform.position, new Color(prog, 0, 0));

        _agentController.SteeringOverride(curAproxAng, 0);

        if (_state == RammingState.Prep)
        {
            // A squared speed of 2500 means the agent waits until its speed is at most 50 before
            // starting the prep.
            if (_agentController.ActorRb.velocity.sqrMagnitude <= 2500)
            {
                _state = RammingState.Ready;
                float waitTime = _armament.RamPrepTime;

                if (_armament.RamPrepClip != null)
                {
                    _agentController.AgentAnimationManager.Animator.SetTrigger("RamStart");
                }

                // The Ready state only covers the prep wait. The coroutine moves the state to
                // Accel, and until then RamUpdate only steers.
                _prepCoroutine = StartCoroutine(PrepAccel(waitTime));
            }
        }

        if (_state == RammingState.Accel)
        {
            _agentController.WeaponCheck(_target);
            _ramTime -= deltaTime;

            // When the ram timer runs out without a collision, the ram counts as a failed attack.
            if (_ramTime <= 0)
            {
                _agentController.AudioManager.RamFailure();
                _armament.FailedAttack();
                FinishRam();
            }

            float boost = 0;

            if (_state == RammingState.Accel)
            {
                // The boost is twice MaxSpeed, which at this point already holds the armament's
                // ram max speed.
                boost = _agentController.MaxSpeed * 2f;
            }

            _agentController.SteeringOverride(curAproxAng, boost);
        }
    }

    IEnumerator PrepAccel(float waitTime)
    {
        _agentController.AudioManager.RamStartup();
        yield return new WaitForSeconds(waitTime);
        _agentController.MaxSpeed = _armament.RamMaxSpeed;
        _agentController.ForwardThrust = _armament.RamForwardThrust;
        _agentController.AngularThrust = _armament.RamAngularThrust;

        // The ram timer starts only once acceleration begins, so the prep wait is not counted
        // against it.
        _ramTime = _armament.RamTime;

        _state = RammingState.Accel;
    }

    public void Impact(Collision2D collision)
    {
        Collider2D collided = collision.collider;

        if (collided == null)
        {
            return;
        }
        // Only player or agent colliders can count as a hit. Any other collision falls through to
        // the failure path below.
        if (_target != null && (collided.tag == "Player" || collided.tag == "Agent"))
        {
            Vector3 dirToTarget = _agentController.transform.position - _target.transform.position;

            float toTargetAngle = Mathf.Atan2(dirToTarget.y, dirToTarget.x) * Mathf.Rad2Deg;

            float curAproxAng = Mathf.DeltaAngle(toTargetAngle + 90, _agentController.ActorRb.rotation);

            // The hit only counts if the agent is within the armament's ram angle of facing the
            // target when the collision happens.
            if (Mathf.Abs(curAproxAng) < _armament.RamAngle)
            {
                // it hits them
                Actor actorHit = collided.tag == "Player" ? collided.GetComponentInParent<Actor>() : collided.GetComponent<Actor>();

                _agentController.AudioManager.RamSuccess();

                _armament.SuccessfulRamming(actorHit);

                if (_armament.RamSuccessClip != null)
                {
                    _agentController.AgentAnimationManager.Animator.SetTrigger("RamSuccess");
                }

                FinishRam();

                return;
            }
        }

        // Reached for terrain and for off-angle hits on actors. The agent takes the armament's
        // terrain collision damage itself.
        if (_armament.RamFailureClip != null)
        {
            _agentController.AgentAnimationManager.Animator.SetTrigger("RamFailure");
        }

        _agentController.AudioManager.RamFailure();
        _agentController.ReceivedDamage(_armament.TerrainCollisionDamage, Vector2.zero, null);
        FinishRam();
    }

    public void FinishRam()
    {
        _agentController.AudioManager.TriggerRam(false);
        // Stopping the prep coroutine keeps a pending prep from writing ram values after the
        // defaults are restored.
        if (_prepCoroutine != null) StopCoroutine(_prepCoroutine);
        ramActive = false;
        _agentController.MaxSpeed = _defaultMaxSpeed;
        _agentController.ForwardThrust = _defaultForwardThrust;
        _agentController.AngularThrust = _defaultAngThrust;
    }
}
