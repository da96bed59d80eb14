/*
 * A scene landmark the player can trigger and interact with. Entering its 2D trigger marks it
 * discovered and registers it with the available-discoveries service under its storylet id, and
 * leaving unregisters it. Init must run before use: it can override the storylet id, and for Loot
 * discoveries it starts a tick counter and a coroutine that destroy the object once its time runs
 * out or the player moves beyond the configured spawn distance. All subscriptions go into one list
 * that OnDestroy disposes. Dockable discoveries hand their dock object, animator and clip to the
 * player actor for docking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Art.Managers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Audio.Managers;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Enums;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class DiscoveryBehaviour : LandmarkBehaviour
    {
        /// <summary>
        /// Lets a designer override the sound picked from the interaction type; Default falls
        /// through to that choice, and None makes GetInteractionSound return null.
        /// </summary>
        public enum DiscoveryInteractionSoundType
        {
            Default,
            None,
            Mine,
            Harvest,
            Assay
        }
        
        // Injects
        [Inject] private IAvailableDiscoveries _availableDiscoveries;
        [Inject] private ILocomotiveService _locomotiveService;
        [Inject] private IConfiguration _config;
        [Inject] private IGameState _gameState;
        [Inject] private ITime _time;
        [Inject] private global::Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger _logger;
        [Inject] private IChartController _chartController;
        [Inject] private ISFXService _sfxService;
        
        // properties
        public List<AwardGroup> AwardQualities = new List<AwardGroup>();
        /// <summary>
        /// Chooses the default interaction sound, and when it is Loot, Init turns on the despawn
        /// timer and coroutine.
        /// </summary>
        public DiscoveryInteraction.Type InteractionType;
        [Header("How long before the discovery will depsawn")]
        public int TimeToDespawn;
        /// <summary>
        /// -1 means none assigned; Init keeps the current value when it is passed -1.
        /// </summary>
        public int StoryletId = - 1;
        /// <summary>
        /// An insistent discovery calls InteractWith as soon as the player enters the trigger,
        /// without waiting for input.
        /// </summary>
        public bool InsistentDiscovery;
        private bool _playerInCollider;
        /// <summary>
        /// Holds every subscription Init makes; OnDestroy disposes them all and replaces the list
        /// with an empty one.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Counts completed 60-tick buffers since Init, not seconds.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Keeps the ShouldDespawn loop running; cleared as soon as either despawn condition is
        /// met.
        /// </summary>
        private bool _waiting;
        /// <summary>
        /// Lets DestroyOnReturnToTitleScreen skip objects already destroyed through
        /// HandleDestruction or OnDestroy.
        /// </summary>
        private bool _hasBeenDestroyed;
        public string WarpGateTo = string.Empty;
        public int placementRadius = 100;

        public bool rotate = true;

        //-----------------AUDIO-----------------//
        [Header("Audio")]
        [Tooltip("If set to Default, the interaction sound played will be selected base on the interaction type (Loot, Break OPen etc). This setting allows that sound to be overridden if necessary")] 
        public DiscoveryInteractionSoundType InteractionSoundOverride;
        
        //--------------Preolayer Effects---------------//
        [BoxGroup("Pre-Content QEffect")] public List<EditableQualityRequirement> PreContentEffects = new List<EditableQualityRequirement>();
        public List<EditableQualityRequirement> qualityRequirements;
        
        [Space(10f)]
        [Header("Dockable Discoveries must have these properties assigned")]
        public bool IsDockableDiscovery;
        public GameObject Dock;
        public Animator DockAnimator;
        public RandomClip DockAudioClip;
        
        [Space(10f)]
        public bool Persists;

        public bool MultipleInteractions;
        /// <summary>
        /// Once set, while MultipleInteractions is false, later trigger entries still mark the
        /// discovery as discovered but no longer register it for interaction.
        /// </summary>
        [HideInInspector] public bool BeenUsed;
        [HideInInspector] public bool TransientFound;
        [HideInInspector] public bool Transient;

        IDisposable _disposable;
        
        public SceneBehaviour SceneBehaviour;

        /// <summary>
        /// Managers responsible for receiving messages from the Behaviour and managing animation/audio
        /// </summary>
        public DiscoveryAnimationManager AnimationManager;
        public DiscoveryAudioManager AudioManager;

        /// <summary>
        /// Resets per-spawn state. Calling it again adds another title-screen subscription and, for
        /// Loot, another tick subscription and despawn coroutine.
        /// </summary>
        public void Init(int storyletId = -1)
        {
            _hasBeenDestroyed = false;

            if (storyletId != -1)
            {
                StoryletId = storyletId;
            }

            _timer = 0;
            _waiting = false;
            if (InteractionType == DiscoveryInteraction.Type.Loot)
            {
                _waiting = true;

                // Buffer(60) emits once per 60 ticks, so _timer rises by one every 60 ticks.
                _disposables.Add(
                    _time.WhenTicks.Buffer(60).Subscribe(x =>
                    {
                        TimeIncrement();
                    }));
                StartCoroutine(ShouldDespawn());                
            }
            
            // The Where filter passes only true values, so the object is destroyed only when the
            // game is actually returning to the title screen.
            _disposables.Add(
                _gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y =>
                {
                    DestroyOnReturnToTitleScreen();
                }));
        }

        void DestroyOnReturnToTitleScreen()
        {
            if (!_hasBeenDestroyed)
            {
                HandleDestruction();
            }
        }
        
        void TimeIncrement()
        {
            _timer += 1;
        }

        public string InteractVerb;
        
        /// <summary>
        /// The interaction prompt is updated with the callback first, so it changes even when dock
        /// properties are missing; docking is prepared only when Dock, DockAnimator and
        /// DockAudioClip are all assigned.
        /// </summary>
        public void DockAtDiscovery(Action callback)
        {
            if (IsDockableDiscovery)
            {
                _locomotiveService.PlayerActor.UpateInteractionPrompt(callback);
                if (DockAnimator == null || DockAudioClip == null || Dock == null)
                {
                    Debug.Log("Warning! Transit Dock missing properties");
                    return;
                }
                else
                    _locomotiveService.PlayerActor.PrepareToDockAtDiscovery(DockAnimator, DockAudioClip, Dock);
            }
        }

        /// <summary>
        /// Clears the animator's Docking flag and plays a random dock clip; this uses DockAnimator
        /// and DockAudioClip directly, so both must be assigned on dockable discoveries.
        /// </summary>
        public void UndockFromDiscovery()
        {
            if (IsDockableDiscovery)
            {
                _locomotiveService.PlayerActor.SetAsUndocked();
                DockAnimator.SetBool("Docking", false);
                DockAudioClip.PlayRandom();
            }
        }
        
        /// <summary>
        /// Discovery is marked on every player entry, even after use; registration for interaction
        /// happens only while unused or when multiple interactions are allowed.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D col)
        {
            if (TagHelpers.HasTag(col.gameObject, TagName.Player))
            {
                Discovered();
                if (!BeenUsed || MultipleInteractions)
                {
                    _playerInCollider = true;
                    _availableDiscoveries.AddDiscovery(StoryletId, this);

                    if (InsistentDiscovery)
                    {
                        _availableDiscoveries.InteractWith();
                    }
                }
            }
        }

        public void OnTriggerExit2D(Collider2D col)
        {
            if (TagHelpers.HasTag(col.gameObject, TagName.Player))
            {
                _playerInCollider = false;
                // Removal keys on this behaviour paired with its storylet id, so StoryletId should
                // stay the same while the player is inside.
                _availableDiscoveries.RemoveDiscovery(new KeyValuePair<DiscoveryBehaviour, int>(this, StoryletId));
            }
        }

        /// <summary>
        /// SetValueAndForceNotify pushes the change to subscribers, and the guard keeps repeat
        /// entries from notifying them again.
        /// </summary>
        public void Discovered()
        {
            if (!IsDiscovered.Value)
            {
                IsDiscovered.SetValueAndForceNotify(true);
            }
        }
        
        public void PlayInteractionSound()
        {
            _sfxService.Play(GetInteractionSound());
        }
        
        /// <summary>
        /// Assay maps to the same DefaultInteract sound as the generic fallback.
        /// </summary>
        private SoundDefinition GetInteractionSound()
        {
            switch(InteractionSoundOverride)
            {
                case DiscoveryInteractionSoundType.None:
                    return null;
                case DiscoveryInteractionSoundType.Assay:
                    return _sfxService.SFXList.DefaultInteract;
                case DiscoveryInteractionSoundType.Mine:
                    return _sfxService.SFXList.InteractMine;
                case DiscoveryInteractionSoundType.Harvest:
                    return _sfxService.SFXList.InteractHarvest;
                default:
                  return GetDefaultInteractionSound();
            }
        }

        /// <summary>
        /// Interaction types without their own case here also get DefaultInteract.
        /// </summary>
        private SoundDefinition GetDefaultInteractionSound()
        {
            switch(InteractionType)
            {
                case DiscoveryInteraction.Type.BreakOpen:
                    return _sfxService.SFXList.DefaultBreakOpen;
                case DiscoveryInteraction.Type.Interact:
                    return _sfxService.SFXList.DefaultInteract;
                case DiscoveryInteraction.Type.Loot:
                    return _sfxService.SFXList.DefaultLoot;
                case DiscoveryInteraction.Type.SmashThrough:
                    return _sfxService.SFXList.DefaultSmashThrough;
                default:
                    return _sfxService.SFXList.DefaultInteract;
            }
        }

        /// <summary>
        /// Clears the chart's transient entry before destroying. In the editor the object is
        /// removed at once with DestroyImmediate; in a build, Destroy removes it at the end of the
        /// frame.
        /// </summary>
        public void HandleDestruction()
        {
            _chartController.ScoutClearTransient(this);

            _hasBeenDestroyed = true;

            if (Application.isEditor)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Runs on every destruction path, HandleDestruction included, so ScoutClearTransient can
        /// be called twice for one object.
        /// </summary>
        private void OnDestroy()
        {
            _chartController.ScoutClearTransient(this);

            _hasBeenDestroyed = true;
            
            if(_disposables.Count > 0)
            {
                _disposables.ForEach(x => { x.Dispose(); });
            }
            
            _disposables = new List<IDisposable>();
        }
        
        /// <summary>
        /// Checks every 0.2 seconds while _waiting. Once the tick timer reaches TimeToDespawn
        /// (unless it is -1), or the player is at least SpawnDistance away, _waiting is cleared,
        /// the loop ends after the current wait, and HandleDestruction runs. For example,
        /// TimeToDespawn 5 triggers after 300 ticks.
        /// </summary>
        private IEnumerator ShouldDespawn()
        {
            while(_waiting)
            {
                if(_gameState.TimeStopped)
                {
                    yield return null;
                }

                if(_timer >= TimeToDespawn && TimeToDespawn != -1)
                {
                    _waiting = false;
                    yield return null;
                }
                
                //distance between the discovery and the player
                float distanceFromPlayer = Vector2.Distance(transform.position, _locomotiveService.PlayerTransform.position);

                if(distanceFromPlayer >= _config.SpawnDistance)
                {
                    _waiting = false;
                    yield return null;
                }

                yield return new WaitForSeconds(0.2f);
            }
            
            HandleDestruction();
        }
    }
}
