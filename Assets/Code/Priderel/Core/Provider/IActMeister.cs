/*
 * Handles acts between characters: enacting a branch on a target with a user message, checking
 * inviter and invitee eligibility for an act, inviting externally by access code, and listing
 * invitee options by branch id.
 */
using Priderel.Core.Result;

namespace Priderel.Core.Provider
{
    public interface IActMeister
    {
        CoreResultInfo EnactActOnTarget(Branch downBranch, Character actingCharacter, Character actedOnCharacter, string userMessage);
        bool InviterIsEligibleToInvite(Character inviter, Character invited, Act act);
        bool InviteeIsEligibleForAct(Character inviter, Character invited, Act act);
        AccessCode InviteExternal(Character character, Branch branch);
        ActInviteeSelectionViewData GetInviteeOptions(int branchId);
    }
}
