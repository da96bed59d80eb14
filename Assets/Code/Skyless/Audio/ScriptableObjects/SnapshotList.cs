using UnityEngine;
using UnityEngine.Audio;

// ReSharper disable once CheckNamespace

namespace Skyless.Assets.Code.Skyless.Audio.ScriptableObjects
{
    /// <summary>
    /// Asset holding the audio mixer snapshots that can be switched between.
    /// </summary>
    public class SnapshotList : ScriptableObject
    {
        public AudioMixerSnapshot Default, DipEnvironment, DipLoading;
    }
}
