/*
 * Asset recording the music that is current in the game. IsPlaying and Progress are read-only in
 * the inspector, and Reset clears the track and the playing flag.
 */
using Skyless.Assets.Code.Skyless.Audio.Classes;
using Sirenix.OdinInspector;

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.ScriptableObjects
{
    public class MusicQueue : ScriptableObject
    {
        [InfoBox("This lets you keep track of the music that is playing in the game.")]
        public AudioTrack Current;

        [ReadOnly]
        public bool IsPlaying;

        [Range(0f, 1f)]
        [ReadOnly]
        public float Progress;

        /// <summary>
        /// Progress keeps its last value.
        /// </summary>
        public void Reset()
        {
            IsPlaying = false;
            Current = null;
        }
    }
}
