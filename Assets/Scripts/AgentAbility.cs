/*
 * Base class for agent abilities, with a cooldown timer and a list of condition tests that decide
 * when the ability may fire.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

public abstract class AgentAbility : MonoBehaviour
{
    [Inject] private IUnityTime _unityTime = null;

    public Test[] AgentConditions;
    public RandomClip Audio;

    protected float _cooldown;
    protected float _timer;

    /// <summary>
    /// Counts _timer down by frame delta time and clamps it at zero.
    /// </summary>
    public void Update()
    {
        if (_timer > 0)
        {
            _timer -= _unityTime.DeltaTime();
            _timer = Mathf.Max(_timer, 0);
        }
    }

    public abstract void Fire(Actor firingActor);
    public abstract void FireFromTurret(Actor firingAgent, Transform turretTransform);


    /// <summary>
    /// Returns false while the timer runs. Otherwise it is true only if every test passes, and true
    /// when there are no tests.
    /// </summary>
    public bool TestConditions(IAgentContext agentContext)
    {
        if (_timer > 0)
        {
            return false;
        }

        var result = true;
        foreach (var test in AgentConditions)
        {
            if (!test.IsMet(agentContext))
            {
                result = false;
            }
        }

        return result;
    }
}
