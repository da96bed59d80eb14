/*
 * Tracks how much wrath one AI agent holds toward each target and turns it into opponent choices.
 * Instant events (collisions, headlights, weapon hits) go through CheckForInstantProvocation, and
 * periodic provocations are evaluated by WrathCheck on the tick stream subscribed in Init. Both
 * paths add wrath through AddWrath and end in CalculateOpponent. CalculateOpponent picks the
 * target with the most wrath, ignores the player while docked, and spreads aggression through
 * chain lists that agents sharing a ChainWrath tag write into each other. Init must run before
 * Update, which eases the animation's wrath level toward a 0..1 target.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Config;
using UniRx;
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Tooltips;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using System;
using Sirenix.OdinInspector;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class WrathBehaviour : MonoBehaviour
    {
        private ITime _time;
        private ILocomotiveService _playerController;
        private AgentController _agentController;
        /// <summary>
        /// Wrath this agent holds toward each target object, created at 0 on the first AddWrath for
        /// that target; WrathCheck clamps values to 0..100 and zeroes the player's entry when the
        /// player is far away or docked.
        /// </summary>
        private Dictionary<GameObject, int> _currentWrath;
        /// <summary>
        /// For each event type, the level time (Time.timeSinceLevelLoad) before which instant
        /// provocations of that type are ignored.
        /// </summary>
        private Dictionary<ProvocationEvent, float> _instantProvocationCooldowns;
        private IQualityRepository _qualityRepository;
        private ICharacterService _characterService;
        private IDisposable _subscription;
        private IGameState _gameState;
        /// <summary>
        /// Agents that have chained this one into their fight; other agents' CalculateOpponent adds
        /// to it and this agent's CalculateOpponent prunes it.
        /// </summary>
        public List<AgentController> ChainingAgentControllers;
        private IConfiguration _configuration;
        private WrathNotificationFactory _wrathNotificationFactory;
        private IUIDirector _uiDirector;

        /// <summary>
        /// Editor-only record of the last outcome per periodic provocation name, rebuilt on each
        /// WrathCheck.
        /// </summary>
        [ReadOnly][BoxGroup("Debug Properties")]
        public Dictionary<string, string> WrathChecks;

        /// <summary>
        /// Smoothed value sent to the animation manager every frame, easing toward targetWrathi.
        /// </summary>
        private float currentMaxWrath;
        /// <summary>
        /// Target level for the animation's wrath, 0..1, set in CalculateOpponent.
        /// </summary>
        private float targetWrathi;

        /// <summary>
        /// Created the first time the player draws wrath, then reused.
        /// </summary>
        private WrathNotificationPresenter wrathNotificationPresenter;

        /// <summary>
        /// Must be called before the first Update, since Update and OnDestroy use fields set here;
        /// the AgentController is taken from the same GameObject.
        /// </summary>
        public void Init(
            ITime time,
            ILocomotiveService playerController,
            IQualityRepository qualityRepository,
            ICharacterService characterService,
            IConfiguration configuration,
            IGameState gameState,
            WrathNotificationFactory wrathNotificationFactory,
            IUIDirector uiDirector)
        {
            _instantProvocationCooldowns = new Dictionary<ProvocationEvent, float>();
            _currentWrath = new Dictionary<GameObject, int>();
            _time = time;
            // WrathCheck runs on each batch that Buffer emits from the tick stream, with
            // ProvocationTime shaping the batches; the buffered ticks themselves are unused.
            // OnDestroy disposes this subscription.
            _subscription = _time.WhenTicks
                .Buffer(configuration.ProvocationTime)
                .Subscribe(x =>
                {
                    WrathCheck();
                });
            _playerController = playerController;
            _agentController = GetComponent<AgentController>();
            _qualityRepository = qualityRepository;
            _characterService = characterService;
            _gameState = gameState;
           
            ChainingAgentControllers = new List<AgentController>();
            _configuration = configuration;
            _wrathNotificationFactory = wrathNotificationFactory;
            _uiDirector = uiDirector;
        }

        private void Update()
        {
            // Lerp closes a fraction deltaTime*2 of the remaining gap each frame, about 3% per
            // frame at 60 fps, so roughly 86% of a change is reached after one second instead of
            // jumping.
            currentMaxWrath = Mathf.Lerp(currentMaxWrath, targetWrathi, Time.deltaTime * 2f);

            _agentController.AgentAnimationManager.SetWrath(currentMaxWrath);
        }

        private void OnDestroy()
        {
            _subscription.Dispose();
        }

        /// <summary>
        /// True when there is no player service or no player actor, or when the actor is a
        /// destroyed Unity object; Equals(null) catches destroyed objects that are not C# null.
        /// </summary>
        private bool IsPlayerNull(){
            if (_playerController == null)
            {
                return true;
            }
            if(_playerController.PlayerActor == null || _playerController.PlayerActor.Equals(null)){
                return true;
            }

            if (_playerController.PlayerActor.gameObject == null || _playerController.PlayerActor.Equals(null)){
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs every provocation for this event type against the acting actor and adds Severity *
        /// wrathMod wrath for each one that passes, then re-runs opponent selection even when
        /// nothing was added.
        /// </summary>
        public void CheckForInstantProvocation(Actor actor, ProvocationEvent eventType, int wrathMod = 1)
        {
            foreach (Provocation provocation in _agentController.Provocations
                .Where(x => x.ProvocationEvent == eventType))
            {
                bool result = true;
                // With IgnoreIfTagsMatchAgents set, the check passes only if at least one of this
                // agent's tags is missing from the actor's tags; an agent with no tags never
                // passes.
                if (provocation.IgnoreIfTagsMatchAgents)
                {
                    result = false;
                    foreach (ActorTag tag in _agentController.AITags)
                    {
                        result = actor.AITags.All(x => x != tag);
                        if (result == true)
                        {
                            break;
                        }
                    }    
                }
                // Unlike the periodic path, the quality check runs here even when the provocation
                // has no quality requirements.
                if (result && provocation.QualityCheck(_qualityRepository, _characterService.CurrentCharacter, _characterService.CurrentCharacter.EquippedThingsNoUpdate))
                {
                    AgentContext ctx = new AgentContext
                    {
                        Agent = gameObject,
                        Opponent = actor.gameObject,
                        PercentageHullRemaining = _agentController.GetHullPercent(),
                        TurretsAgentPosition = gameObject.transform.position,
                    };
                    if (provocation.ConditionCheck(ctx))
                    {
                        bool instantResult = true;
                        // The cooldown is per event type, shared by all provocations and actors.
                        // Example: with a cooldown of 5, a hit at time 10 stores 15, so a hit at
                        // 12 adds nothing and one at 15.1 counts again. The stored time moves
                        // ahead as soon as one provocation passes, so later matching provocations
                        // in the same call are blocked.
                        if(_configuration.ProvocationCooldown(eventType) > 0){
                            if(!_instantProvocationCooldowns.ContainsKey(eventType)){
                                _instantProvocationCooldowns.Add(eventType, 0);
                            }

                            if(_instantProvocationCooldowns[eventType] < Time.timeSinceLevelLoad){
                                _instantProvocationCooldowns[eventType] = Time.timeSinceLevelLoad + _configuration.ProvocationCooldown(eventType);
                            }else{
                                instantResult = false;
                            }
                        }

                        if(instantResult){
                            AddWrath(actor.gameObject, provocation.Severity * wrathMod, provocation.WrathLimit);
                        }
                    }
                }
            }
            CalculateOpponent();
        }

        public void CollidedWithActor(Actor actor)
        {
            CheckForInstantProvocation(actor, ProvocationEvent.CollisionWithActor);
        }

        public void ActorEntersHeadlight(Actor actor)
        {
            CheckForInstantProvocation(actor, ProvocationEvent.ActorEntersHeadlight);
        }

        public void EnteredActorsHeadlight(Actor actor)
        {
            CheckForInstantProvocation(actor, ProvocationEvent.EntersActorsHeadlight);
            // Also tells the other actor's WrathBehaviour, if it has one, that this agent entered
            // its headlight, so both sides get a chance to be provoked.
            WrathBehaviour behaviour = actor.GetComponent<WrathBehaviour>();
            if(behaviour != null){
                behaviour.ActorEntersHeadlight(gameObject.GetComponent<Actor>());
            }
        }

        public void TakeDamage(int damage, Actor opponent)
        {
            // Damage is the multiplier, so a provocation of severity 2 on a hit for 15 adds 30
            // wrath.
            CheckForInstantProvocation(opponent, ProvocationEvent.HitByWeapon, damage);
        }

        /// <summary>
        /// Shows wrath toward the player in the notification UI; the presenter is created only once
        /// that wrath is above zero.
        /// </summary>
        private void UpdateNotification()
        {
            if (IsPlayerNull())
            {
                return;
            }
            float wrathAmount = 0f;
            if (_currentWrath.ContainsKey(_playerController.PlayerActor.gameObject))
            {
                wrathAmount = _currentWrath[_playerController.PlayerActor.gameObject];
            }
            if (wrathNotificationPresenter == null)
            {
                if (wrathAmount > 0f)
                {
                    wrathNotificationPresenter = _wrathNotificationFactory.Create(_uiDirector.Interaction);
                    // The first fill is a fixed 0.5 rather than the current ratio; later calls use
                    // the real value.
                    wrathNotificationPresenter.SetFillAmmount(0.5f);
                    wrathNotificationPresenter.PlayerTransform = _playerController.PlayerTransform;
                    wrathNotificationPresenter.EnemyTransform = transform;
                }
            }
            else
            {
                // Fill is wrath divided by the combat threshold, so 25 of 50 gives 0.5; it is not
                // capped here.
                wrathNotificationPresenter.SetFillAmmount(wrathAmount / (float)_configuration.CombatTheshold);
            }
        }

        /// <summary>
        /// Resets the player's wrath on distance or docking, applies periodic provocations to every
        /// actor in the node graph and to the player, clamps wrath to 0..100, then picks an
        /// opponent.
        /// </summary>
        private void WrathCheck()
        {
            if(_gameState.ReturningToTitleScreen.Value)
            {
                // Unity destroys the object at the end of the frame, and the method does not
                // return here.
                Destroy(gameObject);
            }
            if (IsPlayerNull())
            {
                return;
            }

            if (_playerController.PlayerTransform != null)
            {
                float itemDis = Vector2.Distance(_playerController.PlayerTransform.position, transform.position);
                // Beyond AgentDisCheck the player's wrath is reset and the method returns early,
                // so no periodic provocation, clamping or opponent recalculation runs on this
                // tick.
                if (itemDis > _configuration.AgentDisCheck)
                {
                    if (_currentWrath.ContainsKey(_playerController.PlayerActor.gameObject))
                    {
                        _currentWrath[_playerController.PlayerActor.gameObject] = 0;
                    }
                    return;
                }

                if (_agentController.CurrentOpponent == _playerController.PlayerActor.gameObject)
                {
                    // While the player is docked, wrath toward the player is wiped and the
                    // opponent field is cleared directly rather than through SetOpponent.
                    if (_gameState.IsDocked.Value)
                    {
                        if (_currentWrath.ContainsKey(_agentController.CurrentOpponent))
                        {
                            _currentWrath[_agentController.CurrentOpponent] = 0;
                        }
                        _agentController.CurrentOpponent = null;
                    }
                }
            }

            // Candidates are every actor in this actor's current node graph plus the player.
            List<Actor> listOfWorldActorsScores = new List<Actor>();

            foreach (Actor actor in GetComponent<Actor>().GetCurrentNodeGraph().Actors)
            {
                listOfWorldActorsScores.Add(actor);
            }

            listOfWorldActorsScores.Add(_playerController.PlayerActor);
            
            if(Application.isEditor){
                WrathChecks = new Dictionary<string, string>();
            }
            foreach (Provocation provocation in _agentController.Provocations
                .Where(x => x.ProvocationEvent == ProvocationEvent.Periodic))
            {
                // Each provocation's entry is overwritten for each actor, so it ends up showing
                // the outcome for the last actor checked.
                if(Application.isEditor){
                    if (!WrathChecks.ContainsKey(provocation.name))
                    {
                        WrathChecks.Add(provocation.name, String.Empty);
                    }
                }
                foreach (Actor actor in listOfWorldActorsScores)
                {
                    if (_agentController == null || actor == null)
                    {
                        Debug.Log("Actor or Agent was null");
                        continue;
                    }
                    // Skips this agent's own actor.
                    if (actor.GetInstanceID() != _agentController.GetInstanceID())
                    {
                        // Negative-severity provocations apply only to targets that already hold
                        // positive wrath, so they never create an entry; a value pushed below zero
                        // is clamped back to 0 at the end of WrathCheck.
                        if (provocation.Severity < 0)
                        {
                            if (!_currentWrath.ContainsKey(actor.gameObject))
                            {
                                if(Application.isEditor){
                                    WrathChecks[provocation.name] = "No current wrath to reduce";
                                }
                                continue;
                            }
                            else
                            {
                                if (_currentWrath[actor.gameObject] <= 0)
                                {
                                    if(Application.isEditor){
                                        WrathChecks[provocation.name] = "Wrath already at 0";
                                    }
                                    continue;
                                }
                            }

                        }

                        // This check measures 3D distance, while the other distance checks in this
                        // class use 2D.
                        if (Vector3.Distance(actor.transform.position, _agentController.transform.position) < provocation.Distance)
                        {
                            // The actor must carry at least one of the provocation's target tags.
                            if (provocation.Targets.Intersect(actor.AITags).Any())
                            {
                                bool result = true;
                                // The quality check runs only when the provocation lists
                                // requirements.
                                if ( provocation.QualityRequirements.Length > 0)
                                {
                                    result = provocation.QualityCheck(_qualityRepository, _characterService.CurrentCharacter, _characterService.CurrentCharacter.EquippedThingsNoUpdate);
                                }
                                if (result)
                                {
                                    // The periodic context adds the home position and whether the
                                    // player's lights are on (1 or 0).
                                    AgentContext ctx = new AgentContext
                                    {
                                        Agent = gameObject,
                                        Opponent = actor.gameObject,
                                        PercentageHullRemaining = _agentController.GetHullPercent(),
                                        HomePosition = _agentController.homePoint,
                                        PlayerHeadlight = _playerController.PlayerActor.LightsOn ? 1 : 0,
                                        TurretsAgentPosition = gameObject.transform.position,
                                    };
                              
                                    if (provocation.ConditionCheck(ctx))
                                    {
                                        AddWrath(actor.gameObject, provocation.Severity, provocation.WrathLimit);
                                        if(Application.isEditor){
                                            WrathChecks[provocation.name] = "Passed Nightmares";
                                        }
                                    }else{
                                         if(Application.isEditor){
                                            WrathChecks[provocation.name] = "Failed Nightmares";
                                        }
                                    }
                                }else{
                                    if(Application.isEditor){
                                        WrathChecks[provocation.name] = "Failed Quality";
                                    }
                                }
                            }else{
                                if(Application.isEditor){
                                    WrathChecks[provocation.name] = "No Matching Tags";
                                }
                            }
                        }else{
                            if(Application.isEditor){
                                WrathChecks[provocation.name] = "Out Of Bounds";
                            }
                        }
                    }
                }
            }

            foreach (Actor actor in listOfWorldActorsScores)
            {
                if (actor.Equals(null))
                {
                    continue;
                }

                if (_currentWrath.ContainsKey(actor.gameObject))
                {
                    // Clamping happens after all additions, so wrath can go above 100 within one
                    // check, or through instant provocations between checks.
                    _currentWrath[actor.gameObject] = Mathf.Clamp(_currentWrath[actor.gameObject], 0, 100);
                }
            }
            
            CalculateOpponent();
        }
        

        /// <summary>
        /// Creates the entry at 0 if it is missing. The limit blocks only positive amounts, and
        /// only once wrath has reached it; it does not cap a single addition, so 45 with limit 50
        /// plus 10 gives 55. Negative amounts always apply. Every call refreshes the notification.
        /// </summary>
        public void AddWrath(GameObject gameObject, int amount, int limit)
        {
            if (!_currentWrath.ContainsKey(gameObject))
            {
                _currentWrath.Add(gameObject, 0);
            }

            if (_currentWrath[gameObject] >= limit && amount > 0)
            {
                return;
            }

            _currentWrath[gameObject] += amount;
            UpdateNotification();
        }

        /// <summary>
        /// Prunes the chain list, finds the target with the most wrath, updates the animation
        /// target and the opponent, joins a chained fight if it has no opponent, then offers itself
        /// as a chain to neighbours with the same tag.
        /// </summary>
        public void CalculateOpponent()
        {
            // Iterating backwards lets RemoveAt run without skipping entries. A chained agent is
            // dropped when it is destroyed, has no opponent, or is farther away than
            // WrathUnchainingDistance.
            for (int i = ChainingAgentControllers.Count - 1; i >= 0; i--)
            {
                AgentController agent = ChainingAgentControllers[i];
                if (agent == null)
                {
                    ChainingAgentControllers.RemoveAt(i);
                }
                else
                {
                    Debug.DrawLine(transform.position, agent.transform.position, Color.yellow, 1);
                    if (agent.CurrentOpponent == null || Vector2.Distance(agent.transform.position, transform.position) > _configuration.WrathUnchainingDistance)
                    {
                        ChainingAgentControllers.RemoveAt(i);
                    }
                }
            }

            GameObject objectWithHighestWrath = null;
            int highestWrathAmount = 0;
            // Only strictly positive values can win, and a tie keeps the first entry in dictionary
            // order; the player is skipped while docked.
            foreach (KeyValuePair<GameObject, int> node in _currentWrath)
            {
                if (node.Key != _playerController.PlayerActor.gameObject || (node.Key == _playerController.PlayerActor.gameObject && !_gameState.IsDocked.Value))
                {
                    if (node.Value > highestWrathAmount)
                    {
                        highestWrathAmount = node.Value;
                        objectWithHighestWrath = node.Key;
                    }
                }
            }

            // If there is no wrath to UI lerp to, lerp back to zero.
            if (IsPlayerNull())
            {
                return;
            }

            // Set to the highest wrath toward any target divided by the combat threshold, capped
            // at 1, so 30 of 50 gives 0.6; it is non-zero only while the player has an entry and
            // is not docked.
            targetWrathi = 0;
            if (_currentWrath.ContainsKey(_playerController.PlayerActor.gameObject) && !_gameState.IsDocked.Value)
            {
                targetWrathi = Mathf.Min((float)highestWrathAmount / (float)_configuration.CombatTheshold, 1);
            }

            // An agent without an opponent engages only once the top wrath reaches CombatTheshold.
            // An agent that already has one switches to any target with more wrath than its
            // current one, and drops its opponent once the top wrath is 0.
            if (_agentController.CurrentOpponent == null)
            {
                if (highestWrathAmount >= _configuration.CombatTheshold)
                {
                    _agentController.SetOpponent(objectWithHighestWrath);
                }
            }
            else if (_agentController.CurrentOpponent == _playerController.PlayerActor.gameObject && _gameState.IsDocked.Value)
            {
                _agentController.SetOpponent(null);
            }
            else
            {
                int opponentsWrathTowardMe = 0;
                if (_currentWrath.ContainsKey(_agentController.CurrentOpponent))
                {
                    opponentsWrathTowardMe = _currentWrath[_agentController.CurrentOpponent];
                }
                if (opponentsWrathTowardMe < highestWrathAmount)
                {
                    _agentController.SetOpponent(objectWithHighestWrath);
                }

                if (highestWrathAmount == 0)
                {
                    _agentController.SetOpponent(null);
                }
            }

            // If I have no opponent, but some chainings, I want to attack to gather the wrath around me
            if (_agentController.CurrentOpponent == null && ChainingAgentControllers.Count > 0)
            {

                // Only the first chained agent's opponent is tried. ChainScan must find an agent
                // along the chain with positive wrath toward it, and joining sets the animation
                // target to full.
                GameObject possibleOpponent = ChainingAgentControllers.ElementAt(0).CurrentOpponent;
                if (ChainScan(_agentController, possibleOpponent))
                {
                    targetWrathi = 1;
                    _agentController.SetOpponent(ChainingAgentControllers.ElementAt(0).CurrentOpponent);
                }
            }

            // If I have some wrath, and I have a willingness to share wrath, I'll start chaining up others around me
            if (_agentController.CurrentOpponent != null)
            {
                // For each ChainWrath tag, every actor in the node graph that has the tag and is
                // within WrathChainingDistance gets this agent added to its chain list, at most
                // once; these actors are cast to AgentController.
                foreach (ActorTag tags in _agentController.AITags)
                {
                    if (tags.ChainWrath)
                    {
                        foreach (Actor actor in _agentController.GetCurrentNodeGraph().Actors)
                        {
                            if (actor.AITags.Contains(tags) && Vector2.Distance(actor.transform.position, transform.position) < _configuration.WrathChainingDistance)
                            {
                                AgentController agent = (AgentController)actor;
                                if (!agent.GetWrathBehaviour().ChainingAgentControllers.Contains(_agentController) )
                                {
                                    agent.GetWrathBehaviour().ChainingAgentControllers.Add(_agentController);
                                }
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Depth-first search over ChainingAgentControllers starting at node, returning true if any
        /// reachable agent holds positive wrath toward opponent. The shared set stops revisits when
        /// chains form cycles, and a null opponent counts as found.
        /// </summary>
        public bool ChainScan(AgentController node, GameObject opponent, HashSet<AgentController> checkedObject = null)
        {
            if (opponent == null)
            {
                return true;
            }

            if (checkedObject == null)
            {
                checkedObject = new HashSet<AgentController>();
            }

            checkedObject.Add(node);
            var nodeBehaviour = node.GetWrathBehaviour();
            if (nodeBehaviour._currentWrath.ContainsKey(opponent) && nodeBehaviour._currentWrath[opponent] > 0)
            {
                return true;
            }

            foreach (AgentController agent in nodeBehaviour.ChainingAgentControllers)
            {
                if (!checkedObject.Contains(agent))
                {
                    if (ChainScan(agent, opponent, checkedObject))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gives VengenceAmount wrath toward the killer, with limit 100, to each chained agent
        /// within VengenceDistance. This is withheld when the killer is not this agent's opponent
        /// but shares a ChainWrath tag with it, and a null killer does nothing.
        /// </summary>
        public void AgentDied(Actor killer)
        {
            if(killer == null){ return; }
            bool revenge = true;
            if(killer.gameObject != _agentController.CurrentOpponent){
                //NOTE: This could get weird. Could other agents get a wrath bump from a Herd death?
                foreach (ActorTag tags in killer.AITags.Intersect(_agentController.AITags))
                {
                    if (tags.ChainWrath)
                    {
                        revenge = false;
                    }
                }
            }

            if(revenge){
                foreach (AgentController agent in ChainingAgentControllers)
                {
                    if(Vector2.Distance(agent.transform.position, transform.position) < _configuration.VengenceDistance){
                        agent.GetWrathBehaviour().AddWrath(killer.gameObject, _configuration.VengenceAmount, 100);
                    }
                }
            }
        }

        /// <summary>
        /// Returns wrath toward the player, or 0 when there is no player or no entry.
        /// </summary>
        public float ReturnWrathForDebug()
        {
            float playerWrath = 0;
            if (_playerController == null || _playerController.PlayerActor == null || _playerController.PlayerActor.gameObject == null)
            {
                return 0;
            }

            if (_currentWrath.ContainsKey(_playerController.PlayerActor.gameObject))
            {
                if (_currentWrath.ContainsKey(_playerController.PlayerActor.gameObject))
                {
                    playerWrath = _currentWrath[_playerController.PlayerActor.gameObject];
                }
            }

            return playerWrath;
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers alter this agent's wrath state.
        /// </summary>
        public Dictionary<GameObject, int> ReturnPossibleTargets()
        {
            return _currentWrath;
        }
    }
}
