/*
 * Queues Track on the music service when an object tagged Player enters this object's 2D trigger
 * collider.
 */
using Skyless.Assets.Code.Skyless.Audio.Classes;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors
{
    [RequireComponent(typeof(Collider2D))]
    public class TriggerMusic : MonoBehaviour
    {
        [Inject] private readonly IMusicService _musicService;

        public AudioClip Track;

        private void Awake()
        {
            // With no track assigned, the component is switched off.
            if (Track == null)
            {
                enabled = false;
            }
        }

        /// <summary>
        ///     When the player gets into trigger bounds, play the given music track.
        /// </summary>
        /// <param name="other">Collider</param>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                _musicService.QueueMusic(Track, false);
            }
        }
    }
}
