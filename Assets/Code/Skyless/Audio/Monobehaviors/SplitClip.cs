/*
 * Plays a random intro clip and, on request, hands over to a random outro clip, using two
 * AudioSources so each change can crossfade. Each source has a CrossfadeData record holding a
 * target volume and the time it was set. Update turns these into volumes every frame, so PlayIntro
 * and PlayOutro only change targets and start clips. PlayOutro allows the handover only between an
 * intro's MinTimeBeforeTriggerEnd and MaxTimeToTriggerEnd. A request that comes too early is
 * queued and fired by Update later, and one that comes too late is ignored. Awake must succeed in
 * building both records before the other methods can work.
 */
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using UnityEngine;
using UnityEngine.Serialization;

// ReSharper disable once CheckNamespace

namespace Skyless.Assets.Code.Skyless.Audio.Monobehaviors
{
/// <summary>
///     A sound manager to play a random sound from a group of audio clips assigned in the inspector
/// </summary>
public class SplitClip : MonoBehaviour
{
    [System.Serializable]
    public class ClipIntro
    {
        public AudioClip Clip;
        [Tooltip("How long this start clip must play before allowing an end clip to take over")]
        public float MinTimeBeforeTriggerEnd = 0.2f;
        [Tooltip("If this clip is playing for at least this long then an end clip will not be allowed to take over")]
        public float MaxTimeToTriggerEnd = 3f;
    }

    public AudioSource AudioSourceA;
    public AudioSource AudioSourceB;
    public ClipIntro[] IntroClips;

    public AudioClip[] OutroClips;

    [MinMaxSlider(0, 2)]
    public Vector2 PitchRange = new Vector2(1, 1);
    public float CrossfadeDuration = 0.2f;

    /// <summary>
    /// Per-source state. TimeTargetChanged is also the clip's start time, because PlayRandom sets
    /// it when playing. IsQueuedToEnd marks an outro request still waiting for the minimum time.
    /// </summary>
    class CrossfadeData
    {
        public AudioSource Source;
        public int ClipIndex;

        public bool IsIntro;
        public float TargetVolume;
        public float TimeTargetChanged;
        public float TimeLastPlayedIntro;
        public bool IsQueuedToEnd;
    }
    private CrossfadeData[] _crossfade = new CrossfadeData[2];

    private void Awake()
    {
        if (AudioSourceA == null || AudioSourceB == null)
        {
            Debug.LogError("SplitClip needs two audiosources to allow crossfading between intro and outro clips (" + gameObject.name + ")");
            return;
        }
        AudioHelper.ConnectMixerIfNotConnected(AudioSourceA);
        AudioHelper.ConnectMixerIfNotConnected(AudioSourceB);

        _crossfade[0] = new CrossfadeData() { Source = AudioSourceA, TargetVolume = 1, TimeTargetChanged = 0, TimeLastPlayedIntro = 0 };
        _crossfade[1] = new CrossfadeData() { Source = AudioSourceB, TargetVolume = 1, TimeTargetChanged = 0, TimeLastPlayedIntro = 0 };

    }

    public void PlayIntro()
    {
        int dataIndex = GetNextAvailableAudioSource();
        int otherDataIndex = 1 - dataIndex; // get the other one that's not being used to play now
        _crossfade[otherDataIndex].IsQueuedToEnd = false; // cancel end queueing of other source if queued
        // A source already heading to 0 keeps its original change time, so its fade is not
        // restarted.
        if(_crossfade[otherDataIndex].TargetVolume > 0) // if source is still head towards volume it must have not played intro for more than the min time for triggering an end
        {
            _crossfade[otherDataIndex].TargetVolume = 0;
            _crossfade[otherDataIndex].TimeTargetChanged = Time.time;
        }
        PlayRandom(dataIndex, true);
    }

    public void PlayOutro()
    {
        if(!_crossfade[0].IsIntro && !_crossfade[1].IsIntro)
        {
            return; // no intro is playing, nothing to transition
        }

        // decide which index intro is playing and hasn't played for longer
        int dataIndex = _crossfade[0].IsIntro ? 0 : 1; // which intro is playing
        // When both sources hold intros, the one started most recently is the one that ends.
        if (dataIndex == 0 && _crossfade[1].IsIntro && _crossfade[1].TimeLastPlayedIntro > _crossfade[0].TimeLastPlayedIntro) // check if other intro has played after
            dataIndex = 1;

        var data = _crossfade[dataIndex];
        if (data.Source == null || data.Source.Equals(null) || !data.Source.isPlaying) // shouldnt trigger outro, intro isnt playing
            return;

        // Example with Min 0.2 and Max 3: a call 0.1 s into the intro is queued, a call at 1 s
        // switches at once, and a call at 4 s does nothing.
        float timeIntroPlaying = Time.time - data.TimeTargetChanged;
        bool tooSoon = timeIntroPlaying < IntroClips[data.ClipIndex].MinTimeBeforeTriggerEnd;
        bool isHappening = timeIntroPlaying > IntroClips[data.ClipIndex].MaxTimeToTriggerEnd;

        if (!tooSoon && !isHappening)
        {
            data.TargetVolume = 0;
            data.TimeTargetChanged = Time.time;
            int nextAvailableIndex = 1 - dataIndex;
            var nextData = _crossfade[nextAvailableIndex];

            PlayRandom(nextAvailableIndex, false);

            // Overrides the random pitch PlayRandom just picked, so the outro matches the intro it
            // replaces. This must come after PlayRandom.
            nextData.Source.pitch = data.Source.pitch;
        }
        else if (tooSoon)
        {
            data.IsQueuedToEnd = true;
        }
    }

    public void StopPlaying()
    {
        if (AudioSourceA != null && !AudioSourceA.Equals(null))
        {
            AudioSourceA.Stop();
        }
        if (AudioSourceB != null && !AudioSourceB.Equals(null))
        {
            AudioSourceB.Stop();
        }
    }

    private void Update()
    {
        for(int n = 0; n < 2; n++)
        { 
            var data = _crossfade[n];
            if (data.Source != null && !data.Source.Equals(null))
            {
                float timeSinceTargetChanged = Time.time - data.TimeTargetChanged;
                float toVolume = data.TargetVolume;
                // Fades run from full to silent or from silent to full, not from the current
                // level. An intro heading to full starts at full, so intros cut in while outros
                // fade in.
                float fromVolume = 1 - toVolume;
                if (data.IsIntro && toVolume == 1)
                {
                    fromVolume = 1;
                }
                float progress = CrossfadeDuration == 0 ? toVolume : timeSinceTargetChanged / CrossfadeDuration;
                // Lerp clamps progress. Example: fading out with CrossfadeDuration 0.2, 0.05 s
                // after the change gives a volume of 0.75.
                data.Source.volume = Mathf.Lerp(fromVolume, toVolume, progress);

                // Fires a queued outro once the intro has played long enough, provided it is still
                // sounding.
                if(data.IsIntro && data.IsQueuedToEnd && data.Source.isPlaying && timeSinceTargetChanged >= IntroClips[data.ClipIndex].MinTimeBeforeTriggerEnd)
                {
                    data.IsQueuedToEnd = false;
                    PlayOutro();
                }
            }
        }
    }

    /// <summary>
    /// A source that is not playing is taken first, checking A before B. Otherwise the oldest
    /// source already fading to 0 is chosen, and failing that the oldest source. Example: A heading
    /// to 0 since 5 s and B heading to 1 since 6 s gives A.
    /// </summary>
    int GetNextAvailableAudioSource()
    {
        int dataIndex = -1;
        int oldestDataIndex = -1;
        int oldestLowestVolIndex = -1;
        float oldestTime = Mathf.Infinity;
        float oldestLowestVolTime = Mathf.Infinity;

        for(int n = 0; n < 2; n++)
        {
            var data = _crossfade[n];
            if(data.Source != null && !data.Source.Equals(null) && !data.Source.isPlaying)
            {
                dataIndex = n; // found available audio source, use it in index n
                break;
            }

            if (data.TargetVolume == 0 && data.TimeTargetChanged < oldestLowestVolTime)
            {
                oldestLowestVolIndex = n;
                oldestLowestVolTime = data.TimeTargetChanged;
            }
            if (data.TimeTargetChanged < oldestTime)
            {
                oldestDataIndex = n;
                oldestTime = data.TimeTargetChanged;
            }
        }

        if (dataIndex == -1)
        {
            if (oldestLowestVolIndex != -1)
            {
                dataIndex = oldestLowestVolIndex; // sacrifice the oldest one already going to 0 input volume - but hang on until its finished
            }
            else
            {
                dataIndex = oldestDataIndex; // sacrifice the oldest one in progress - but hang on until its finished
            }
        }

        return dataIndex;
    }

    /// <summary>
    /// Resets the record, stops the source and starts a new random clip. Clip indices use the
    /// integer Random.Range, which excludes its upper bound, so the clip arrays must not be empty.
    /// </summary>
    void PlayRandom(int dataIndex, bool isIntro)
    {
        var data = _crossfade[dataIndex];
        data.IsIntro = isIntro;
        data.IsQueuedToEnd = false;
        data.TargetVolume = 1;
        data.TimeTargetChanged = Time.time;

        if (data.Source != null && !data.Source.Equals(null))
        {
            data.Source.Stop();
            if (isIntro)
            {
                data.ClipIndex = Random.Range(0, IntroClips.Length);
                data.Source.clip = IntroClips[data.ClipIndex].Clip;
                data.TimeLastPlayedIntro = Time.time;
            }
            else
            {
                data.ClipIndex = Random.Range(0, OutroClips.Length);
                data.Source.clip = OutroClips[data.ClipIndex];
            }
            data.Source.pitch = Random.Range(PitchRange.x, PitchRange.y);
            // Set to full here; from the next frame Update sets the volume from the record.
            data.Source.volume = 1;
            data.Source.Play();
        }
    }
    bool IsPlaying(int dataIndex)
    {
        return _crossfade[dataIndex].Source != null && !_crossfade[dataIndex].Source.Equals(null) && _crossfade[dataIndex].Source.isPlaying;
    }
}
}
