/*
 * Picks a Passion for an agent from a list, and the PathNode that passion targets.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.AI
{
    public interface IPassionService
    {
        PathNode GetTargetNode(Passion passion, IAgentContext agentContext);
        Passion GetForAgent(IEnumerable<Passion> passionList, IAgentContext agentContext);
    }
}
