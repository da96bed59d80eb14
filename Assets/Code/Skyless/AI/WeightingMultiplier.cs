/*
 * Serializable pairing of an integer multiplier with a Test condition.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.AI {
    [Serializable]
    public class WeightingMultiplier {

        public int Multiplier;
        public Test Condition;
        
    }
}
