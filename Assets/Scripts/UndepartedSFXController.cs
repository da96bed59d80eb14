/*
 * Loops a breathing sound with a slightly randomised gap and exposes one method per combat sound.
 * Each method plays a random variant when its clip is assigned.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;

public class UndepartedSFXController : MonoBehaviour
{
    public RandomClip DrawBladesClip;
    public RandomClip Swipe1Clip;
    public RandomClip Swipe2Clip;
    public RandomClip AttackPrepClip;
    public RandomClip AttackAfterClip;
    public RandomClip BreathingClip;

    private float timer;
    private float delay = 4;

    public void Update()
    {
        // Without a breathing clip the timer does not advance.
        if (BreathingClip == null)
        {
            return;
        }

        timer += Time.deltaTime;
        if(timer > delay)
        {
            BreathingClip.PlayRandom();
            timer = 0;
            // The first gap is 4 seconds. Each later gap is 4 to 5 seconds, since Random.value
            // lies between 0 and 1.
            delay = 4 + UnityEngine.Random.value;
        }
    }

    public void AttackPrepSFX()
    {
        if (AttackPrepClip != null)
        {
            AttackPrepClip.PlayRandom();
        }
    }

    public void AttackAfterSFX()
    {
        if (AttackAfterClip != null)
        {
            AttackAfterClip.PlayRandom();
        }
    }

    public void DrawBladesSFX()
    {
        if (DrawBladesClip != null)
        {
            DrawBladesClip.PlayRandom();
        }
    }

    public void Swipe2SFX()
    {
        if (Swipe2Clip != null)
        {
            Swipe2Clip.PlayRandom();
        }
    }

    public void Swipe1SFX()
    {
        if (Swipe1Clip != null)
        {
            Swipe1Clip.PlayRandom();
        }
    }
}
