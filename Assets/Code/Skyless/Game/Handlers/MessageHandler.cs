/*
 * Makes the object a one-shot trigger zone. Init adds a trigger circle collider of the given
 * radius and stores a callback. The callback runs the first time a collider passing
 * HasTag(TagName.Player) enters, and never again because _displayed is then set. Init must run
 * before a player can enter, since _onEnter is invoked without a null check.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
    public class MessageHandler : MonoBehaviour
    {
        private Action _onEnter;
        private bool _displayed;
        
        public void Init(float radius, Action onEnter)
        {
            var collider = gameObject.AddComponent<CircleCollider2D> ();
            collider.isTrigger = true;
            collider.radius = radius;
            _onEnter = onEnter;
        }
        
        public virtual void OnTriggerEnter2D(Collider2D colin)
        {
            if (_displayed)
            {
                return;
            }

            if (colin.HasTag(TagName.Player))
            {
                _onEnter();
                _displayed = true;
            }
        }
    }
}
