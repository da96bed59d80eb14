/*
 * Drives background music through one pooled AudioSource and one coroutine slot (_queueRoutine)
 * that each new request stops and replaces. QueueMusic starts a track only when nothing is playing
 * and the delay timer has run out, while PlayInterrupt fades the current track out and then hands
 * the new one to the same StartQueue routine. Queue.Current and Queue.IsPlaying are the shared
 * state: the coroutines set them, Update writes progress into Queue, and the guards read them.
 * Changes to the character's Terror and Nightmares qualities switch terror music on and off
 * against a configured threshold.
 */
using System;
using System.Collections;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Skyless.Assets.Code.Skyless.Audio.Classes;
using Skyless.Assets.Code.Skyless.Audio.Helpers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Pools;
using Skyless.Assets.Code.Skyless.Audio.ScriptableObjects;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UnityEngine;
using UnityEngine.Audio;
using UniRx;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Audio.Services
{
    public class MusicService : MonoBehaviour, IMusicService, IAffectsVolume
    {
        public float DEFAULT_DELAY = 0f;
        
        [Inject]
        private readonly ILogger _logger;
        
        [Inject]
        private MusicSourcePool _factory;

        public AudioMixer Mixer;
        /// <summary>
        /// Concatenated with AUDIO_DIR to form the Resources path that TrackListing loads.
        /// </summary>
        public string AUDIO_DIR = "Audio/";
        public string MIXER_PATH = "Mastering/Master";
        public string TRACKLIST = "MusicTracklist";
        
        /// <summary>
        /// The single source every track, fade and interrupt acts on; it is spawned once in
        /// Initialize.
        /// </summary>
        private AudioSource _musicTrack;
        private MusicTracks _trackListing;
        
        public string MUSIC_MIXER_NAME = "Music";
        public string MUSIC_VOL = "MusicVolume";
        
        public bool LoopMusic = false;

        [Space]
        public int DEFAULT_PRIORITY = 8;
        public float DEFAULT_FADEOUT = 2;

        private IDisposable _musicQueued;
        /// <summary>
        /// Holds whichever queue or fade-and-play coroutine is current, so the next request can
        /// stop it before starting its own.
        /// </summary>
        private Coroutine _queueRoutine;

        public MusicQueue Queue = null;
    #region Dependencies
        [Inject]
        private IPreferencesService _preferencesService;

        [Inject] private readonly ICharacterService _characterService;
        [Inject] private readonly ICharacterObservable _characterObservable;
        [Inject] private readonly IWellKnownQualityProvider _wkqp;
        [Inject] private readonly ISFXService _sfxService;
        [Inject] private readonly IWorldDataRepository _wdr;
        [Inject] private readonly IConfiguration _config;
        [Inject] private readonly IGameState _gameState;

        #endregion
        /// <summary>
        /// True from TriggerTerrorMusic until one of the stop paths clears it; CheckTerror branches
        /// on it to decide between starting and stopping.
        /// </summary>
        private bool _terrorMusicPlaying;
        /// <summary>
        /// Counts down in unscaled seconds; while above zero, QueueMusic drops requests.
        /// </summary>
        public float _musicDelayTimer = 0f;
        private void Update()
        {
            // Unscaled time keeps the countdown running while the game's time scale is changed.
            if (_musicDelayTimer > 0f)
            {
                _musicDelayTimer -= Time.unscaledDeltaTime;
            }
            
            if (_musicTrack.clip != null)
            {
                // Progress is the played fraction, e.g. 30 s into a 120 s clip gives 0.25; with no
                // clip it is reported as 0.
                Queue.Progress = _musicTrack.time / _musicTrack.clip.length;
            }
            else
            {
                Queue.Progress = 0;
            }
        }

        /// <summary>
        /// Loaded lazily and cached through the ??= pattern; if the load returns null it is
        /// attempted again on the next access.
        /// </summary>
        public MusicTracks TrackListing =>
            _trackListing = _trackListing ?? Resources.Load<MusicTracks>(AUDIO_DIR + TRACKLIST);
        
        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// The source must exist before any subscription can fire, since the terror handlers end up
        /// driving _musicTrack.
        /// </summary>
        private void Initialize()
        {
            _musicTrack = InitAudioSource();
            SetupTerrorObservables();
            Queue.Reset();
        }

        /// <summary>
        /// A Nightmares change may cut terror music with a spike sound, and a Terror change
        /// re-evaluates the threshold.
        /// </summary>
        private void SetupTerrorObservables()
        {
            _characterObservable.WhenQualityLevelChange
                .Where(x => x.AssociatedQuality == _wkqp.Nightmares()).Subscribe(x =>
                {
                    StopAndTickOverMusic();
                });
            _characterObservable.WhenQualityLevelChange
                .Where(x => x.AssociatedQuality == _wkqp.Terror()).Subscribe(x =>
                {
                    CheckTerror();
                });
        }
        
        public void ResetTimer()
        {
            _musicDelayTimer = 0f;
        }
        
        /// <summary>
        /// Example with a threshold of 5: Terror rising to 6 while no terror music plays starts it;
        /// Terror later falling to 4 while it plays schedules a stop.
        /// </summary>
        private void CheckTerror()
        {
            if (_terrorMusicPlaying)
            {
                if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wkqp.Terror()) <
                    _config.TerrorMusicThreshold)
                {
                    // The stop is deferred by 60 frames; StopTerrorMusic rechecks the flag, so a
                    // stop that another path already performed becomes a no-op.
                    Observable.TimerFrame(60).Subscribe(_ =>
                    {
                        StopTerrorMusic();
                    });
                }
            }
            else
            {
                if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wkqp.Terror()) >=
                    _config.TerrorMusicThreshold)
                {
                    TriggerTerrorMusic();
                }
            }
        }

        private void TriggerTerrorMusic()
        {
            // The track is chosen from the Nightmares level, not from Terror, and PlayInterrupt
            // fades out whatever was playing first.
            var track = GetTerrorTrack(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wkqp.Nightmares()));
            PlayInterrupt(track, true);
            _terrorMusicPlaying = true;
        }

        private void StopTerrorMusic()
        {
            // Guards against the deferred call from CheckTerror arriving after the music was
            // already stopped.
            if (!_terrorMusicPlaying)
                return;
            StopMusic(3f);
            
            _terrorMusicPlaying = false;
        }

        private void StopAndTickOverMusic()
        {
            // Acts only when terror music is playing and Terror is still at or above the
            // threshold; otherwise the change is ignored. Once the flag is cleared, the next
            // Terror change that still meets the threshold takes CheckTerror's trigger path, which
            // picks the track again from the current Nightmares level.
            if (!_terrorMusicPlaying ||
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wkqp.Terror()) <
                _config.TerrorMusicThreshold)
                return;
            _sfxService.Play(_sfxService.SFXList.TerrorSpike);
            if(_terrorMusicPlaying)
                StopMusic(3f);

            _terrorMusicPlaying = false;
        }

        /// <summary>
        /// Levels 1 to 5 map to their own clip; any other value, such as 0 or 7, falls back to
        /// Terror1.
        /// </summary>
        private AudioClip GetTerrorTrack(int condition) =>
            condition switch
            {
                1 => TrackListing.Terror1,
                2 => TrackListing.Terror2,
                3 => TrackListing.Terror3,
                4 => TrackListing.Terror4,
                5 => TrackListing.Terror5,
                _ => TrackListing.Terror1,
            };

        private AudioClip GetCurrentLocationMusic()
        {
            // Looks up the scene of the character's current world segment and returns the music
            // set on its scene data.
            Segment segment = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment();
            SceneData sceneData = _wdr.GetScene(segment.SkylessScene);
            return sceneData.Music;
        }
        
        /// <summary>
        /// Set up a basic music interface
        /// </summary>
        private AudioSource InitAudioSource()
        {
            AudioSource source = _factory.Spawn();
            // FirstOrDefault leaves the output group null when no mixer group matches the name.
            source.outputAudioMixerGroup = Mixer.FindMatchingGroups(MUSIC_MIXER_NAME).FirstOrDefault();
            source.spatialBlend = 0; //2D
            source.bypassEffects = true;
            // Looping is set per track in StartQueue, so the source itself starts non-looping.
            source.loop = false;
            source.playOnAwake = false;
            return source;
        }

        /// <summary>
        /// Play music with the default priority and delay if nothing is playing
        /// </summary>
        public void QueueMusic(AudioClip clip, bool forceLoop = false)
        {
            QueueMusic(clip, DEFAULT_PRIORITY, DEFAULT_DELAY, forceLoop);
        }

        /// <summary>
        /// Play a music clip after a set delay, if nothing is playing and the delay timer has run out
        /// </summary>
        public void QueueMusic(AudioClip clip, int priority, float delay, bool forceLoop = false)
        {
            if (clip == null)
                return;
            // A request that arrives while music plays or during the delay is dropped, not stored
            // for later.
            if (!Queue.IsPlaying && _musicDelayTimer <= 0f)
            {
                // Re-arming the timer here means, for a MusicDelayTime of 30, that further
                // QueueMusic calls are ignored for 30 unscaled seconds after this one starts.
                _musicDelayTimer = _config.MusicDelayTime;
                Queue.Current = new AudioTrack(clip, priority, delay, forceLoop);
                if (_queueRoutine != null)
                    StopCoroutine(_queueRoutine);
                _queueRoutine = StartCoroutine(StartQueue());
            }
        }

        /// <summary>
        /// Plays Queue.Current on the shared source and keeps Queue.IsPlaying in step with it.
        /// </summary>
        private IEnumerator StartQueue()
        {
            if (Queue.Current == null)
                yield break;
            
            _musicTrack.clip = Queue.Current.Track;
            _musicTrack.loop = Queue.Current.Loops;
            // Volume is reset because the fade coroutines leave the source at 0.
            _musicTrack.volume = 1;

            // WaitForSeconds uses scaled time, unlike the delay timer in Update.
            yield return new WaitForSeconds(Queue.Current.Delay);
            _musicTrack.Play();
            Queue.IsPlaying = true;
            if (!Queue.Current.Loops)
            {
                // A non-looping track counts as finished at 99% of its length; a looping track
                // leaves IsPlaying true until a fade stops it.
                while (_musicTrack.time / _musicTrack.clip.length < 0.99f)
                {
                    yield return null;
                }

                Queue.IsPlaying = false;
            }
        }
        
        /// <summary>
        /// Interrupt the current queue, and play this.
        /// </summary>
        public void PlayInterrupt(AudioClip clip, bool forceLoop = true)
        {
            PlayInterrupt(clip, DEFAULT_PRIORITY, DEFAULT_FADEOUT, 0, forceLoop);
        }
        
        public void PlayInterrupt(AudioClip clip, int priority, float fadeout, float delay, bool forceLoop = false)
        {
            //if this clip is already playing, ignore the call.
            if (Queue.Current != null && Queue.Current.Track != null && Queue.Current.Track == clip && Queue.IsPlaying)
                return;
            
            // The new track is only stored in Queue.Current after the fade-out, so the duplicate
            // check above keeps seeing the old track until then.
            AudioTrack newTrack = new AudioTrack(clip, priority, delay, forceLoop);
            if (_queueRoutine != null)
                StopCoroutine(_queueRoutine);
            // The short overload passes DEFAULT_FADEOUT (2 s) and no delay.
            _queueRoutine = StartCoroutine(FadeOutAndPlay(fadeout, newTrack));
        }
        
        public void StopMusic(float fadeTime = 0f)
        {
            if (_queueRoutine != null)
                StopCoroutine(_queueRoutine);
            // The fade coroutine is not stored in _queueRoutine, so later calls that stop
            // _queueRoutine leave it running.
            StartCoroutine(FadeOutMusic(fadeTime));
        }

        /// <summary>
        /// Resume the queue, if nothing is playing, otherwise, do nothing
        /// </summary>
        public void PlayQueued()
        {
            if (_musicTrack.isPlaying)
                return;
            // Replays Queue.Current from the start of StartQueue, including its delay.
            _queueRoutine = StartCoroutine(StartQueue());
        }

        /// <summary>
        /// The lerp always starts from full volume, and each frame advances wait by the fixed
        /// unscaled timestep: with a 3 s fade and a 0.02 s step the loop runs 150 frames. A fade
        /// time of 0 skips the loop and stops at once.
        /// </summary>
        private IEnumerator FadeOutMusic(float fadetime)
        {
            float wait = 0f;
            while (wait < fadetime)
            {
                wait += Time.fixedUnscaledDeltaTime;
                _musicTrack.volume = Mathf.Lerp(1, 0, wait / (fadetime));
                yield return null;
            }
            _musicTrack.Stop();
            Queue.IsPlaying = false;
        }
        
        private IEnumerator FadeOutAndPlay(float fadetime, AudioTrack track)
        {
            float wait = 0f;
            while (wait < fadetime)
            {
                wait += Time.fixedUnscaledDeltaTime;
                _musicTrack.volume = Mathf.Lerp(1, 0, wait / (fadetime));
                yield return null;
            }
            _musicTrack.Stop();
            Queue.IsPlaying = false;
            Queue.Current = track;
            // StartQueue becomes the new _queueRoutine, so a later interrupt can still cancel it.
            _queueRoutine = StartCoroutine(StartQueue());
        }

        public void SetVolume(float percent)
        {
            // Converts the linear fraction to decibels for the exposed MUSIC_VOL mixer parameter.
            Mixer.SetFloat(MUSIC_VOL, AudioHelper.LinearToDecibel(percent));
        }

        public void SetAndSaveVolume(float percent)
        {
            Mixer.SetFloat(MUSIC_VOL, AudioHelper.LinearToDecibel(percent));
            // The saved preference is the linear fraction, not the decibel value.
            _preferencesService.MusicVol = percent;
        }

        public float CurrentVolume()
        {
            float audioMixerVolume;
            Mixer.GetFloat(MUSIC_VOL, out audioMixerVolume);
            // Reads the mixer parameter back in decibels and converts it to the linear scale
            // SetVolume accepts.
            audioMixerVolume = AudioHelper.DecibelToLinear(audioMixerVolume);
            return audioMixerVolume;
        }

        public void ToggleLoop(bool shouldLoop)
        {
            LoopMusic = shouldLoop;
            // Persisted as 1 for true and 0 for false.
            _preferencesService.MusicLoop = Convert.ToInt32(shouldLoop);
        }
    }
}
