/*
 * Describes challenge checks on a BaseQRequirement: a challenge number worked out against an
 * IPossessesQualities holder, the challenge type, a difficulty group with its text, and whether
 * second chances are available, affordable and how they are worded.
 */
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Presentation.Enums;
using System.Collections.Generic;

namespace Priderel.Presentation.Interfaces
{
    public interface IDescribesChallenges
    {
        int GetChallengeNumber(BaseQRequirement qRequirement, IPossessesQualities ipq);
        ChallengeType GetChallengeType(BaseQRequirement qRequirement);
        /// <summary>
        /// Callers can pass in the result of GetChallengeNumber, which takes the same requirement
        /// and holder.
        /// </summary>
        KeyValuePair<ChallengeGroup, string> GetChallengLevelAndDescription(BaseQRequirement qRequirement, IPossessesQualities ipq, int challengeNumber);
        bool ChallengeSecondChancesAvailable(BaseQRequirement qRequirement, Character character);
        bool CanAffordSecondChance(Quality secondChanceQuality, IPossessesQualities ipq, int secondChanceCost);
        string GetSecondChanceDescription(BaseQRequirement qRequirement, Character character, int numberOfAttempts);
    }
}
