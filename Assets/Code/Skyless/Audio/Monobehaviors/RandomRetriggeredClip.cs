/*
 * While enabled, plays a random clip from Clips again and again on the required AudioSource,
 * waiting a random interval drawn from TimeRange between plays. OnEnable starts the countdown
 * coroutine only if IsPlaying is still false. Stop, run on disable and destroy, clears that flag
 * and halts the coroutine and the source.
 */
using System.Collections;
using System.Linq;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Sirenix.OdinInspector;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors
{
/// <summary>
///     A sound manager to play a random sound from a group of audio clips assigned in the inspector
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class RandomRetriggeredClip : MonoBehaviour
{
    public AudioClip[] Clips;


    private AudioSource _audioSource;
    public bool IsPlaying;

    [MinMaxSlider(0, 2)]
    public Vector2 PitchRange = new Vector2(1, 1);

    [MinMaxSlider(0, 180)]
    public Vector2 TimeRange = new Vector2(1, 1);
    public bool oneShot = true;
    public bool playImmediately = true;

    void OnEnable()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.playOnAwake = false;
        _audioSource.loop = false;

        AudioHelper.ConnectMixerIfNotConnected(_audioSource);

        if (!IsPlaying)
        {
            IsPlaying = true;
            StartCoroutine(PlayRandom());
        }
    }

    void OnDisable()
    {
        Stop();
    }

    void OnDestroy()
    {
        Stop();
    }

    private void Stop()
    {
        if (IsPlaying)
        {
            IsPlaying = false;
            StopAllCoroutines();
            _audioSource.Stop();
        }
    }

    float GetNextTime()
    {
        // Uniform between the two slider ends. Example: TimeRange (2, 6) with Random.value 0.25
        // gives 3 seconds.
        return TimeRange[0] + Random.value * (TimeRange[1] - TimeRange[0]);
    }

    IEnumerator PlayRandom()
    {
        float t = 0;
        // Starting at 0 makes the first clip play on the first frame. Otherwise the first play
        // waits a full random interval.
        if (!playImmediately)
            t = GetNextTime();

        while (IsPlaying)
        {
            t -= Time.deltaTime;
            if (t <= 0)
            {
                // The new interval starts from a full value, so the frame's overshoot past zero is
                // not carried over.
                t = GetNextTime();
                PlaySound();
            }

            yield return null;
        }
    }

    void PlaySound()
    {
        if (Clips.Count() == 0)
            return; // needs at least one clip

        if (oneShot)
        {
            _audioSource.PlayOneShot(Clips[Random.Range(0, Clips.Count())]);
        }
        else
        {
            _audioSource.clip = Clips[Random.Range(0, Clips.Count())];
            _audioSource.Play();
        }
    }
}
}
