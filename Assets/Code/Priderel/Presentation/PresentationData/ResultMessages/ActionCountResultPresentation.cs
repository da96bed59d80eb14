/*
 * Result line for a change in actions. The formatter writes the text, which also serves as the
 * tooltip, and the fixed "running" image is shown with it.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class ActionCountResultPresentation : ResultPresentation
    {
        public ActionCountResultPresentation(IStoryFormatter formatter)
        {
            this.Message = formatter.DescribeActionChange();
            this.ImageName = "running";
            this.Tooltip = this.Message;
        }

        public string ImageName { get; set; }
        public string Tooltip { get; set; }
    }
}
