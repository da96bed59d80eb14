// Stand-in for UnityEngine.Audio (AudioMixer, AudioMixerGroup, AudioMixerSnapshot) and UnityEngine.Video.VideoPlayer: they hold their values and play nothing.
// A VideoPlayer whose prefab description gives its clip's "length" (seconds) plays it when enabled, in real time, showing
// nothing, and raises loopPointReached at its end.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Each path names one group, made when first asked for.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup group;
            // Unity returns only groups the mixer already has, an empty array when none match;
            // here an unknown path still yields one new group.
            if (!_groups.TryGetValue(subPath ?? "", out group))
            {
                group = new AudioMixerGroup { name = subPath, audioMixer = this };
                _groups[subPath ?? ""] = group;
            }
            return new[] { group };
        }

        public bool SetFloat(string name, float value)
        {
            // Any name is stored and true returned, unlike Unity, which returns false for a name
            // that is not an exposed parameter.
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public double time { get; set; }

        public bool isPlaying { get; private set; }

        [Newtonsoft.Json.JsonProperty("length")]
        internal double Length;

        private IDisposable _playing;

        internal override void OnHierarchyActivated()
        {
            if (!enabled || Length <= 0 || _playing != null) return;
            time = 0;
            isPlaying = true;
            _playing = EngineLoop.Register(EngineLoop.Phase.Update, Advance);
        }

        private void Advance()
        {
            if (this == null || !isActiveAndEnabled)
            {
                Stop();
                return;
            }
            time += Time.unscaledDeltaTime;
            if (time < Length) return;
            Stop();
            loopPointReached?.Invoke(this);
        }

        private void Stop()
        {
            isPlaying = false;
            _playing.Dispose();
            _playing = null;
        }
    }
}
