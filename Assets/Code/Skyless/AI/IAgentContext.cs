/*
 * Context that AI decisions read: the agent's tags, hull percentage and melee state; the agent,
 * opponent, closest agent and closest landmark objects; the node graph; key positions; and the
 * headlight value.
 */
using System.Collections.Generic;

using UnityEngine;

# pragma warning disable 1591
namespace Skyless.Assets.Code.Skyless.AI {
    public interface IAgentContext {
        IEnumerable<ActorTag> Tags { get; }
        int PercentageHullRemaining { get; }
        /// <summary>
        /// HasMeleeAttacked, CanMeleeAttack and PlayerHeadlight are floats, not bools.
        /// </summary>
        float HasMeleeAttacked { get; }
        float CanMeleeAttack { get; }
        GameObject Agent { get; set; }
        GameObject Opponent { get; }
        GameObject ClosestAgent { get; }
        GameObject ClosestLandmark { get; }
        NodeGraph CurrentNodeGraph { get; }
        Vector3 AgentPosition { get; set; }
        Vector3 OpponentPosition { get; set; }
        Vector3 HomePosition { get; set; }
        Vector3? TurretsAgentPosition { get; set; }
        GameObject NodeFinder { get; set; }
        float PlayerHeadlight { get; set; }
    }
}
