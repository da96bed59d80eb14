/*
 * Relays 2D trigger enter and exit events on this object to another CollisionHandler set as
 * parentScript, whose overrides of the virtual CollisionEnter and CollisionExit do the work. The
 * base versions do nothing, and with no parentScript set the events are dropped.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
    public class CollisionHandler : MonoBehaviour
    {
        public CollisionHandler parentScript;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (parentScript == null)
            {
                return;
            }
            
            parentScript.CollisionEnter(other);
        }
        
        private void OnTriggerExit2D(Collider2D other)
        {
            if (parentScript == null)
            {
                return;
            }
            
            parentScript.CollisionExit(other);
        }

        public virtual void CollisionEnter(Collider2D other) { }
        
        public virtual void CollisionExit(Collider2D other) { }
    }
}
