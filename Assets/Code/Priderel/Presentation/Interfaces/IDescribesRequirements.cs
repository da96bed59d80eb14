/*
 * Gives requirement visuals and text: icon names for requirements and for EventQEffect facets, a
 * tooltip built with an isCost flag, and replacement of formatting tokens.
 */
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Presentation.Interfaces
{
    public interface IDescribesRequirements
    {
        string GetRequirementIcon(BaseQRequirement qRequirement);
        string GetFacetQEffectIcon(EventQEffect qEffect);
        string GetRequirementTooltip(BaseQRequirement qRequirement, IPossessesQualities ipq, bool isCost);
        string ReplaceFormattingTokens(string copy);
    }
}
