/*
 * Shows a text label that tracks a target transform at a fixed offset and ends itself after a
 * lifetime taken from the injected configuration. Init resets the timer and places the label at
 * once, so it never shows a frame at its old spot. Each Update follows the target again and adds
 * the frame time. Once twice the ambient fade time plus the ambient visible time has passed, it
 * ends, either through the OnEnd callback or by deactivating itself.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Config;
using TMPro;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.BehaviourScripts
{
    public class TransientMessage : MonoBehaviour
    {
        public TextMeshPro Text;
        public Vector3 Offset = new Vector3(0, 2, 0);

        [Inject] private IConfiguration _configuration;

        private Transform _target;
        private float _elapsed;

        public Action OnEnd { get; set; }

        public bool Init(Transform target, string message)
        {
            _target = target;
            _elapsed = 0f;
            Text.text = message;
            gameObject.SetActive(true);
            Follow();
            // The object is activated and placed even for an empty message; the result only tells
            // the caller whether there was text to show.
            return !string.IsNullOrEmpty(message);
        }

        private void Update()
        {
            Follow();
            _elapsed += Time.deltaTime;
            var lifetime = _configuration.AmbientFadeTime * 2 + _configuration.AmbientVisibleTime;
            if (_elapsed >= lifetime)
            {
                End();
            }
        }

        private void Follow()
        {
            if (_target != null)
            {
                transform.position = _target.position + Offset;
            }
        }

        private void End()
        {
            _target = null;
            // With OnEnd set, the callback takes over cleanup and this object does not deactivate
            // itself.
            if (OnEnd != null)
            {
                OnEnd();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
