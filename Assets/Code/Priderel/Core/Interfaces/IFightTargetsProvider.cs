/*
 * Finds fight targets for an attacking character by search type, checks a target's score, and
 * returns a result info for one candidate.
 */
using System.Collections.Generic;
using Priderel.Core.Result;

namespace Priderel.Core.Interfaces
{
    public interface IFightTargetsProvider
    {
        IEnumerable<Character> AcceptableTargetsFor(Character attacker, TargetsSearchType searchType);
        bool ScoreOfTargetIsHighEnough(Character attacker, Character target);
        CoreResultInfo IsAcceptableTarget(Character attacker, Character potentialTarget);
    }
}
