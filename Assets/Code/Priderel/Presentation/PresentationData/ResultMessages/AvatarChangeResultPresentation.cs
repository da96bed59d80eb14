/*
 * Result line for an avatar change whose only content is the formatter's description, with no
 * image or tooltip.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class AvatarChangeResultPresentation : ResultPresentation
    {
        public AvatarChangeResultPresentation(IStoryFormatter formatter)
        {
            this.Message = formatter.DescribeAvatarChange();
        }
    }
}
