/*
 * Picks one Tactic for an agent, or returns a list of Weighted<Tactic> entries for the same
 * inputs.
 */
using System.Collections.Generic;

using Skyless.Assets.Code.Skyless.Utilities.Randomisation;

namespace Skyless.Assets.Code.Skyless.AI {
    public interface ITacticService {
        Tactic GetForAgent(IEnumerable<Tactic> tactics, IAgentContext agent);
        List<Weighted<Tactic>> GetAllForAgent(IEnumerable<Tactic> tactics, IAgentContext agent);
    }
}
