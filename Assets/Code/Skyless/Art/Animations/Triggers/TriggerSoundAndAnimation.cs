/*
 * Plays a random sound clip and a particle burst at a point, moving this object there first so
 * both start from that position.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Triggers
{
    [AddComponentMenu("Skyless Animations/Triggers/Sound and Animation")]
    public class TriggerSoundAndAnimation : MonoBehaviour
    {
        public RandomClip Sound;
        public ParticleSystem Particles;

        private Transform _trans;
        private Transform _parentTrans;

        private void Awake()
        {
            _trans = GetComponent<Transform>();
            // With no parent, Play falls back to this object's own position.
            _parentTrans = _trans.parent != null ? _trans.parent : _trans;
        }

        public void Play()
        {
            if (_parentTrans != null)
            {
                PlayAtLocation(_parentTrans.position);
            }
        }

        public void PlayAtLocation(Vector3 p)
        {
            // Moved before playing so the sound and particles start at the new spot.
            _trans.position = p;
            if (Sound != null) Sound.PlayRandom();
            if (Particles != null) Particles.Play();
        }
    }
}
