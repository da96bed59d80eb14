/*
 * Result line for a living story, using that story's subscription message as its only content.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class LivingStoryResultPresentation : ResultPresentation
    {
        public LivingStoryResultPresentation(LivingStory livingStory, IStoryFormatter formatter)
        {
            this.Message = livingStory.SubscriptionMessage;
        }
    }
}
