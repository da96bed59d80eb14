/*
 * Plays a random gak blast variant on request, or does nothing without a clip.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;

public class GuestSFXController : MonoBehaviour
{
    public RandomClip GakBlastClip;
    private float timer;
    private float delay = 4f;

    public void GakBlastSFX()
    {
        if (GakBlastClip != null)
        {
            GakBlastClip.PlayRandom();
        }
    }
}
