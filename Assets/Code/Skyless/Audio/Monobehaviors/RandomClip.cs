/*
 * Plays one clip chosen at random from Clips on each PlayRandom call, with a random pitch from
 * PitchRange and a dB trim. The clip either replaces the source's clip or is layered as a
 * one-shot. Calls that come sooner than minRetriggerTime after the last accepted one are dropped.
 * FadeVolume runs an optional volume ramp whose handle is kept so that StopPlaying or the next
 * trigger can cancel it. The source comes from this object or is cloned from a parent. Start sets
 * it up unless SetupAudioSource has already been called.
 */
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Sirenix.OdinInspector;
using System.Linq;
using System.Collections;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors
{
/// <summary>
///     A sound manager to play a random sound from a group of audio clips assigned in the inspector
/// </summary>
public class RandomClip : MonoBehaviour
{
    public float minRetriggerTime;

    public bool oneShot;

    [Range(-96, 0)]
    public float dBVolume = 0;

    private float _audioSourceInitialVolume;
    public AudioClip[] Clips;
    private AudioSource _audioSource;

    /// <summary>
    /// With a live source, reports playback only in non-oneShot mode, so oneShot always reads
    /// false. With no source, or a destroyed one, it returns the oneShot flag.
    /// </summary>
    public bool IsPlaying => _audioSource != null && !_audioSource.Equals(null) ? _audioSource.isPlaying && !oneShot : oneShot;
    public bool IsFadingVolume => _fadeVolumeCoroutine != null;

    [MinMaxSlider(0f, 2f)]
    public Vector2 PitchRange = new Vector2(1, 1);

    private Coroutine _fadeVolumeCoroutine;

    /// <summary>
    /// Starts far in the past so the first PlayRandom passes the retrigger check.
    /// </summary>
    private float timeOfLastTrigger = -1000f;

    private void Start()
    {
        if (_audioSource == null)
            SetupAudioSource();
    }

    public void SetupAudioSource()
    {
        _audioSource = GetComponent<AudioSource>();
        // find in any parent GameObjects if needed
        if (!_audioSource)
        {
            AudioSource parentSource = GetComponentInParent<AudioSource>();
            if (parentSource)
            {
                _audioSource = gameObject.AddComponent<AudioSource>();
                AudioHelper.CloneAudioSource(parentSource, _audioSource);
                // volume on cloned source will be 0, in this case we want to enforce our own volume which will govern progress of loop
                _audioSource.volume = 1;
            }
            else
            {
                Debug.LogError($"{gameObject} does not have an AudioSource, and none found in parents");
                return;
            }
        }

        _audioSource.playOnAwake = false;
        _audioSource.loop = false;

        // The baseline is taken only while it is not yet positive, so later calls keep the first
        // positive reading.
        if (!(_audioSourceInitialVolume > 0)) _audioSourceInitialVolume = _audioSource.volume;
        AudioHelper.ConnectMixerIfNotConnected(_audioSource);
    }

    public void PlayRandom()
    {
        if (!_audioSource) return;
        // protection against being called too frequently
        float t = Time.time;
        // Example: with minRetriggerTime 0.5 and an accepted call at 2.0, a call at 2.3 is dropped
        // and one at 2.6 plays. Dropped calls do not move the timestamp.
        if (t - timeOfLastTrigger < minRetriggerTime)
        {
            return;
        }
        timeOfLastTrigger = t;

        // Also cancels any running fade, so each trigger starts at the dB-scaled level.
        ResetVolume();
        _audioSource.pitch = Random.Range(PitchRange.x, PitchRange.y);
        if (oneShot)
        {
            // The integer Random.Range excludes its upper bound, so the index stays within Clips.
            // Clips must hold at least one entry.
            _audioSource.PlayOneShot(Clips[Random.Range(0, Clips.Count())]);
        }
        else
        {
            _audioSource.clip = Clips[Random.Range(0, Clips.Count())];
            _audioSource.Play();
        }
    }

    public void StopPlaying()
    {
        if (_audioSource && _audioSource.isPlaying)
        {
            _audioSource.Stop();
        }

        if (_fadeVolumeCoroutine != null)
        {
            StopCoroutine(_fadeVolumeCoroutine);
            _fadeVolumeCoroutine = null;
        }
    }

    public void FadeVolume(float start, float end, float duration)
    {
        // A zero or negative duration jumps straight to end and starts no coroutine.
        if (duration <= 0)
        {
            // instant 
            if (_audioSource != null)
            {
                _audioSource.volume = end;
            }
        }
        else
        {
            _fadeVolumeCoroutine = StartCoroutine(FadeVolumeCoroutine(start, end, duration));
        }
    }

    IEnumerator FadeVolumeCoroutine(float start, float end, float duration)
    {
        if (_audioSource != null)
        {
            _audioSource.volume = start;
            float timer = 0;
            while (timer < duration)
            {
                // Yields before the first step, so the start level holds for one frame. Example:
                // from 1 to 0 over 2 s, the volume is 0.75 after 0.5 s and exactly 0 once timer
                // reaches 2.
                yield return null;
                timer += Time.deltaTime;
                _audioSource.volume = Mathf.Lerp(start, end, timer / duration);
            }
        }

        // Clearing the handle makes IsFadingVolume report false once the ramp ends.
        _fadeVolumeCoroutine = null;
    }

    /// <summary>
    ///     Adjust volume based on decibel value
    /// </summary>
    private void ResetVolume()
    {
        if (!_audioSource) return;
        _audioSource.volume = _audioSourceInitialVolume * AudioHelper.DecibelToLinear(dBVolume);
        if (_fadeVolumeCoroutine != null) // stop any previous running fade
        {
            StopCoroutine(_fadeVolumeCoroutine);
            _fadeVolumeCoroutine = null;
        }
    }
}
}
