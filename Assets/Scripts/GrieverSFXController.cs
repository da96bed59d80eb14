/*
 * Exposes one public method per creature sound, each playing a random variant from its RandomClip.
 * A method whose clip is unassigned does nothing, so these methods can be called freely, for
 * example from animation events, without null checks.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;

public class GrieverSFXController : MonoBehaviour
{
    public RandomClip BreathInClip;
    public RandomClip BreathOutClip;
    public RandomClip BurstStartClip;
    public RandomClip BurstEndClip;
    public RandomClip MoveClip;
    public RandomClip RamClip;

    public void RamSFX()
    {
        if (RamClip != null)
        {
            RamClip.PlayRandom();
        }
    }

    public void BreathIn()
    {
        if (BreathInClip != null)
        {
            BreathInClip.PlayRandom();
        }
    }

    public void BreathOut()
    {
        if (BreathOutClip != null)
        {
            BreathOutClip.PlayRandom();
        }
    }

    public void BurstStart()
    {
        if (BurstStartClip != null)
        {
            BurstStartClip.PlayRandom();
        }
    }

    public void BurstEnd()
    {
        if (BurstEndClip != null)
        {
            BurstEndClip.PlayRandom();
        }
    }

    public void MoveSFX()
    {
        if (MoveClip != null)
        {
            MoveClip.PlayRandom();
        }
    }
}
