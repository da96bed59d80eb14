/*
 * A condition that holds when its evaluated value lies between Min and Max. A bound of -1 switches
 * that side off.
 */
using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    [Serializable]
    public class Test : Condition
    {
        public float Max;
        public float Min = 0;

        public Test()
        {
            Max = -1;
        }

        private bool InRange(float value)
        {
            // The bounds are cast to int, so a bound such as -1.5 truncates to -1 and also
            // disables that side.
            return ((int) Max == -1 || value <= Max) && ((int) Min == -1 || value >= Min);
        }

        public bool IsMet(IAgentContext agentContext)
        {
            if (Type == ConditionType.None)
            {
				// A test of type None is never met.
				return false;
            }
            return InRange(Evaluate(agentContext));
        }

    }
}
