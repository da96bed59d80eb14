using System.Linq;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using UnityEngine;
using Priderel.Core.Attributes;

namespace Skyless.Assets.Code.Skyless.AI
{
    [CreateAssetMenu(fileName = "Tactic", menuName = "Skyless Objects/AI/Tactic", order = 2)]

    //  A Tactic is the highest level of AI, and is the only "state" that the NodeGraph has access to.
    //  It is comprised of a CompletionCondition, which is constantly tested, passing for that test triggers a different tactic.

	[Serializable]
	public class Tactic : ScriptableObject
    {
        public const int DEFAULT_BASE_WEIGHT = 10;

		/// <summary>
		/// Starting value that met Multipliers scale in GetWeight.
		/// </summary>
		public int BaseWeight = DEFAULT_BASE_WEIGHT;

        // Defines how likely it is that some AI will choose to pursue this particular Tactic, when viewed among a collection of Tactics.
        public List<WeightingMultiplier> Multipliers;

        // Defines how valuable a node in the Node Graph is:
        // we do not want AI to appear "random", nor do we want AI to grind to a halt in some Euclidean deadzone
        // So the AI will always compare the possibilities within a list, and select the highest scoring.
        // The utility is therefore weighted, so that AI will arrange themselves in space according to the Tactic.
        public List<Score> NodeWeighting;

		#region Successful Completion Members

		// Tactics have three exit conditions

		// The condition under which this Tactic is considered to be successful in its current form, and should dictate the new Tactic to be assigned
		// Ie, If this is an Approach Tactic, and the main agent is now within some range, the Completion Condition is WantsToFight, 
		// which we may want to return success of, and the main Behaviour should return an Attack Tactic
		[Serializable]
        public Test CompletionCondition;

		// The Tactic to trigger following the success of this one
		public Tactic CompletionTactic;

		#endregion

		#region Failure Members

		// All AI in Skyless have the potential to Wait - to stop moving for some amount of time. There is a condition associated with ceasing to "want" waiting, and another Tactic to which it should return upon effecting that goal.
		[Serializable, HideInInspector]
        public Test FailureCondition;			// Test for an arbitrary "Failure" condition, depending on the context.
		[HideInInspector]
        public Tactic FailureTactic;
		
		#endregion

		#region Abilities Members

		// All Tactics have the option of triggering an Ability AI on the player
		[Header("AuraAbilities")]
		public bool AuraAbilities;
		public bool WeaponPrimary;
		public bool WeaponSecondary;
		public bool WeaponMeleeAttacking;
        
		#endregion

		// Necessary for all Attack Tactics
        public bool PlayerFacing;		// Whether the AI should direct its facing towards the player AI
				
		// Necessary for Waiting
		public float Timeout = -1;			// The number of seconds that the AI should Wait or Patrol (a behaviour that patrols waits for a time)
		public Tactic TimedoutTactic;	// The Tactic that the AI should pursue once its Timeout has elapsed 

        /// <summary>
        /// At construction CompletionCondition is always still null, so both defaults are always
        /// set. Serialized asset data loaded afterwards replaces them. A None condition never
        /// passes IsMet, so the default never completes.
        /// </summary>
        public Tactic()
        {
            if (CompletionCondition == null)
			{
				CompletionCondition = new Test { Type = ConditionType.None };
				if (Multipliers == null)
				{
					Multipliers = new List<WeightingMultiplier>();
				}
            }
        }

		/// <summary>
		/// Gets the weight given a selection of conditions, to be used for collection-wise comparison
		/// </summary>
		/// <param name="agentContext"> The game data items to compare against</param>
		/// <returns>The weight to use to determine how likely this Tactic is to be chosen for some agent</returns>
        public int GetWeight(IAgentContext agentContext)
        {
            // Multiplies BaseWeight by the Multiplier of every met condition. With BaseWeight 10
            // and met multipliers 2 and 3 the result is 60; with none met it is 10. A met
            // multiplier of 0 removes the tactic from weighted selection.
            return (Multipliers).Where(x => x.Condition.IsMet(agentContext)).Select(x => x.Multiplier).Aggregate(BaseWeight, (x, y) => x * y);
        }

		/// <summary>
		/// Scores a prospective NodeGraph target given the Tactic's NodeWeighting criteria
		/// </summary>
		/// <param name="agentContext"> The game data items to compare against</param>
		/// <returns>A decimal score between zero and one - higher scores mean that the node would prove more valuable to go to </returns>
		public virtual float GetNodeScore(IAgentContext agentContext)
		{
			// Each Score yields between 0 and the absolute value of its Weight, so dividing by the
			// sum of absolute weights keeps the result between 0 and 1. Scores of 0.5 (Weight 1)
			// and 2 (Weight 2) give 2.5 / 3, about 0.83.
			float result = 0;
			float weightSum = 0;

			foreach (Score score in NodeWeighting)
			{
				result += score.ScoreNode(agentContext);
                weightSum += Mathf.Abs(score.Weight);
			}

			result /= weightSum;
			return result;
		}

    }
}
