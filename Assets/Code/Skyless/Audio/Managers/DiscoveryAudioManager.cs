/*
 * Switches a discovery between two looping sounds. TriggerHarvest stops the Active loop, plays a
 * transition clip and starts the Dormant loop. TriggerReset does the reverse but plays no
 * transition sound. Each step is skipped when its component is not assigned.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;


namespace Skyless.Assets.Code.Skyless.Audio.Managers
{
    public class DiscoveryAudioManager : MonoBehaviour
    {
        
        public AudioLooper Active;
        public AudioLooper Dormant;
        public RandomClip Transition;
        
        public void TriggerHarvest()
        {
            if (Active != null)
            {
                Active.ToggleAudio(false);
            }
            
            if (Transition != null)
            {
                Transition.PlayRandom();
            }
            
            if (Dormant != null)
            {
                Dormant.ToggleAudio(true);
            }
        }
        public void TriggerReset()
        {
            if (Dormant != null)
            {
                Dormant.ToggleAudio(false);
            }
            
            if (Active != null)
            {
                Active.ToggleAudio(true);
            }
        }
    }
}
