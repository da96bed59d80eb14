/*
 * Joins eight describer, formatter and token interfaces into one contract. It adds the exceptional
 * friendship quality and its own token replacement that takes a Character.
 */
using Priderel.Core;
using Priderel.Interfaces.PresentationInterfaces;
using Skyless.Assets.Code.Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.Interfaces
{
    public interface IStoryFormatter : IDescribesRequirements,IDescribesChallenges, IDescribesQualities,IDescribesEvents,IDescribesResults,IResultFormatter,IReplacesTokens,IDescribesQuests
    {
        Quality ExceptionalFriendshipQuality { get; }
        string ReplaceDynamicVariableNameTokens(string text, Character character);
    }
}
