/*
 * Four public methods with no arguments, each playing one RandomClip if it is assigned, with
 * optional debug logging. Unlike the matching methods in ActorAudioManager, they have no
 * dead-state check.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors
{
  
  public class AnimAudioTrigger : MonoBehaviour
  {
    public bool audioDebug = false;
    
    public RandomClip   AnimSFX1;
    public RandomClip   AnimSFX2;
    public RandomClip   AnimSFX3;
    public RandomClip   AnimSFX4;

    public void AnimSFXEvent1()
    {
      if (audioDebug)
        Debug.Log("Anim SFX Event 1");
      
      if (AnimSFX1 != null) { AnimSFX1.PlayRandom(); }
    }

    public void AnimSFXEvent2()
    {
      if (audioDebug)
        Debug.Log("Anim SFX Event 2");
      
      if (AnimSFX2 != null) { AnimSFX2.PlayRandom(); }
    }

    public void AnimSFXEvent3()
    {
      if (audioDebug)
        Debug.Log("Anim SFX Event 3");
      
      if (AnimSFX3 != null) { AnimSFX3.PlayRandom(); }
    }

    public void AnimSFXEvent4()
    {
      if (audioDebug)
        Debug.Log("Anim SFX Event 4");
      
      if (AnimSFX4 != null) { AnimSFX4.PlayRandom(); }
    }
  }
}
