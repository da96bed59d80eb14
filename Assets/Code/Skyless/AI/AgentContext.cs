/*
 * Holds the values that one agent's conditions are scored from. Every member is a settable
 * property, and Condition.Evaluate writes AgentPosition and OpponentPosition back into it from the
 * Agent and Opponent objects before reading them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class AgentContext : IAgentContext
    {
        public AgentContext()
        {
        }

        /// <summary>
        /// Only Agent and Opponent are set here; the other members keep their default values until
        /// assigned.
        /// </summary>
        public AgentContext(GameObject agent, GameObject opponent)
        {
            Agent = agent;
            Opponent = opponent;
            // A null value here makes LineOfSight skip its turret-specific hit filtering.
            TurretsAgentPosition = null;
        }

        public IEnumerable<ActorTag> Tags { get; set; }
        public int PercentageHullRemaining { get; set; }
        public float CanRamAttack { get; set; }
        public float HasRammed { get; set; }
        public float CanMeleeAttack { get; set; }
        public float HasMeleeAttacked { get; set; }
        public GameObject Agent { get; set; }
        public GameObject Opponent { get; set; }
        public GameObject ClosestAgent { get; set; }
        public Vector3 AgentPosition { get; set; }
        public Vector3 OpponentPosition { get; set; }
        public Vector3 HomePosition { get; set; }
        public Vector3? TurretsAgentPosition { get; set; }
        public GameObject NodeFinder { get; set; }
        public GameObject ClosestLandmark { get; set; }
        public NodeGraph CurrentNodeGraph { get; set; }
        public float PlayerHeadlight { get; set; }

    }
}
