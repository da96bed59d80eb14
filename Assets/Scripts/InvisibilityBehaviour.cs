/*
 * Keeps an agent hidden except during timed visible windows. Overlapping headlights, hull loss,
 * melee attacks and collisions with agents or the player each open a window. Update counts the
 * window down with the injected time service, then restores invisibility. Each switch flips the
 * animator's bool and plays the matching clip.
 */
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using Skyless.Assets.Code.Skyless.Art.Managers;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using System;
using UnityEngine;
using Zenject;

public class InvisibilityBehaviour : MonoBehaviour
{
    [ReadOnly]
    public bool invisable = true;
    public float HeadlightVisTime = 1;
    public float DamageVisTime = 5;
    public float AttackVisTime = 5;
    public float HitVisTime = 0.5f;

    [ReadOnly]
    public float visTimer;
    public Animator animator = new Animator();

    public RandomClip VisibleClip;
    public RandomClip InvisibleClip;

    AgentController _agentController;

    float _lastHull;
    [Inject] private IUnityTime unityTime;
    string _invisableParam = "Is Invisible";
    /// <summary>
    /// Counts the headlight triggers currently overlapping. While it is above zero, every frame
    /// refreshes the window, so the agent stays visible until all have left and HeadlightVisTime
    /// has passed.
    /// </summary>
    int headlights = 0;

    void Start()
    {
        _agentController = GetComponent<AgentController>();
        // Needs AgentController on this object and AgentAnimationManager on the animator's object.
        animator.GetComponent<AgentAnimationManager>().InvisibilityBehaviour = this;
        animator.SetBool(_invisableParam, true);
        _lastHull = _agentController.CurrentHull;
    }

    void Update()
    {
        if(headlights > 0)
        {
            MakeVisable(HeadlightVisTime);
        }

        // Any hull drop since the previous frame reveals the agent.
        if(_agentController.CurrentHull < _lastHull)
        {
            MakeVisable(DamageVisTime);
        }

        _lastHull = _agentController.CurrentHull;

        if (!invisable)
        {
            visTimer -= unityTime.DeltaTime();
            if(visTimer <= 0)
            {
                if(InvisibleClip != null)
                {
                    InvisibleClip.PlayRandom();
                }
                visTimer = 0;
                animator.SetBool(_invisableParam, true);
                invisable = true;
            }
        }
    }

    public bool Invisable()
    {
        return invisable;
    }

    public void MeleeAttackMakeVisible()
    {
        MakeVisable(AttackVisTime);
    }

    void MakeVisable(float timer)
    {
        // The visible clip plays only on the switch from hidden, not on every refresh.
        if (invisable && VisibleClip != null)
        {
            VisibleClip.PlayRandom();
        }
        // Max keeps a short window, such as a 0.5 hit, from cutting a running 5-second damage
        // window.
        visTimer = Mathf.Max(visTimer, timer);
        animator.SetBool(_invisableParam, false);
        invisable = false;
    }

    void OnCollisionEnter2D(Collision2D collision2D)
    {
        var hit = collision2D.collider;

        if (!hit.tag.IsNullOrWhitespace())
        {
            if (hit.HasTag(TagName.Agent) || hit.HasTag(TagName.Player))
            {
                MakeVisable(HitVisTime);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (!coll.tag.IsNullOrWhitespace() && coll.tag.Contains("Headlight"))
        {
            headlights++;
        }
    }
    void OnTriggerExit2D(Collider2D coll)
    {
        if (!coll.tag.IsNullOrWhitespace() && coll.tag.Contains("Headlight"))
        {
            headlights--;
        }
    }
}
