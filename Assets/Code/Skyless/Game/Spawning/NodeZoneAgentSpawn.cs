/*
 * Node-zone spawner that creates agents through the agent service with an empty flock id. A
 * position is rejected if the base check fails or if any 2D collider overlaps a circle of radius
 * 100 around it.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public class NodeZoneAgentSpawn : NodeZoneSpawner
    {
        private Collider2D[] _collidersForAgent;
        private const int AGENT_RADIUS = 100;

        public override bool CheckPosition(Vector3 pos, GameObject toSpawn)
        {
            if(!base.CheckPosition(pos, toSpawn))
                return false;

            _collidersForAgent = new Collider2D[1];
            // One slot is enough because only whether the hit count is above zero matters. The
            // result is true when no collider is found.
            return Physics2D.OverlapCircleNonAlloc(pos, AGENT_RADIUS, _collidersForAgent) <= 0;
        }

        protected override GameObject SpawnObject(GameObject toSpawn, Vector3 pos)
        {
            var agent = _agentService.Instantiate(toSpawn,pos, sceneBehaviour, "");
            return agent.gameObject;
        }

        protected override TransientAgentData SpawnAgentObject(GameObject toSpawn, Vector3 pos)
        {
            var agent = _agentService.InstantiateAgentWithTransientData(toSpawn, pos, sceneBehaviour, "");
            return agent;
        }

    }
}
