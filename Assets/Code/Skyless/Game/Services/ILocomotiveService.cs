/*
 * Locomotive contract: exposes the player's PlayerController, Transform and momentum. It creates a
 * locomotive at a position, resets it or switches it to a new Quality, and gives the current
 * NodeGraph and nearest PathNode. String helpers format trade and cost differences, with and
 * without rounding.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Enums;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface ILocomotiveService
    {
		PlayerController PlayerActor { get; }
        Transform PlayerTransform { get; }
        PlayerMomentum PlayerMomentum { get; }
        /// <summary>
        /// zRot defaults to 0f, so callers may pass only the starting position.
        /// </summary>
        void CreateLocomotive(Vector3 startingPos, float zRot = 0f);
        void ResetLocomotive();
        NodeGraph GetCurrentNodeGraph();
        PathNode GetNearestNode();
        void SwitchLocomotive(Quality newLoco);
		/// <summary>
		/// The only settable member here; HostileAgents can be written from outside as well as
		/// read.
		/// </summary>
		int HostileAgents { get; set; }
        void SetNameAndWarp(string name);
        Quality ReturnLocoQuality();
        string ReturnTradeDifference(float currentLevel, float newLevel);
        string ReturnTradeDifferenceNoRound(float currentLevel, float newLevel);
        string ReturnCostDifference(int currentLocoValue, int purchasedLocoValue);
        void UpdateHold();
        void EnsureWeaponsAreEquipped();
        DockingState CurrentDockingState();
        void TriggerDiscoveryInteraction();
    }
}
