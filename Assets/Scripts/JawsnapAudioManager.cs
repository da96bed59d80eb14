/*
 * Plays a random jawsnap clip unless the linked AgentController is Dying. AgentController must be
 * assigned whenever the clip is, because it is read without a null check.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;

public class JawsnapAudioManager : MonoBehaviour
{
    public RandomClip JawsnapRandomClip;
    public AgentController AgentController;

    public void PlayJawsnap()
    {
        if (JawsnapRandomClip != null && !AgentController.Dying)
        {
            JawsnapRandomClip.PlayRandom();
        }
    }
}
