/*
 * Turns Animation on when a collider whose HaloBehaviour has LightFlicker set enters this trigger,
 * and off when such a collider leaves. Colliders without a HaloBehaviour, or with LightFlicker
 * unset, change nothing.
 */
using UnityEngine;

public class HeadlightsController : MonoBehaviour
{
    public RandomAnimationSet Animation;

    public void OnTriggerEnter2D(Collider2D coll) 
    {
        var hb = coll.GetComponent<HaloBehaviour>();
        
        if (hb != null && hb.LightFlicker)
        {
            Animation.Enabled = true;
        }
    }
    
    public void OnTriggerExit2D(Collider2D coll) 
    {
        var hb = coll.GetComponent<HaloBehaviour>();
        
        if (hb != null && hb.LightFlicker)
        {
            Animation.Enabled = false;
        }
    }
}
