/*
 * Weights tactics for an agent through each tactic's GetWeight and the agent's context. It either
 * returns every tactic with its weight or draws one tactic by weighted random choice through the
 * injected random utility.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class TacticService : ITacticService
    {
        private readonly IRandomUtility _randomUtility;
        
        public TacticService(IRandomUtility randomUtility)
        {
            _randomUtility = randomUtility;
        }
        
        /// <summary>
        /// Returns the weights without choosing, so callers can inspect or compare the full
        /// distribution; GetForAgent below does the draw.
        /// </summary>
        public List<Weighted<Tactic>> GetAllForAgent(IEnumerable<Tactic> tacticList, IAgentContext agentContext)
		{
			return tacticList.Select(x => new Weighted<Tactic>(x.GetWeight(agentContext), x)).ToList();
		}


        public Tactic GetForAgent(IEnumerable<Tactic> tacticList, IAgentContext agentContext)
        {
            var choices = tacticList.Select(x => new Weighted<Tactic>(x.GetWeight(agentContext), x));
            return _randomUtility.GetByRandomWeighted(choices.Cast<IWeighted<Tactic>>());
        }
    }
}
