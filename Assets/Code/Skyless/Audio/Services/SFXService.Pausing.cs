/*
 * Pauses and resumes the service's three looping sources by stopping the ones that are playing and
 * remembering them, then playing those again on Resume. Duck scales the effects volume by a factor
 * of the player's preferred level and sets it on the mixer.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Audio.Services
{
    public partial class SFXService
    {
        private readonly List<AudioSource> _pausedLoops = new List<AudioSource>();

        public void Pause()
        {
            _pausedLoops.Clear();
            // Only loops that are playing at this moment are remembered, so Resume does not start
            // loops that were silent before.
            _pausedLoops.AddRange(new[] { _atmosphereTrack, _terrorLoop, _wonderLoop }.Where(x => x.isPlaying));
            foreach (var source in _pausedLoops)
            {
                // Stop rather than Pause, so Play on resume starts each loop from its beginning.
                source.Stop();
            }
        }

        public void Resume()
        {
            foreach (var source in _pausedLoops)
            {
                source.Play();
            }
            // The list is cleared, so a second Resume without a Pause plays nothing.
            _pausedLoops.Clear();
        }

        public void Duck(float level)
        {
            // The preferred linear volume is multiplied by the factor before conversion to
            // decibels. A level of 1 restores the preference, and 0.5 gives half the preferred
            // linear volume.
            _mixer.SetFloat(SFX_VOL, AudioHelper.LinearToDecibel(_preferencesService.SFXVol * level));
        }
    }
}
