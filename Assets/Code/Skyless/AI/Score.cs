/*
 * Scores how close a condition's evaluated value is to a target Value. The score falls off
 * linearly across Range and is scaled by Weight. A negative weight inverts the score, so values
 * far from the target score higher.
 */
using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    [Serializable]
    public class Score: Condition
    {
        public float Value;
        public float Range;
        public float Weight = 1;

        public Score() { }
        
        public float ScoreNode(IAgentContext agentContext)
        {
            float result = Evaluate(agentContext);

            float diff = (result - Value) / Range;

            if (diff < 0)
            {
                diff = -diff;
            }

            // Example: Value 10, Range 5, result 12 gives 0.4, then 0.6. Weight 2 returns 1.2;
            // Weight -2 returns (1 - 0.6) * 2 = 0.8.
            diff = 1 - diff;
            diff = Mathf.Clamp(diff, 0, 1);
            if (Weight < 0)
            {
                diff = 1 - diff;
                diff *= -Weight;
            }
            else
            {
                diff *= Weight;
            }

            return diff;
        }
    }
}
