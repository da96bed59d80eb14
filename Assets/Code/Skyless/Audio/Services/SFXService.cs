/*
 * Plays one-shot and looping sound effects from a pool of AudioSources and routes each to a named
 * mixer group. The constructor registers the first instance as the static Instance and spawns
 * three long-lived sources: ambience, a terror loop and a wonder loop. The two loops are faded up
 * and down by coroutines that read an active flag every frame, so switching the flag reverses a
 * fade already running. Init, called separately, ties the pause state to mixer snapshots. Volumes
 * move between linear fractions and decibel mixer parameters, and select clicks are throttled by a
 * cooldown that lasts as long as the game is fading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Pools;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine.Audio;
using UnityEngine;
using UniRx;
using UnityEngine.Assertions;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Audio.Services
{
    public partial class SFXService: ISFXService, IAffectsVolume
    {
        #region CONSTANTS
        private static readonly string AUDIO_DIR = "Audio/";
        private static readonly string MIXER_PATH = "Mastering/Master";
        /// <summary>
        /// Mixer group used when Play is given no group name and for select clicks.
        /// </summary>
        private static readonly string SFX_MIXER_NAME = "UI";
        private static readonly string ENVIRONMENTAL_MIXER_NAME = "Misc";
        private static readonly string AMBIENCE_MIXER_NAME = "Segment Ambient";
        private static readonly string SFX_VOL = "SFXVolume";
        private static readonly string AMBIENT_VOL = "AmbientVolume";
        private static readonly int DEFAULT_PRIORITY = 8;
        private static readonly float DEFAULT_DELAY = 3f;
        #endregion
        
        
        private SFXSourcePool _factory;

        private AudioMixer _mixer;
        /// <summary>
        /// Holds the mixer snapshots that ChangeSnapshot transitions between.
        /// </summary>
        private readonly SnapshotList _snapshots;
        
        /// <summary>
        /// Collects the pause subscriptions made in Init.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();

        public SFXList SFXList { get; private set; }

        /// <summary>
        /// Long-lived sources spawned once in SetupAtmosphere and reused, unlike the per-call
        /// sources from Play.
        /// </summary>
        private AudioSource _atmosphereTrack, _terrorLoop, _wonderLoop;
        /// <summary>
        /// Read each frame by HandleTerrorSFX and HandleWonderSFX to choose between fading up and
        /// fading down.
        /// </summary>
        private bool terrorIsActive, wonderIsActive;

        private IPreferencesService _preferencesService;
        private readonly IGameState _gameState;

        private static SFXService instance = null;
        private AudioMixerGroup _masterOutput;
        private AudioMixerGroup _defaultOutput;

        /// <summary>
        /// Gets the output AudioMixerGroup of this AudioManager's mixer
        /// </summary>
        public AudioMixerGroup MasterOutput
        {
            get
            {
                // Unity's object truth test treats a destroyed group as missing too, so the lookup
                // runs again then.
                if(!_masterOutput)
                    _masterOutput = _mixer.outputAudioMixerGroup;
                
                return _masterOutput;
            }
        }
        
        /// <summary>
        /// Gets the output AudioMixerGroup matching the "Environmental" audio track
        /// </summary>
        public AudioMixerGroup DefaultOutput
        {
            get
            {
                if(!_defaultOutput)
                    _defaultOutput = _mixer.FindMatchingGroups("Environmental")[0];
                
                return _defaultOutput;
            }
        }

        /// <summary>
        /// Gets the currently active mixer object
        /// </summary>
        public AudioMixer Mixer => _mixer;

        public static SFXService Instance => instance;

        /// <summary>
        /// Set by PlaySelectSfx and cleared by SelectCooldownOver; while set, select clicks are
        /// dropped.
        /// </summary>
        bool _clickPlayedRecently;

        public SFXService(AudioMixer mixer, SnapshotList snapshots, SFXSourcePool factory, IPreferencesService preferencesService, SFXList sfxList, IGameState gameState)
        {
            _mixer = mixer;
            _snapshots = snapshots;
            _factory = factory;
            _preferencesService = preferencesService;
            SFXList = sfxList;
            _gameState = gameState;
            
            // Only the first instance becomes Instance; a later one logs an error but is still
            // built and spawns its own sources.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError(">1 SFXService created");
            }

            // Runs after SFXList is assigned, since it reads the terror and wonder clips from it.
            SetupAtmosphere();
        }
        
        public void Init()
        {
            
            // Pausing dips the environment snapshot and unpausing restores the default; nothing
            // subscribes until Init is called.
            _disposables.Add(_gameState.GamePaused.Where(x => x)
                .Subscribe(y => { ChangeSnapshot(SnapshotType.DipEnvironment); }));

            _disposables.Add(_gameState.GamePaused.Where(x => !x)
                .Subscribe(y => { ChangeSnapshot(SnapshotType.Default); }));

        }

        private void SetupAtmosphere()
        {
            _atmosphereTrack = _factory.Spawn();
            _atmosphereTrack.outputAudioMixerGroup = _mixer.FindMatchingGroups(AMBIENCE_MIXER_NAME).FirstOrDefault();
            _atmosphereTrack.loop = true;

            _terrorLoop = _factory.Spawn();
            _terrorLoop.clip = SFXList.TerrorLoop;
            _terrorLoop.loop = true;
            _terrorLoop.outputAudioMixerGroup = _mixer.FindMatchingGroups(ENVIRONMENTAL_MIXER_NAME).FirstOrDefault();
            
            _wonderLoop = _factory.Spawn();
            _wonderLoop.clip = SFXList.WonderLoop;
            _wonderLoop.loop = true;
            _wonderLoop.outputAudioMixerGroup = _mixer.FindMatchingGroups(ENVIRONMENTAL_MIXER_NAME).FirstOrDefault();
        }

        public AudioSource PlayRandom(AudioClip[] clips, bool loops = false)
        {
            int count = clips.Length;
            if (count == 0)
                return null;
            // The integer Range excludes its upper bound, so 3 clips give index 0, 1 or 2.
            int random = UnityEngine.Random.Range(0, count);
            return Play(clips[random], loops);
        }

        public AudioSource Play(AudioClip clip, bool loops = false, string mixer = "")
        {
            // An empty group name falls back to the UI group.
            if (mixer == string.Empty)
            {
                    mixer = SFX_MIXER_NAME;
            }

            AudioSource source = _factory.Spawn();
            source.clip = clip;
            source.outputAudioMixerGroup = _mixer.FindMatchingGroups(mixer).FirstOrDefault();
            source.Play();
            
            // The loops flag only decides whether a despawn is scheduled; source.loop is not set
            // here. A non-looping source returns to the pool after the clip's length in seconds,
            // while a looping one is left spawned for the caller.
            if (!loops)
                Observable.Timer(TimeSpan.FromSeconds(clip.length))
                    .Subscribe(_ => _factory.Despawn(source));
            
            return source;
        }

        /// <summary>
        /// Plays the sound with the associated SoundDefinition
        /// </summary>
        public AudioSource Play(SoundDefinition sound)
        {
            if(sound == null)
                return null;
            
            // PlayRandom returns null for an empty clip list, which this method passes on.
            AudioSource source = PlayRandom(sound.audioClips, sound.loops);
            if (!source)
            {
                return null;
            }
            // The definition's volume is stored in decibels and converted to the linear scale
            // AudioSource.volume uses.
            source.volume = AudioHelper.DecibelToLinear(sound.dBVolume);
            return source;
        }
        
        public AudioSource Play(SoundDefinition sound, string mixGroupOverride)
        {
            AudioSource source = Play(sound);

            if (!source)
                return null;
            
            // The group is reassigned after playback has started on the UI group chosen by Play.
            AudioHelper.AssignMixerGroup(source, mixGroupOverride);
            return source;
        }

        public void SetTerrorLoop(bool shouldPlay)
        {
            if (shouldPlay)
            {
                terrorIsActive = true;
                // A loop that is still playing, even mid fade-out, gets no second coroutine; the
                // running one sees the flag and turns back up.
                if (!_terrorLoop.isPlaying)
                    Observable.FromCoroutine(HandleTerrorSFX).Subscribe();
            }
            else
            {
                // Clearing the flag makes the running coroutine fade the loop down.
                terrorIsActive = false;
            }
        }

        public void SetWonderLoop(bool shouldPlay)
        {
            if (shouldPlay)
            {
                wonderIsActive = true;
                if (!_wonderLoop.isPlaying)
                    Observable.FromCoroutine(HandleWonderSFX).Subscribe();
            }
            else
            {
                wonderIsActive = false;
            }
        }

        /// <summary>
        /// Sets the current background noise. This will not restart with a duplicate call. Plays the background noise by default.
        /// </summary>
        public void SetAtmosphere(AudioClip clip, float volume = 1f)
        {
            //bail if this is already assigned and playing.
            if (_atmosphereTrack.clip == clip)
                return;
            _atmosphereTrack.clip = clip;
            if (!_atmosphereTrack.isPlaying)
                _atmosphereTrack.Play();
            _atmosphereTrack.volume = volume;
        }
        
        public void StartAndFadeIn(AudioSource source, float fadeTime)
        {
            if (!source.isPlaying)
            {
                source.Play();
                // Does nothing for a source already playing; otherwise the fade always starts from
                // 0 and ends at full volume.
                Observable.FromCoroutine(() => FadeInSFX(source, fadeTime)).Subscribe();
            }
        }
        
        public void Stop(AudioSource source, float fadeTime)
        {
            if (source.isPlaying)
            {
                // The source is stopped after the fade but not despawned.
                Observable.FromCoroutine(() => FadeOutSFX(source, fadeTime)).Subscribe();
            }
        }
        
        public void StopAtmosphere(float fadeTime = 0)
        {
            if (_atmosphereTrack.isPlaying)
            {
                Observable.FromCoroutine(() => FadeOutAtmosphere(fadeTime)).Subscribe();
            }
        }

        public void SetVolume(float percent)
        {
            _mixer.SetFloat(SFX_VOL, AudioHelper.LinearToDecibel(percent));
        }

        public void SetAndSaveVolume(float percent)
        {
            _mixer.SetFloat(SFX_VOL, AudioHelper.LinearToDecibel(percent));
            _preferencesService.SFXVol = percent;
        }
        
        public void SetAndSaveEnviromentVolume(float percent)
        {
            // Ambience has its own mixer parameter and preference, separate from the SFX volume.
            _mixer.SetFloat(AMBIENT_VOL, AudioHelper.LinearToDecibel(percent));
            _preferencesService.EnviromentVol = percent;
        }

        public float CurrentVolume()
        {
            float audioMixerVolume;
            // Reports only the SFX parameter; the ambient volume is not read here.
            _mixer.GetFloat(SFX_VOL, out audioMixerVolume);
            audioMixerVolume = AudioHelper.DecibelToLinear(audioMixerVolume);
            return audioMixerVolume;
        }

        public void ChangeSnapshot(SnapshotType type)
        {
            // Every transition takes 0.2 s; any other snapshot type is ignored.
            switch (type)
            {
                case SnapshotType.Default:
                    _snapshots.Default.TransitionTo(0.2f);
                    break;
                case SnapshotType.DipEnvironment:
                    _snapshots.DipEnvironment.TransitionTo(0.2f);
                    break;
                case SnapshotType.DipLoading:
                    _snapshots.DipLoading.TransitionTo(0.2f);
                    break;
                default:
                    break;
            }
        }

        private IEnumerator FadeOutAtmosphere(float fadetime)
        {
            float wait = 0f;
            // Fades from the current volume, so a track set quieter by SetAtmosphere fades from
            // that level.
            float initialVolume = _atmosphereTrack.volume;
            while (wait < fadetime)
            {
                // Each frame advances by the scaled fixed timestep; a fade time of 0 skips the
                // loop and stops at once.
                wait += Time.fixedDeltaTime;
                _atmosphereTrack.volume = Mathf.Lerp(initialVolume, 0, wait / (fadetime));
                yield return null;
            }
            _atmosphereTrack.Stop();
        }
        
        private IEnumerator FadeOutSFX(AudioSource source, float fadetime)
        {
            float wait = 0f;
            float startVolume = source.volume;
            while (wait < fadetime)
            {
                wait += Time.fixedDeltaTime;
                source.volume = Mathf.Lerp(startVolume, 0, wait / (fadetime));
                yield return null;
            }
            source.Stop();
        }
        
        /// <summary>
        /// Also used with the default end volume of 1, so the faded source ends at full volume.
        /// </summary>
        private IEnumerator FadeInSFX(AudioSource source, float fadetime, float endVolume = 1f)
        {
            float wait = 0f;
            source.volume = 0f;
            while (wait < fadetime)
            {
                wait += Time.fixedDeltaTime;
                source.volume = Mathf.Lerp(0, endVolume, wait / (fadetime));
                yield return null;
            }
        }

        private IEnumerator HandleTerrorSFX()
        {
            float terrorVolume = AudioHelper.DecibelToLinear(SFXList.TerrorLoopVolumedB);
            _terrorLoop.volume = 0f;
            // Full volume is reached over 5 units of accumulated fixed timestep: for a target of
            // 0.5 and a 0.02 s step each frame adds 0.002, which takes 250 frames.
            float fadeDelta = terrorVolume / 5f;
            _terrorLoop.Play();
            while (_terrorLoop.volume >= 0f)
            {
                // The direction follows terrorIsActive every frame, and the cap below keeps the
                // rise from passing the target.
                _terrorLoop.volume += Time.fixedDeltaTime * fadeDelta * (terrorIsActive ? 1 : -1);
                if(_terrorLoop.volume > terrorVolume)
                    _terrorLoop.volume = terrorVolume;
                yield return null;
            }
            _terrorLoop.volume = 0f;
            _terrorLoop.Stop();
        }
        
        
        private IEnumerator HandleWonderSFX()
        {
            float wonderVolume = AudioHelper.DecibelToLinear(SFXList.WonderLoopVolumedB);
            _wonderLoop.volume = 0f;
            // Same stepping as the terror loop, driven by wonderIsActive.
            float fadeDelta = wonderVolume / 5f;
            _wonderLoop.Play();
            while (_wonderLoop.volume >= 0f)
            {
                _wonderLoop.volume += Time.fixedDeltaTime * fadeDelta * (wonderIsActive ? 1 : -1);
                if(_wonderLoop.volume > wonderVolume)
                    _wonderLoop.volume = wonderVolume;
                yield return null;
            }
            _wonderLoop.volume = 0f;
            _wonderLoop.Stop();
        }

        public AudioSource PlaySelectSfx(AudioClip clip, bool loops = false)
        {
            // A click during the cooldown is dropped and the caller gets null.
            if (_clickPlayedRecently)
                return null;

            AudioSource source = _factory.Spawn();
            source.clip = clip;
            source.outputAudioMixerGroup = _mixer.FindMatchingGroups(SFX_MIXER_NAME).FirstOrDefault();
            source.Play();
            
            if (!loops)
                Observable.TimerFrame(Mathf.RoundToInt(clip.length * 100), FrameCountType.Update)
                    .Subscribe(_ => _factory.Despawn(source));
            
            _clickPlayedRecently = true;
            // Starts the 0.4 s cooldown that keeps repeated select clicks from stacking.
            Observable.Timer(System.TimeSpan.FromSeconds(0.4f)).Subscribe(x => SelectCooldownOver());
            
            return source;
        }

        private void SelectCooldownOver()
        {
            // While the game is fading the cooldown is renewed in 0.4 s steps, so clicks stay
            // suppressed for the whole fade.
            if (_gameState.Fading)
            {
                Observable.Timer(System.TimeSpan.FromSeconds(0.4f)).Subscribe(x => SelectCooldownOver());
            }
            else
            {
                _clickPlayedRecently = false;
            }
        }
    }
}
