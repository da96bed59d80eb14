/*
 * Declares agent spawning into a SceneBehaviour under a flock id in three forms, returning the
 * GameObject, transient agent data or an AgentController. Agents spawned for a scene can be
 * checked for and despawned as a group.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public interface IAgentService
    {
        GameObject Instantiate(GameObject agentPrefab, Vector3 position, SceneBehaviour sceneBehaviour, string flockId);
        TransientAgentData InstantiateAgentWithTransientData(GameObject agentPrefab, Vector3 position, SceneBehaviour sceneBehaviour, string flockId);
        AgentController InstantiateForDiscovery(GameObject agentPrefab, Vector3 position, SceneBehaviour sceneBehaviour, string flockId);
        bool AnySpawnedInScene(SceneBehaviour sceneBehaviour);
        void DespawnScene(SceneBehaviour sceneBehaviour);
        /// <summary>
        /// One call does both jobs: it removes the agent, and its bool result reports whether that
        /// agent was the last one in its flock.
        /// </summary>
        bool RemoveAgentFromFlockReturnIsLastAgentInFlock(AgentBehaviour agentToRemove);
    }
}
