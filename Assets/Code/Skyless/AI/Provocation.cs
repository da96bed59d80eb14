using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    /// <summary>
    /// If you perform the action, you increase the AI's wrath.
    /// If an AI's Wrath gets to zero, it will attack you. Slowly lets wrath come back if you don't do things again.
    /// </summary>
    [CreateAssetMenu(fileName = "NewProvocation", menuName = "Skyless Objects/AI/Wrath/Provocation", order = 5)]
    public class Provocation : ScriptableObject
    {
        public ProvocationEvent ProvocationEvent;              // the event that triggers it
        public QualityRequirement[] QualityRequirements;       // any qualities need for it to count
        public Test[] Conditions;                               // any other conditions needed for a provocation to trigger attack
        public int Severity;                                   // how much wrath it'll remove if successful
        public float Distance;                                 // how far away you can be and still trigger
        public int WrathLimit = 100;                           // if the ai has more than this amount, it won't trigger.
        public bool IgnoreIfTagsMatchAgents;                   // whether they'll be provoked if they're this agents tag
        public ActorTag[] Targets;

        /// <summary>
        /// Passes only if every requirement passes, and an empty array passes. All requirements are
        /// evaluated even after one has failed.
        /// </summary>
        public bool QualityCheck(IQualityRepository qualityRepository, IPossessesQualities possessesQualities, IEnumerable<Quality> currentCharacterEquippedThings)
        {
            bool passes = true;
            foreach (var requirement in QualityRequirements)
            {
                if (!requirement.Test(qualityRepository, possessesQualities, currentCharacterEquippedThings))
                {
                    passes = false;
                }
            }

            return passes;
        }

        /// <summary>
        /// Every condition must be met, and an empty array passes. A Test whose Type is None always
        /// reports unmet, so one such entry makes this check always fail.
        /// </summary>
        public bool ConditionCheck(IAgentContext agentContext)
        {
            bool passes = true;
            foreach (var condition in Conditions)
            {
                if (!condition.IsMet(agentContext))
                {
                    passes = false;
                }
            }

            return passes;
        }
    }
}
