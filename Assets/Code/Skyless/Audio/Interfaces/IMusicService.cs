/*
 * Music playback: queueing and interrupting clips with optional priority, delay and fade,
 * stopping, setting volume with or without saving it, toggling looping and resetting a timer.
 */
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Interfaces
{
    public interface IMusicService
    {
        MusicTracks TrackListing { get; }
        void QueueMusic(AudioClip clip, bool forceLoop = false);
        void QueueMusic(AudioClip clip, int priority, float delay, bool forceLoop = false);
        /// <summary>
        /// This overload defaults forceLoop to true, while the priority overload and both
        /// QueueMusic overloads default it to false.
        /// </summary>
        void PlayInterrupt(AudioClip clip, bool forceLoop = true);
        void PlayInterrupt(AudioClip clip, int priority, float fadeout, float delay, bool forceLoop = false);
        void PlayQueued();
        void StopMusic(float fadeTime = 0);
        void SetVolume(float percent);
        void SetAndSaveVolume(float percent);
        float CurrentVolume();
        void ToggleLoop(bool shouldLoop);
        void ResetTimer();
    }
}
