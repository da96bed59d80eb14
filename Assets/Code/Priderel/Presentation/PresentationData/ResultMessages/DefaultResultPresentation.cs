/*
 * Result line that carries only a core message's text, with no image, tooltip or quality data.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class DefaultResultPresentation : ResultPresentation
    {
        public DefaultResultPresentation(ICoreMessage message)
        {
            this.Message = message.Message;
        }
    }
}
