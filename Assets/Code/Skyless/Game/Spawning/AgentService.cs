/*
 * Spawns agent prefabs through the Zenject container under one shared root and records which scene
 * each agent belongs to, so agents can later be queried or despawned per scene. The three
 * Instantiate methods run the same steps and differ only in what they return. The agent-to-scene
 * dictionary is the only shared state: spawning adds an entry, and removal or despawning drops it.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public class AgentService : IAgentService
    {
        private readonly DiContainer _diContainer;
        private readonly ITime _time;
        private readonly IConfiguration _configuration;
        private readonly ILogger _logger;
        private readonly AgentRoot _agentRoot;

        private bool _isLogging;
        /// <summary>
        /// Maps each live agent to its owning scene. Keys are unique, so Add throws if the same
        /// agent instance is spawned twice.
        /// </summary>
        private readonly Dictionary<AgentBehaviour, SceneBehaviour> _agentsInScenes;

        public AgentService(DiContainer diContainer, ITime time, IConfiguration configuration, ILogger logger, AgentRoot agentRoot)
        {
            _diContainer = diContainer;
            _time = time;
            _configuration = configuration;
            _logger = logger;
            _agentRoot = agentRoot;

            _agentsInScenes = new Dictionary<AgentBehaviour, SceneBehaviour>();
        }

        public bool AnySpawnedInScene(SceneBehaviour sceneBehaviour)
        {
            // Scans every tracked agent in turn, and returns false when nothing is tracked.
            return _agentsInScenes.Any(x => x.Value == sceneBehaviour);
        }

        public bool RemoveAgentFromFlockReturnIsLastAgentInFlock(AgentBehaviour agentToRemove)
        {
            // Removing an agent that is not tracked does nothing.
            _agentsInScenes.Remove(agentToRemove);

            // The result is true whether or not the agent was tracked.
            return true;
            
        }

        public GameObject Instantiate(GameObject agentPrefab, Vector3 position, SceneBehaviour sceneBehaviour, string flockId)
        {
            // Flattens the spawn point onto the z = 0 plane, e.g. (3, 4, 7) becomes (3, 4, 0).
            // Vector3 is a struct, so the caller's value is unchanged.
            position.z = 0;

            var agent = _diContainer.InstantiatePrefabForComponent<AgentBehaviour>(agentPrefab, _agentRoot.transform);
            // The agent's root stays at the origin, and the real placement is applied to the
            // controller's transform below.
            agent.transform.position = Vector3.zero;
            agent.FlockUniqueId = flockId;

            // The controller may sit on the agent's root object or on one of its children.
            var agentController = agent.GetComponent<AgentController>() ?? agent.GetComponentInChildren<AgentController>();

            agentController.transform.position = position;
            agentController.homePoint = position;//Maybe redundant
            // Recording the scene here is what lets AnySpawnedInScene and DespawnScene find this
            // agent later.
            _agentsInScenes.Add(agent,sceneBehaviour);

            agent.RegisterConfiguration(sceneBehaviour);

            return agent.gameObject;
        }

        public TransientAgentData InstantiateAgentWithTransientData(GameObject agentPrefab, Vector3 position, SceneBehaviour sceneBehaviour, string flockId)
        {
            position.z = 0;

            var agent = _diContainer.InstantiatePrefabForComponent<AgentBehaviour>(agentPrefab, _agentRoot.transform);
            agent.transform.position = Vector3.zero;
            agent.FlockUniqueId = flockId;

            var agentController = agent.GetComponent<AgentController>() ?? agent.GetComponentInChildren<AgentController>();

            agentController.transform.position = position;
            agentController.homePoint = position;//Maybe redundant
            _agentsInScenes.Add(agent,sceneBehaviour);

            agent.RegisterConfiguration(sceneBehaviour);

            // Hands back both the agent's root object and its controller object.
            return new TransientAgentData(agent.gameObject, agentController.gameObject);
        }

        public AgentController InstantiateForDiscovery(GameObject agentPrefab, Vector3 position, SceneBehaviour sceneBehaviour, string flockId)
        {
            position.z = 0;

            var agent = _diContainer.InstantiatePrefabForComponent<AgentBehaviour>(agentPrefab, _agentRoot.transform);
            agent.transform.position = Vector3.zero;
            agent.FlockUniqueId = flockId;

            var agentController = agent.GetComponent<AgentController>() ?? agent.GetComponentInChildren<AgentController>();

            agentController.transform.position = position;
            agentController.homePoint = position;//Maybe redundant
            _agentsInScenes.Add(agent,sceneBehaviour);

            agent.RegisterConfiguration(sceneBehaviour);

            // Returns the controller itself rather than the agent's root.
            return agentController;
        }

        public void DespawnScene(SceneBehaviour sceneBehaviour)//Does despawn the whole scene
        {
            // ToList takes a snapshot first, because removing dictionary entries while the lazy
            // Where query is still enumerating would throw an InvalidOperationException.
            var scenesToRemove = _agentsInScenes.Where(x => x.Value == sceneBehaviour).ToList();
            foreach (var scene in scenesToRemove)
            {
                // Each agent removes itself before its tracking entry is dropped.
                scene.Key.Remove();
                _agentsInScenes.Remove(scene.Key);
            }
        }
    }

   
}
