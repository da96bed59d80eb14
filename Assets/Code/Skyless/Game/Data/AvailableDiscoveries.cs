/*
 * Tracks the discoveries the player can currently reach and turns an interact press into their
 * effects. Callers add and remove (behaviour, storylet id) pairs, and the newest pair drives the
 * on-screen prompt, which lists unmet quality requirements and is locked while any remain.
 * InteractWith checks game state and requirements on that newest pair and applies pre-content
 * quality levels. It then reaches ApplyEffects directly, through a harvest animation callback, or
 * after the dock animation, and dockable discoveries also toggle docking. ApplyEffects opens a
 * storylet, awards a weighted random group of qualities, agents and a message, or both.
 * CanInteract latches the key so that one hold gives one interaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Messages;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Skyless.Assets.Code.Skyless.UI.Enums;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UniRx;
using UnityEngine;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;
using Object = UnityEngine.Object;
using Quality = Priderel.Core.Quality;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public class AvailableDiscoveries : IAvailableDiscoveries
    {
        /// <summary>
        /// Pairs of discovery behaviour and storylet id, kept in the order they were added; the
        /// last entry is the one the prompt shows and InteractWith acts on.
        /// </summary>
        public List<KeyValuePair<DiscoveryBehaviour, int>> Discoveries;

        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        private readonly IStoryletController _storyletController;

        private readonly IInteractionPrompt _interactionPrompt;

        private readonly ICharacterService _characterService;

        private readonly IEventRepository _eventRepository;

        private readonly IPlayerInput _playerInput;

        private readonly IGameState _gameState;

        private readonly ILogger _logger;

        private readonly IQualityRepository _qualityRepository;

        private readonly IStoryFormatter _storyFormatter;

        private readonly ILocomotiveService _locomotiveService;

        private readonly IRandomUtility _randomUtility;

        private readonly IChartController _chartController;

        private readonly IConfiguration _configuration;

        private readonly IAgentService _agentService;

        private readonly IOnScreenMessageService _onScreenMessageService;
        
        /// <summary>
        /// Zenject fills this field by field injection after the constructor has run, so it cannot
        /// be used inside the constructor.
        /// </summary>
        [Inject] private ISFXService _sfxService;
        
        /// <summary>
        /// The latch for CanInteract: it is true from the call that accepted a press until a call
        /// reports that the key was released.
        /// </summary>
        private bool _keyDown;
        
        /// <summary>
        /// InteractWith sets this to the newest discovery once the state and emptiness checks pass,
        /// even when that discovery's requirements then fail.
        /// </summary>
        private DiscoveryBehaviour _currentDiscoveryBehaviour;
        
        public AvailableDiscoveries(IWellKnownQualityProvider wellKnownQualityProvider, 
            IStoryletController storyletController, IPlayerInput playerInput, IInteractionPrompt interactionPrompt,
            ICharacterService characterService, IEventRepository eventRepository, IGameState gameState, ILogger logger,
            IQualityRepository qualityRepository, IStoryFormatter storyFormatter, ILocomotiveService locomotiveService,
            IRandomUtility randomUtility, IAgentService agentService, IOnScreenMessageService onScreenMessageService,
            IChartController chartController, IConfiguration configuration)
        {
            Discoveries = new List<KeyValuePair<DiscoveryBehaviour, int>>();

            _qualityRepository = qualityRepository;
            _storyFormatter = storyFormatter;
            _locomotiveService = locomotiveService;
            _randomUtility = randomUtility;
            _chartController = chartController;
            _configuration = configuration;
            _agentService = agentService;
            _onScreenMessageService = onScreenMessageService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _storyletController = storyletController;
            _playerInput = playerInput;
            _interactionPrompt = interactionPrompt;
            _characterService = characterService;
            _eventRepository = eventRepository;
            _gameState = gameState;
            _logger = logger;
        }

        /// <summary>
        /// Exposes the same list instance as the public field; the setter replaces the whole list.
        /// </summary>
        List<KeyValuePair<DiscoveryBehaviour, int>> IAvailableDiscoveries.Discoveries
        {
            get { return Discoveries; }
            set { Discoveries = value; }
        }

        public DiscoveryBehaviour GetCurrentDiscoveryBehaviour()
        {
            return _currentDiscoveryBehaviour;
        }
        
        public void ResetDiscoveries()
        {
            // Assigns a fresh list rather than clearing the old one, so a list obtained earlier
            // through the property keeps its entries; the prompt is then re-initialised.
            Discoveries = new List<KeyValuePair<DiscoveryBehaviour, int>>();  
            _interactionPrompt.Init();
        }
        
        public void ClearDiscoveries()
        {
            // Empties the existing list in place, so every holder of this instance sees it empty,
            // and hides the prompt.
            Discoveries.Clear();
            _interactionPrompt.Hide();
        }
        
        public bool CanInteract(bool keyReleased)
        {
            // Gives one accepted press per hold. A call with keyReleased false returns true once
            // and false after that. A call with keyReleased true returns false but reopens the
            // latch. For example, calls with false, false, true, false return true, false, false,
            // true.
            if (_keyDown)
            {
                if (keyReleased) _keyDown = false;
                return false;
            }

            _keyDown = true;

            return true;
        }

        public void SetKeyDownFalse()
        {
            _keyDown = false;
        }

        public bool CheckDiscoveryEventExists(int storyletId, DiscoveryBehaviour discBehaviour)
        {
            // Only the repository lookup decides the result: a null event for the id gives false.
            global::Priderel.Core.Event eventCheck = _eventRepository.Get(storyletId);

            if (eventCheck == null)
            {
                return false;
            }

            return true;
        }

        public void AddDiscovery(int storyletId, DiscoveryBehaviour discBehaviour)
        {
            // The behaviour is the key and the storylet id is the value, and the entry just added
            // becomes the current one for the prompt and for InteractWith.
            Discoveries.Add(new KeyValuePair<DiscoveryBehaviour, int>(discBehaviour, storyletId));

            var discovery = Discoveries.LastOrDefault();
            
            string playerInput = _playerInput.ReturnReadableKeyname(ControlOption.Interact);
            
            List<PossessionPresentation> requirements =
                new List<PossessionPresentation>();
            
            bool allrequirements = true;

            // Collects only the unmet requirements for the prompt; each converted requirement is
            // given its quality from the repository before it is checked against the current
            // character.
            foreach (var req in discBehaviour.qualityRequirements)
            {
                var qualityRequirement = req.AsQRequirement();
                qualityRequirement.AssociatedQuality = _qualityRepository.Get(req.QualityId);

                if (!qualityRequirement.SatifiesRequirements(_characterService.CurrentCharacter))
                {
                    allrequirements = false;
                    
                    // A stand-alone possession at the requirement's MinLevel lets the prompt show
                    // the needed level, with the quality name as its label.
                    var reqPossesion = new BaseQPossession();
                    reqPossesion.AssociatedQuality = qualityRequirement.AssociatedQuality;
                    reqPossesion.Level = req.MinLevel;
                    
                    var presentationPossession = new PossessionPresentation(reqPossesion, _characterService.CurrentCharacter, _storyFormatter);
                    presentationPossession.LevelDescription = reqPossesion.AssociatedQuality.Name;
            
                    requirements.Add(presentationPossession);
                }
            }

            string interactVerb = discovery.Key.InteractVerb;   
            
            // An empty verb falls back to the display name of the discovery's interaction type.
            if (interactVerb == string.Empty) interactVerb = DiscoveryInteraction.GetHumanReadableName(discovery.Key.InteractionType);

            // The prompt is locked whenever at least one requirement is unmet, and this call is
            // made even for insistent discoveries, which show no prompt text.
            _interactionPrompt.SetLocked(!allrequirements);

            // Insistent discoveries add no prompt; dockable ones always show a fixed Dock label
            // and ignore the verb.
            if (!discBehaviour.InsistentDiscovery)
            {
                if (discBehaviour.IsDockableDiscovery)
                {
                    _interactionPrompt.Show("Dock [" + playerInput + "]", requirements);
                }
                else
                {
                    _interactionPrompt.Show(interactVerb + " [" + playerInput + "]", requirements);
                }
            }
        }

        public void RemoveDiscovery(KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
            // Removal matches both the behaviour and the id, and removes only the first equal
            // pair.
            Discoveries.Remove(discovery);

            if (Discoveries.Count < 1)
            {
                _interactionPrompt.Hide();
                return;
            }
            
            // With entries left, the prompt is rebuilt from the newest remaining entry's verb,
            // without a requirement list.
            string playerInput = _playerInput.ReturnReadableKeyname(ControlOption.Interact);

            var curentDiscovery = Discoveries.LastOrDefault();

            string interactVerb = curentDiscovery.Key.InteractVerb;
            
            if (interactVerb == string.Empty) interactVerb = DiscoveryInteraction.GetHumanReadableName(curentDiscovery.Key.InteractionType);

            if (!discovery.Key.InsistentDiscovery)
            {
                _interactionPrompt.Show(interactVerb + " [" + playerInput + "]");
            }
        }

        /// <summary>
        /// Hides the prompt only when exactly one entry is listed; the entry itself stays in the
        /// list.
        /// </summary>
        public void ShouldWeRemovePrompt()
        {
            if (Discoveries.Count == 1)
            {
                _interactionPrompt.Hide();
            }
        }
        
        public void InteractWith()
        {
            // Interaction is ignored in any of these states, so a press during the jettison modal,
            // the chart, the debug screen, another modal, docking or stopped time does nothing.
            if (_gameState.InJettisonModal.Value || _gameState.InChart || _gameState.InDebugScreen ||
                _gameState.IsDocked.Value || _gameState.InModal || _gameState.TimeStopped)
            {
                return;
            }
            
            if (Discoveries.Count == 0)
            {
                return;
            }
            
            // Acts only on the most recently added discovery.
            var discovery = Discoveries.LastOrDefault();

            _currentDiscoveryBehaviour = discovery.Key;

            _chartController.ScoutClearTransient(_currentDiscoveryBehaviour);
            
            // Any unmet requirement stops the interaction before any effect runs; only
            // non-insistent discoveries play the unavailable sound.
            if (discovery.Key.qualityRequirements.Any(x => !x.AsQRequirement().SatifiesRequirements(_characterService.CurrentCharacter)))
            {
                if (!discovery.Key.InsistentDiscovery)
                {
                    _sfxService.Play(_sfxService.SFXList.ActionUnavailable);
                }
                
                return;
            }

            if (!discovery.Key.Persists)
            {
                discovery.Key.BeenUsed = true;
            }

            discovery.Key.PlayInteractionSound();

            // Non-dockable, non-persisting entries leave the list before their effects run, which
            // also refreshes or hides the prompt. Dockable entries stay listed, so a later press
            // on the same entry can undock.
            if (!discovery.Key.IsDockableDiscovery && !discovery.Key.Persists)
            {
                RemoveDiscovery(discovery);
            }

            if (discovery.Key.InteractionType == DiscoveryInteraction.Type.Loot) discovery.Key.HandleDestruction();

            // Sets each pre-content quality to an explicit random level before the main effects;
            // the upper bound passed is MaxLevel+1, so a 2 to 4 requirement calls WithinRange(2,
            // 5).
            foreach (EditableQualityRequirement req in discovery.Key.PreContentEffects)
            {
                int level = _randomUtility.WithinRange(req.MinLevel, req.MaxLevel+1);

                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_qualityRepository.Get(req.QualityId),
                    level);
            }
            
            // Non-dockable discoveries apply their effects through the harvest animation, which
            // receives ApplyEffects as its callback, or at once when there is no animation
            // manager.
            if (discovery.Key.AnimationManager != null && !discovery.Key.IsDockableDiscovery)
            {
                discovery.Key.AnimationManager.TriggerHarvest(ApplyEffects, discovery);
            }
            else if(!discovery.Key.IsDockableDiscovery)
            {
                ApplyEffects(discovery);
            }
            
            // This runs before DockAtDiscovery below, so effects are scheduled only on the press
            // that starts docking, delayed by the length of the dock animator's clip named Dock;
            // undocking applies no effects.
            if (discovery.Key.IsDockableDiscovery && _locomotiveService.CurrentDockingState() == DockingState.Undocked)
            {
                Observable.FromCoroutine(() => WaitForDockAnimThenApplyEffects(discovery.Key.DockAnimator.runtimeAnimatorController.animationClips.FirstOrDefault(x => x.name == "Dock").length, discovery)).Subscribe();
            }
                
            
            // The same key toggles docking. When docked, it undocks and restores the Dock label.
            // When undocked, it docks and passes UpdateDockableDiscoveryPrompt to switch the label
            // to Undock.
            if (discovery.Key.IsDockableDiscovery)
            {
                string playerInput = _playerInput.ReturnReadableKeyname(ControlOption.Interact);

                if (_locomotiveService.CurrentDockingState() == DockingState.Docked)
                {
                    discovery.Key.UndockFromDiscovery();

                    if (_interactionPrompt != null)
                    {
                        _interactionPrompt.UpdateText("Dock [" + playerInput + "]");
                    }

                }
                else if (_locomotiveService.CurrentDockingState() == DockingState.Undocked)
                {
                    discovery.Key.DockAtDiscovery(UpdateDockableDiscoveryPrompt);
                }
            }
        }
        
        private void UpdateDockableDiscoveryPrompt()
        {
            string playerInput = _playerInput.ReturnReadableKeyname(ControlOption.Interact);

            if (_interactionPrompt != null)
            {
                _interactionPrompt.UpdateText("Undock [" + playerInput + "]");
            }
        }

        /// <summary>
        /// Adds up unscaled frame time, so the wait follows real time whatever Time.timeScale is; a
        /// 1.5 second clip waits about 90 frames at 60 fps.
        /// </summary>
        private IEnumerator WaitForDockAnimThenApplyEffects(float waitTime, KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
             float curr = 0;
                
             while (curr < waitTime)
             {
                 curr += Time.unscaledDeltaTime;
                 yield return null;
             }
                
             ApplyEffects(discovery);
        }
        
        public void ApplyEffects(KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
            // A StoryletId of -1 means no storylet, but the storylet actually opened is the id
            // stored as the pair's value in AddDiscovery.
            if (discovery.Key.StoryletId != -1)    // go to storylet first
            {
                GoToLastAvailableStoryletId(discovery);

                if (discovery.Key.AwardQualities.Count > 0) // award qualities
                {
                    // When a storylet opens, awards are delayed through WaitToAwardQualities;
                    // without a storylet they are granted at once.
                    Observable.FromCoroutine(() => WaitToAwardQualities(discovery)).Subscribe();
                }
            }
            else if (discovery.Key.AwardQualities.Count > 0)    // award qualities directly
            {
                ProcessAwardQualities(discovery);
            }
        }
        
        private IEnumerator WaitToAwardQualities(KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
            float curr = 0;
            float wait = 2;

            // Counts frames, not seconds: curr rises by one for each yielded frame, so awarding
            // waits at least two frames (0, then 1, then 2 ends the loop) and keeps waiting while
            // the game is paused.
            while (curr < wait || _gameState.GamePaused.Value)
            {
                curr++;
                yield return null;
            }
            
            ProcessAwardQualities(discovery);
        }
        
        
        private void ProcessAwardQualities(KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
            // Only award groups open to the current character are candidates, each weighted by its
            // Weighting.
            var award = new List<Weighted<AwardGroup>>(
                discovery.Key.AwardQualities.Where(y => y.OpenFor(_characterService.CurrentCharacter)).Select(x => new Weighted<AwardGroup>(x.Weighting, x)));
            // When Hull equals MaxHull, groups that grant any Hull are dropped before the weighted
            // pick; at 50 of 50 hull such a group cannot be chosen.
            var toAward = _randomUtility.GetByRandomWeighted(_characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.Hull()].EffectiveLevel == _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.MaxHull()].EffectiveLevel ? 
                award.Cast<IWeighted<AwardGroup>>().Where(x => x.Item.AwardQualities.All(y => !(y.QualityId == _wellKnownQualityProvider.Hull().Id))) : award.Cast<IWeighted<AwardGroup>>());

            // The zero-based position of each award in the group, passed to the quality
            // notification.
            int val = 0;
            
            foreach (var quality in toAward.AwardQualities)
            {
                var awardQuality = _qualityRepository.Get(quality.QualityId);
                
                int ammount = quality.Ammount;

                if (awardQuality == _wellKnownQualityProvider.Hull())
                {
                    // Hull awards are capped at the missing hull: MaxHull 50, Hull 42 and Ammount
                    // 20 give min(8, 20) = 8.
                    int ammountToDeduct = _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.MaxHull()].EffectiveLevel - _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.Hull()].EffectiveLevel;

                    ammount = Mathf.Min(ammountToDeduct, ammount);
                }
                
                _locomotiveService.PlayerActor.ShowQualityNotification(awardQuality,ammount,val);
                _characterService.CurrentCharacter.AcquireQuality(_qualityRepository.Get(quality.QualityId),
                    ammount);
                val++;
            }

            // Each agent gets up to SpawnPlacementAttempts random points within SpawnRadius of the
            // discovery. A point is accepted when no non-trigger collider lies within 10 units,
            // and an agent whose attempts all fail is not spawned.
            foreach (var agent in toAward.AgentsToSpawn)
            {
                int attempts = 0;

                bool placed = false;
                
                while (attempts < _configuration.SpawnPlacementAttempts && !placed)
                {
                    var spawnPos = discovery.Key.transform.position + (UnityEngine.Random.insideUnitSphere * toAward.SpawnRadius);
                    var cols = Physics2D.OverlapCircleAll(spawnPos, 10);

                    bool areaClear = true;

                    foreach (var col in cols)
                    {
                        if (!col.isTrigger)
                        {
                            areaClear = false;
                        }
                    }

                    if (areaClear)
                    {
                        placed = true;

                        var spawnedAgent = _agentService.InstantiateForDiscovery(agent, spawnPos, discovery.Key.SceneBehaviour, string.Empty);
                        // A spawned agent starts with the group's InitalPlayerWrath toward the
                        // player's game object.
                        spawnedAgent.GetWrathBehaviour().AddWrath(_locomotiveService.PlayerActor.gameObject, toAward.InitalPlayerWrath, toAward.InitalPlayerWrath);
                    }
                    else
                    {
                        attempts++;
                    }
                }
            }

            // A non-empty ambient message is shown on screen as a one-element message list.
            if (!toAward.AmbientMessage.IsEmpty())
            {
                _onScreenMessageService.Display(new List<string>{toAward.AmbientMessage}, false);
            }
        }

        public void GoToLastAvailableStoryletId(KeyValuePair<DiscoveryBehaviour, int> discovery)
        {
            _storyletController.GoToDiscoveryMustEvent(discovery.Value);
        }
    }
}
