/*
 * Sound effects: plays clips, random picks from an array or SoundDefinitions, runs the atmosphere,
 * terror and wonder loops, and controls pausing, ducking, volumes, mixer snapshots and output
 * mixer groups.
 */
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using UnityEngine;
using UnityEngine.Audio;

namespace Skyless.Assets.Code.Skyless.Audio.Interfaces
{
    public interface ISFXService
    {
        SFXList SFXList { get; }
        /// <summary>
        /// Each Play variant returns its AudioSource; keep it so that Stop can later be called on
        /// that source.
        /// </summary>
        AudioSource Play(AudioClip clip, bool loops = false, string mixer = "");
        AudioSource PlayRandom(AudioClip[] clips, bool loops = false);
        AudioSource Play(SoundDefinition sound);
        AudioSource PlaySelectSfx(AudioClip clip, bool loops = false);
        void Init();
        void SetAtmosphere(AudioClip clip, float volume = 1);
        void SetTerrorLoop(bool shouldPlay);
        void SetWonderLoop(bool shouldPlay);
        /// <summary>
        /// fadeTime has no default here, unlike StopAtmosphere, whose fade time defaults to 0.
        /// </summary>
        void Stop(AudioSource source, float fadeTime);
        void StopAtmosphere(float fadeTime = 0);
        void Pause();
        void Resume();
        void Duck(float level);
        void SetVolume(float percent);
        void SetAndSaveVolume(float percent);
        void SetAndSaveEnviromentVolume(float percent);
        float CurrentVolume();
        void ChangeSnapshot(SnapshotType type);
        AudioMixerGroup MasterOutput { get; }
        AudioMixerGroup DefaultOutput { get; }
    }
}
