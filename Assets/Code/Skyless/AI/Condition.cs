/*
 * Turns one selected measurement of an agent's situation into a float score. The constructor maps
 * each ConditionType to a lambda over an IAgentContext. Evaluate refreshes the context's agent and
 * opponent positions and returns 0 for a missing closest agent or landmark or an unmapped type;
 * otherwise it runs the mapped lambda. Helper methods compute distances, facing angles, the
 * opponent's hull percentage and a 0-or-1 line-of-sight result from a 2D raycast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    [Serializable]
    public class Condition
    {
        /// <summary>
        /// Set in data, this picks which table entry Evaluate runs.
        /// </summary>
        public ConditionType Type;

        private readonly Dictionary<ConditionType, Func<IAgentContext, float>> _conditionTypes;

        public Condition()
        {
            // The table is built per instance. CanSeeOpponent always yields 0, and
            // NodeDistanceRelativeToAgent needs NodeFinder to be set, since no null check guards
            // it here or in Evaluate.
            _conditionTypes = new Dictionary<ConditionType, Func<IAgentContext, float>>
            {
                { ConditionType.DistanceFromHome, context => DistanceBetween(context.AgentPosition, context.HomePosition) }, //home position
                { ConditionType.DistanceFromOpponent, context => DistanceBetween(context.AgentPosition, context.OpponentPosition) }, //distance to enemy agent
                { ConditionType.DistanceFromAgents, context => { return DistanceBetween(context.AgentPosition, context.ClosestAgent.transform.position); } },
                { ConditionType.AgentsAngleRelativeToOpponent, context => AngleBetweenFacing(context.Agent, context.OpponentPosition) }, //agents angle to opponent (ex: 90 if its aligned with their butt)
                { ConditionType.OpponentsAngleRelativeToAgent, context => AngleBetweenFacing(context.Opponent, context.AgentPosition) },//opponents angle to agent
                { ConditionType.DistanceFromLandmarks, context => DistanceBetween(context.AgentPosition, context.ClosestLandmark.transform.position)},
                { ConditionType.HullRemaining, context => context.PercentageHullRemaining},
                { ConditionType.LineOfSight, context => LineOfSight(context.AgentPosition, context.OpponentPosition, context.TurretsAgentPosition)},
                { ConditionType.CanAttack, context => context.CanMeleeAttack },
                { ConditionType.HasAttacked, context => context.HasMeleeAttacked },
                { ConditionType.CanSeeOpponent, context => 0 },
                { ConditionType.PlayerHeadlight, context => context.PlayerHeadlight },
                { ConditionType.NodeAngleRelativeToAgent, context => AngleBetweenFacing(context.NodeFinder, context.AgentPosition)}, //node is in front of
                { ConditionType.NodeDistanceRelativeToAgent, context => DistanceBetween(context.NodeFinder.transform.position, context.AgentPosition) }, // node is close to
                { ConditionType.OpponentsHullRemaining, context => OpponentHullRemaining(context.Opponent) }
            };
        }

        // If subject is facing directly at the object, this will be 0.
        // If subject is facing away from the object, this will be 180.
        // If the subject is 90 degrees from facing the object, it will be 90.
        private float AngleBetweenFacing(GameObject theSubject, Vector3 theObject)
        {
            // A missing subject scores 0, the same as facing straight at the object.
            if (theSubject == null)
            {
                return 0;
            }

            // Compares the subject's local down axis with the direction from the object back to
            // the subject. These coincide, giving 0, when the subject's local up points at the
            // object.
            return Vector2.Angle(
                theSubject.transform.rotation * Vector2.down,

                (theSubject.transform.position - theObject).normalized
                );
        }

        // The magnitude of the vector between the two objects.
        private float DistanceBetween(Vector3 theSubject, Vector3 theObject)
        {
            return Vector3.Distance(theSubject, theObject);
        }

        private int OpponentHullRemaining(GameObject opponent)
        {
            if (opponent == null)
            {
                return 0;
            }

            // A player reports hull through its PlayerController, and any other object is read
            // from an AgentController. A missing object or controller gives 0.
            if (opponent.tag == "Player")
            {
                PlayerController playerController = opponent.GetComponentInChildren<PlayerController>();

                if (playerController == null)
                {
                    return 0;
                }

                return playerController.ReturnCurrentHullAsPercentage();
            }
            else
            {
                AgentController agentController = opponent.GetComponentInChildren<AgentController>();
                if (agentController == null)
                {
                    return 0;
                }

                // The int cast drops any fractional part of the percentage.
                return (int)((agentController.CurrentHull / agentController.MaxHull) * 100);
            }
        }

        private float LineOfSight(Vector3 origin, Vector3 target, Vector3? agentOfTurret)
        {
            var difference = (Vector2)(target - origin);
            // RaycastAll returns hits ordered by distance, so hits[0] is the collider nearest to
            // origin.
            List<RaycastHit2D> hits = Physics2D.RaycastAll(origin, difference, difference.magnitude).ToList();
            if (hits.Count > 1)
            {
                if (agentOfTurret != null)
                {
                    int ind = hits.FindIndex(x =>
                    {
                        var pos = x.transform.position;
                        // Unity's Vector3 equality allows a tiny tolerance, so this matches the
                        // collider whose transform sits at the turret's position.
                        return agentOfTurret != null && pos == agentOfTurret;
                    });
                    if (ind >= 0)
                    { 
                        hits.RemoveAt(ind); 
                    }
                    // more raycasts might contain the turret itself, in which case we check if the second object is close enough to the shooter to count
                    if (hits.Count > 1)
                    {
                        if (Vector3.Distance(hits[0].transform.position, (Vector3)agentOfTurret) < 4)
                        {
                            hits.RemoveAt(1);
                        }
                    }
                }
                // if origin is inside a wall
                if (hits.Count > 1 && hits[0].transform.position == origin)
                {
                    hits.RemoveAt(1);
                }
            }

            // Exactly one remaining hit counts as line of sight; no hits, or two or more, give 0.
            if (hits.Count == 1)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Writes positions into the passed context as a side effect. The guards below keep the
        /// ClosestAgent and ClosestLandmark lambdas from dereferencing null.
        /// </summary>
        public float Evaluate(IAgentContext agentContext)
        {
            //Need to update position in case the subject has moved.
            if (agentContext.Agent != null)
            {
                agentContext.AgentPosition = agentContext.Agent.transform.position;
            }

            if (agentContext.Opponent != null)
            {
                agentContext.OpponentPosition = agentContext.Opponent.transform.position;
            }


            if (Type == ConditionType.DistanceFromAgents)
            {
                if (agentContext.ClosestAgent == null)
                {
                    return 0;
                }
            }

            if (Type == ConditionType.DistanceFromLandmarks)
            {
                if (agentContext.ClosestLandmark == null)
                {
                    return 0;
                }
            }

            // A ConditionType missing from the table scores 0 instead of throwing.
            if (!_conditionTypes.ContainsKey(Type))
            {
                return 0;
            }

            var result = _conditionTypes[Type](agentContext);
            return result;
        }
    }
}
