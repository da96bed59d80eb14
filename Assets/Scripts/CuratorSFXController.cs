using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;

public class CuratorSFXController : MonoBehaviour
{
    public RandomClip SoundBlastClip;

    public void SoundBlast()
    {
        if(SoundBlastClip != null)
            SoundBlastClip.PlayRandom();
    }
}
