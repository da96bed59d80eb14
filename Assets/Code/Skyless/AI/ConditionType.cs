/*
 * Conditions an AI agent can test, numbered from 0 in declaration order, with two aliases and a
 * None of -1.
 */
namespace Skyless.Assets.Code.Skyless.AI
{
    public enum ConditionType
    {
        DistanceFromOpponent,
        DistanceFromAgents,
        DistanceFromLandmarks,
        OpponentsAngleRelativeToAgent,
        AgentsAngleRelativeToOpponent,
        HullRemaining,
        LineOfSight,
        CantRam,
        CantMelee,
        HasRammed,
        HasMeleeAttacked,
        DistanceFromHome,
        PlayersHeadlightOn,
        NodeAngleRelativeToAgent,
        NodeDistanceRelativeToAgent,
        OpponentsHullRemaining,
        CanAttack,
        CanSeeOpponent,
        /// <summary>
        /// HasAttacked equals HasMeleeAttacked (10) and PlayerHeadlight equals PlayersHeadlightOn
        /// (12); None at -1 leaves the others' numbers unchanged.
        /// </summary>
        HasAttacked = HasMeleeAttacked,
        PlayerHeadlight = PlayersHeadlightOn,
        None = -1
    }
}
