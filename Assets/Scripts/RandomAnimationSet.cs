using UnityEngine;

/// <summary>
/// While enabled, fires one of a set of animator triggers at random intervals (headlight flicker in dark halos).
/// </summary>
public class RandomAnimationSet : MonoBehaviour
{
    public Animator Animator;
    public string[] Triggers;
    public float MinInterval = 0.2f;
    public float MaxInterval = 1.5f;
    public bool Enabled;

    private float _untilNext;

    void Update()
    {
        if (!Enabled || Animator == null || Triggers == null || Triggers.Length == 0)
        {
            return;
        }

        // _untilNext starts at 0, so the first trigger fires on the first enabled frame. After
        // that each gap is drawn between MinInterval and MaxInterval seconds.
        _untilNext -= Time.deltaTime;
        if (_untilNext > 0f)
        {
            return;
        }

        Animator.SetTrigger(Triggers[Random.Range(0, Triggers.Length)]);
        _untilNext = Random.Range(MinInterval, MaxInterval);
    }
}
