/*
 * Component on a spawned agent that links it to its AgentController and to the scene it was
 * spawned for. Awake registers this component with the controller, and AgentService later calls
 * RegisterConfiguration with the owning SceneBehaviour. Despawn removes the agent only when it is
 * farther from the player than the configured distance. Remove unregisters it from the node graph,
 * disposes any Timer and destroys the object.
 */
using System;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public class AgentBehaviour : MonoBehaviour
    {
        [Inject]
        private IConfiguration _configuration;
        [Inject]
        private ILocomotiveService _player;
        [Inject]
        private IQualityRepository _qualityRepository;
        [Inject]
        private ICharacterService _characterService;
        [Inject]
        private ILogger _logger;

        [HideInInspector]
        public string FlockUniqueId;
        public AgentController AgentController;
        public SceneBehaviour SceneBehaviour { get; set; }
        public IDisposable Timer { get; set; }

        public void Awake()
        {
            // AgentController must be assigned before Awake runs, because it is dereferenced here.
            AgentController.StoreAgentBehaviourReference(this);
        }       

        public void RegisterConfiguration(SceneBehaviour sceneBehaviour)
        {
            SceneBehaviour = sceneBehaviour;
        }

        public bool ShouldDespawn()
        {
            // Returns true only when the controller has no current passion. Distance is not
            // checked here.
            if (AgentController.CurrentPassion == null)
            {
                _logger.Log("Agent beyond despawn distance and has no passion");
                return true;
            }

            return false;
        }

        private float DistanceToPlayer()
        {
            // Vector2.Distance ignores z and measures only in the x-y plane.
            return Vector2.Distance(transform.position, _player.PlayerTransform.position);
        }

        private int DespawnDistance()
        {
            // The despawn threshold reuses SpawnDistance. For example, with 500, an agent 600
            // units from the player is removed and one 400 away stays.
            var despawnDistance = _configuration.SpawnDistance;
            return despawnDistance;
        }

        private bool OutOfRange()
        {
            return DistanceToPlayer() > DespawnDistance();
        }

        public void Despawn()
        {
            if(OutOfRange())
                Remove();
        }

        public void Remove()
        {
            AgentController.NodeGraphUnregister(); //Remove from the graph so the graph no longer has this agent
            // Timer is optional and is disposed only if one was set.
            if (Timer != null)
                Timer.Dispose();
            Destroy(gameObject);
        }
    }

}
