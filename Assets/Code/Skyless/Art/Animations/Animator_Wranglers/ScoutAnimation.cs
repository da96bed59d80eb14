/*
 * Animates a scout linearly over Duration seconds, then destroys its game object. Going out, it
 * moves from its position to Distance along its up direction. Returning, it starts Distance out
 * and flies toward the player's current position. StartAnimation must be called first; until then,
 * Update does nothing.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Animator_Wranglers
{
    /// <summary>
    /// A scout flying out from the locomotive, or back to it, then removing itself.
    /// </summary>
    public class ScoutAnimation : MonoBehaviour
    {
        public float Duration = 2f;
        public float Distance = 30f;

        private bool _returning;
        private Transform _player;
        private Vector3 _start;
        private float _elapsed;
        private bool _running;

        public void StartAnimation(bool returning, Transform player)
        {
            _returning = returning;
            _player = player;
            _start = transform.position;
            _elapsed = 0f;
            _running = true;
            if (_returning)
            {
                // When returning, the scout is placed out ahead first, and that point becomes the
                // start of the flight back.
                transform.position = _start + transform.up * Distance;
                _start = transform.position;
            }
        }

        void Update()
        {
            if (!_running)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            // A Duration of zero or less sets t to 1, so the animation finishes in the first
            // frame. For example, a Duration of 2 and 0.5 seconds elapsed gives t = 0.25.
            float t = Duration > 0f ? Mathf.Clamp01(_elapsed / Duration) : 1f;
            // The target is recomputed every frame. A returning scout follows the player as the
            // player moves, and an outgoing target follows transform.up if the scout turns.
            Vector3 target = _returning && _player != null ? _player.position : _start + transform.up * Distance;
            transform.position = Vector3.Lerp(_start, target, t);

            if (t >= 1f)
            {
                _running = false;
                // Once the scout reaches t = 1, it stops and removes its whole game object.
                Destroy(gameObject);
            }
        }
    }
}
