/*
 * Maps each kind of message to an IResultPresentation, with one Get method per message interface.
 * GetResult and GetAvatarChangeResult both take a plain ICoreMessage.
 */
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Interfaces.PresentationInterfaces
{
    public interface IResultFormatter
    {
        IResultPresentation GetResult(ICoreMessage coreMessage);
        /// <summary>
        /// Of the message interfaces taken here, only IQualityChangeMessage extends ICoreMessage,
        /// so a quality change can also be passed to GetResult.
        /// </summary>
        IResultPresentation GetQualityResult(IQualityChangeMessage changeMessage);
        IResultPresentation GetChangeAreaResult(IAreaChangeMessage coreMessage);
        IResultPresentation GetActionCountResult(IActionCountChangeMessage coreMessage);
        IResultPresentation GetAvatarChangeResult(ICoreMessage coreMessage);
        IResultPresentation GetDifficultyResult(IDifficultyResultMessage coreMessage);
        IResultPresentation GetFateChangeResult(ICurrencyChangeMessage coreMessage);
        IResultPresentation GetSecondChanceResult(ISecondChanceResultMessage coreMessage);
        IResultPresentation GetLivingStoryResult(ILivingStoryMessage coreMessage);
    }
}
