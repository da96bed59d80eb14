/*
 * Zenject pool of sound-effect AudioSources. On despawn, a source is stopped and its GameObject
 * deactivated, so it falls silent when returned to the pool.
 */
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Pools
{
    public class SFXSourcePool : MonoMemoryPool<AudioSource>
    {
        protected override void OnDespawned(AudioSource item)
        {
            item.Stop();
            item.gameObject.SetActive(false);
        }

        /// <summary>
        /// Nothing is reset on reuse, so the next user gets the previous clip, volume and pitch and
        /// must set what it needs.
        /// </summary>
        protected override void Reinitialize(AudioSource item)
        {
        }
    }
}
