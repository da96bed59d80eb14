/*
 * Plays LoopClip on an AudioSource as a loop with a fade-in and fade-out, and can play a
 * RandomClip one-shot when the loop starts or stops. OnEnable finds or creates the AudioSource,
 * sets its volume from dBVolume, routes it to a mixer and forces looping. ToggleAudio is the
 * single entry point: it starts or stops only when the requested state differs from _isPlaying.
 * Each start or stop cancels any running fade before it begins its own, and disabling or
 * destroying the object stops everything at once.
 */
using System.Collections;
using UnityEngine;
using Zenject;
using Sirenix.OdinInspector;

using Skyless.Assets.Code.Skyless.Audio.Classes;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Services;
using Skyless.Assets.Code.Skyless.Audio.Helpers;

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors
{
    public class AudioLoop : MonoBehaviour
    {
        [Inject] readonly ISFXService _sfxService;

        /// <summary>
        /// Gain relative to the source's own volume. Example: -30 dB gives 0.1 times the initial
        /// volume through DecibelToLinear.
        /// </summary>
        [Range(-96f, 0f)]
        public float dBVolume;
        
        public float FadeIn;
        public float FadeOut;

        [Space(10)]
        public AudioClip LoopClip;

        [Space(10)]
        public RandomClip PlayOnStart;
        public RandomClip PlayOnStop;

        [Space(10)]
        public bool PlayOnAwake;

        private AudioSource _audioSource;
        private bool _isPlaying;
        /// <summary>
        /// Target volume for fades, set by UpdateVolume.
        /// </summary>
        private float _maxVolume;
        /// <summary>
        /// The AudioSource volume before any scaling, read once so that re-enabling does not scale
        /// an already scaled volume.
        /// </summary>
        private float _audioSourceInitialVolume;

        /// <summary>
        /// Odin shows these as inspector buttons that call ToggleAudio.
        /// </summary>
        [ButtonGroup("controls")]
        void Play()
        {
            ToggleAudio(true);
        }

        [ButtonGroup("controls")]
        void Stop()
        {
            ToggleAudio(false);
        }

        void OnEnable()
        {
            _audioSource = GetComponent<AudioSource>();

            if ( !_audioSource )
            {
                // With no AudioSource of its own, the object gets a new one that copies the
                // settings of the nearest parent source.
                AudioSource parentSource = GetComponentInParent<AudioSource>();
                if (parentSource)
                {
                    _audioSource = gameObject.AddComponent<AudioSource>();
                    AudioHelper.CloneAudioSource(parentSource, _audioSource);
                }
                else{
                    Debug.LogError( gameObject + " does not have an AudioSource, and none found in parents");
                    return;
                }
            }
            

            // Zero means not captured yet. If the source volume itself is 0, it is captured again
            // on every enable.
            if (_audioSourceInitialVolume == 0)
            {
                _audioSourceInitialVolume = _audioSource.volume;

                UpdateVolume();
            }
            AudioHelper.ConnectMixerIfNotConnected( _audioSource );

            _audioSource.playOnAwake = false;
            _audioSource.loop        = true;

            // Plays immediately if PlayOnAwake is set. Otherwise _isPlaying stays false, because
            // StopAll ran on the last disable.
            ToggleAudio(PlayOnAwake);
        }

        private void UpdateVolume()
        {
            
            if ( !_audioSource ) return;
            _audioSource.volume = _audioSourceInitialVolume * AudioHelper.DecibelToLinear( dBVolume );
            _maxVolume = _audioSource.volume;
        }

        void OnDisable()
        {
            StopAll();
        }

        void OnDestroy()
        {
            StopAll();
        }

        public void SetPitch(float pitch)
        {
            if ( !_audioSource ) return;
            _audioSource.pitch = pitch;
        }

        /// <summary>
        /// Does nothing, and leaves _isPlaying unchanged, when no AudioSource was found.
        /// </summary>
        public void ToggleAudio(bool shouldPlay)
        {
            if (!_audioSource) return;
            if (shouldPlay && !_isPlaying)
            {
                StartAudio();
            }
            if (!shouldPlay && _isPlaying)
            {
                StopAudio();
            }

            _isPlaying = shouldPlay;
        }

        void StartAudio()
        {
            if (PlayOnStart)
            {
                PlayOnStart.PlayRandom();
            }

            // Cancels a running fade-out so that its final Stop cannot cut off the new loop.
            StopAllCoroutines();
            StartCoroutine(FadeInAndPlay(FadeIn));
        }

        /// <summary>
        /// The clip starts at once and its volume is raised from 0 to _maxVolume. Example: with
        /// FadeIn 2, the volume is half after 1 s. With FadeIn 0 the loop is skipped and the full
        /// volume is set at once.
        /// </summary>
        IEnumerator FadeInAndPlay(float fadeIn)
        {
            // Fade in
            float t = 0;
            _audioSource.clip = LoopClip;
            _audioSource.Play();

            while (t < fadeIn)
            {
                t += Time.deltaTime;
                _audioSource.volume = Mathf.Lerp(0f, _maxVolume, t / FadeIn);

                yield return null;
            }
            _audioSource.volume = _maxVolume;
        }

        /// <summary>
        /// Fades from the current volume, so stopping during a fade-in fades down from the partial
        /// level. The source stops only after the fade finishes.
        /// </summary>
        IEnumerator FadeOutAndStop(float fadeOut)
        {
            // Fade out
            float t = 0;
            float curVol = _audioSource.volume;

            while (t < fadeOut)
            {
                t += Time.deltaTime;
                _audioSource.volume = Mathf.Lerp(curVol, 0f, t / FadeOut);

                yield return null;
            }
            _audioSource.Stop();
        }

        void StopAudio()
        {
            if (PlayOnStop)
            {
                PlayOnStop.PlayRandom();
            }

            StopAllCoroutines();
            StartCoroutine(FadeOutAndStop(FadeOut));
        }

        /// <summary>
        /// Immediate stop with no fade and no PlayOnStop clip, used when the object is disabled or
        /// destroyed.
        /// </summary>
        void StopAll()
        {
            StopAllCoroutines();
            
            if ( _audioSource != null)
            {
              _audioSource.Stop();
            }

            _isPlaying = false;
        }
    }
}
