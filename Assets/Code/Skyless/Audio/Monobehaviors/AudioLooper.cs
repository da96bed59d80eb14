/*
 * Plays a looping main clip on this object's AudioSource, or on a copy of a parent's source, with
 * a chosen way in and a chosen way out: a cut, a timed volume fade, or a one-shot intro or outro
 * clip on a second source while the loop crossfades. OnEnable finds the source, applies the dB
 * trim and creates the second source when either transition uses a clip. It then starts playback
 * or stays silent according to PlayOnAwake. ToggleAudio is the single start/stop entry and acts
 * only on a change of state. Each Fade or PlayClip transition stops running coroutines first, so
 * an older fade cannot fight a newer one.
 */
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors
{
    public class AudioLooper : MonoBehaviour
    {
        /// <summary>
        /// Decibel trim applied on top of the source's own volume through
        /// AudioHelper.DecibelToLinear. Changing it at runtime reaches the main source only through
        /// UpdateVolume.
        /// </summary>
        [Range(-96, 0)]
        public float dBVolume = 0;

        /// <summary>
        /// Picks which StartAudio branch runs. The ShowIf attributes below show FadeIn or IntroClip
        /// only for the matching choice.
        /// </summary>
        public ClipIOType IntroType;

        [ShowIf("IsFadeIn", true)]
        public float FadeIn;

        [ShowIf("IsClipIn", true)]
        public AudioClip IntroClip;

        [Space(10)]
        public AudioClip MainClip;

        [Space(10)]
        public ClipIOType OutroType;

        [ShowIf("IsFadeOut", true)]
        public float FadeOut;

        [ShowIf("IsClipOut", true)]
        public AudioClip OutroClip;

        /// <summary>
        /// Used twice: how many seconds before IntroClip ends the main loop starts ramping in, and
        /// how long the main loop fades out under OutroClip.
        /// </summary>
        public float crossfadeTime = 2.5f;

        [Space(10)]
        public bool PlayOnAwake;

        private AudioSource _audioSource;
        /// <summary>
        /// Carries the intro and outro one-shots so they can overlap the main loop. It exists only
        /// after SetPoolSource has run.
        /// </summary>
        private AudioSource _audioPoolSource;

        /// <summary>
        /// Records what the last ToggleAudio asked for, not whether sound is audible. A fade-out
        /// still in progress already counts as stopped.
        /// </summary>
        private bool _isPlaying;
        /// <summary>
        /// Level that fades climb to and that StartMain sets: the captured initial volume times the
        /// dB factor.
        /// </summary>
        private float _maxVolume;
        /// <summary>
        /// Baseline before the dB trim. After UpdateVolume the source holds the scaled level, so
        /// this must not be recaptured from it.
        /// </summary>
        private float _audioSourceInitialVolume;

        [Inject]
        private readonly ISFXService _sfxService;

        //Inspector Controls

        private bool IsCutIn()
        {
            return IntroType == ClipIOType.Cut;
        }

        private bool IsFadeIn()
        {
            return IntroType == ClipIOType.Fade;
        }

        private bool IsClipIn()
        {
            return IntroType == ClipIOType.PlayClip;
        }

        private bool IsCutOut()
        {
            return OutroType == ClipIOType.Cut;
        }

        private bool IsFadeOut()
        {
            return OutroType == ClipIOType.Fade;
        }

        private bool IsClipOut()
        {
            return OutroType == ClipIOType.PlayClip;
        }

        /// <summary>
        /// Inspector buttons go through ToggleAudio, so testing in the editor follows the same
        /// state rules as game code.
        /// </summary>
        [ButtonGroup("controls")]
        private void Play()
        {
            ToggleAudio(true);
        }

        [ButtonGroup("controls")]
        private void Stop()
        {
            ToggleAudio(false);
        }

        void OnEnable()
        {
            _audioSource = GetComponent<AudioSource>();
            // find in any parent GameObjects if needed
            if (!_audioSource)
            {
                // With no source here, the parent's settings are cloned onto a new source on this
                // object, and playback runs on the new source rather than on the parent's.
                AudioSource parent_source = GetComponentInParent<AudioSource>();
                if (parent_source)
                {
                    _audioSource = gameObject.AddComponent<AudioSource>();
                    AudioHelper.CloneAudioSource(parent_source, _audioSource);
                }
                else
                {
                    Debug.LogError(
                        $"{gameObject} does not have an AudioSource, and none found in parents");
                    // With no source at all, ToggleAudio, SetPitch and UpdateVolume return early
                    // and the component does nothing.
                    return;
                }
            }

            // copy volume even if not copying effect - just is a bit cleaner
            if (_audioSourceInitialVolume == 0)
            {
                // Captured only once. Recapturing after UpdateVolume would apply the dB trim
                // twice, for example 0.5 becoming 0.25 at -6 dB. A source whose volume is 0 is
                // recaptured on every enable.
                _audioSourceInitialVolume = _audioSource.volume;
                UpdateVolume();
            }

            //Audio Setup
            _audioSource.playOnAwake = false;
            // The main clip repeats for as long as playback is on. Intro and outro clips play as
            // one-shots on the second source instead.
            _audioSource.loop = true;
            _maxVolume = _audioSourceInitialVolume * AudioHelper.DecibelToLinear(dBVolume); // _maxVolume gets set from within here, so needs to be after that call
            AudioHelper.ConnectMixerIfNotConnected(_audioSource);

            // StartWithClip and StopWithClip use the second source without checking, so it must
            // exist before ToggleAudio runs below.
            if (IntroType == ClipIOType.PlayClip || OutroType == ClipIOType.PlayClip)
            {
                SetPoolSource();
            }

            ToggleAudio(PlayOnAwake);
        }

        /// <summary>
        ///     Adjust volume based on decibel value, also update in real time with decibel changes
        /// </summary>
        private void UpdateVolume()
        {
            if (!_audioSource) return;
            _audioSource.volume = _audioSourceInitialVolume * AudioHelper.DecibelToLinear(dBVolume);
            _maxVolume = _audioSource.volume;
        }

        /// <summary>
        /// Copies spatial and mixer-group settings so the one-shots come from the same place and
        /// route the same way. Its volume is fixed here and UpdateVolume never changes it.
        /// </summary>
        private void SetPoolSource()
        {
            _audioPoolSource = gameObject.AddComponent<AudioSource>();
            _audioPoolSource.spatialBlend = _audioSource.spatialBlend;

            _audioPoolSource.rolloffMode = _audioSource.rolloffMode;
            _audioPoolSource.minDistance = _audioSource.minDistance;
            _audioPoolSource.maxDistance = _audioSource.maxDistance;

            _audioPoolSource.volume = _maxVolume;
            _audioPoolSource.playOnAwake = false;

            _audioPoolSource.outputAudioMixerGroup = _audioSource.outputAudioMixerGroup;
        }

        void OnDisable()
        {
            StopAll();
        }

        void OnDestroy()
        {
            StopAll();
        }

        /// <summary>
        /// StartMain resets pitch to 1, so a pitch set before a Cut intro starts is lost.
        /// </summary>
        public void SetPitch(float pitch)
        {
            if (!_audioSource) return;
            _audioSource.pitch = pitch; // change pitch to final
        }


        /// <summary>
        /// Starts or stops only when the request differs from the recorded state, so repeated calls
        /// with the same value do nothing.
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

        private void StartAudio()
        {
            switch (IntroType)
            {
                case ClipIOType.Cut:
                    StartMain();
                    break;

                case ClipIOType.Fade:
                    StopAllCoroutines();
                    StartCoroutine(FadeInAndPlay(FadeIn));
                    break;

                case ClipIOType.PlayClip:
                    StartWithClip();
                    break;
            }
        }

        /// <summary>
        /// Example: a 10 s IntroClip with crossfadeTime 2.5 starts the loop at 7.5 s, and the loop
        /// reaches full volume at 10 s.
        /// </summary>
        private void StartWithClip()
        {
            _audioPoolSource.PlayOneShot(IntroClip);
            StopAllCoroutines();
            StartCoroutine(CrossfadeIntroClip(IntroClip.length - crossfadeTime));
        }

        /// <summary>
        /// The main clip starts at once at volume 0. Lerp clamps, so with FadeIn 2 the volume is a
        /// quarter of the maximum after 0.5 s and full after 2 s.
        /// </summary>
        private System.Collections.IEnumerator FadeInAndPlay(float fadeIn)
        {
            float counter = 0;

            _audioSource.clip = MainClip;
            _audioSource.Play();

            while (counter < fadeIn)
            {
                counter += Time.deltaTime;
                _audioSource.volume = Mathf.Lerp(0, _maxVolume, counter / FadeIn);
                yield return null;
            }
        }

        private System.Collections.IEnumerator CrossfadeIntroClip(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            float counter = 0;

            _audioSource.clip = MainClip;
            _audioSource.Play();

            while (counter < crossfadeTime)
            {
                counter += Time.deltaTime;
                _audioSource.volume = Mathf.Lerp(0, _maxVolume, counter / crossfadeTime);
                yield return null;
            }
        }

        /// <summary>
        /// Starts from the current volume, so a stop during a fade-in ramps down from that partial
        /// level. Example: from 0.4 with a fade of 2 s, the volume is 0.2 after 1 s and the source
        /// stops at the end.
        /// </summary>
        private System.Collections.IEnumerator FadeOutAndStop(float fadeOut)
        {
            float counter = 0;
            float curVol = _audioSource.volume;

            while (counter < fadeOut)
            {
                counter += Time.deltaTime;
                _audioSource.volume = Mathf.Lerp(curVol, 0, counter / fadeOut);
                yield return null;
            }

            _audioSource.Stop();
        }

        /// <summary>
        /// Used by the Cut intro: full level immediately, pitch reset to 1.
        /// </summary>
        private void StartMain()
        {
            if (!_audioSource) return;
            _audioSource.clip = MainClip;
            _audioSource.pitch = 1;
            _audioSource.volume = _maxVolume;
            _audioSource.Play();
        }

        private void StopAudio()
        {
            switch (OutroType)
            {
                case ClipIOType.Cut:
                    _audioSource.Stop();
                    break;

                case ClipIOType.Fade:
                    StopAllCoroutines();
                    StartCoroutine(FadeOutAndStop(FadeOut));
                    break;

                case ClipIOType.PlayClip:
                    StopWithClip();
                    break;
            }
        }

        /// <summary>
        /// The outro one-shot plays on the second source while the main loop fades out over
        /// crossfadeTime.
        /// </summary>
        private void StopWithClip()
        {
            _audioPoolSource.PlayOneShot(OutroClip);
            StopAllCoroutines();
            StartCoroutine(FadeOutAndStop(crossfadeTime));
        }

        /// <summary>
        /// Runs on disable and destroy. Stopping coroutines keeps a pending intro crossfade from
        /// restarting the main clip. Clearing the flag lets the next enable start again.
        /// </summary>
        private void StopAll()
        {
            StopAllCoroutines();
            _audioSource.Stop();
            _isPlaying = false;
        }
    }
}
