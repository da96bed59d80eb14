/*
 * Result line for a change in fate by the given amount. The formatter writes the text, while the
 * "box" image and the tooltip sentence are the same for every change.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class FateChangeResultPresentation : ResultPresentation
    {
        public FateChangeResultPresentation(int changeAmount, IStoryFormatter formatter)
        {
            this.Message = formatter.DescribeFateChange(changeAmount);
            this.ImageName = "box";
            this.Tooltip = "The world tilts on its axis, very slightly.";
        }

        public string ImageName { get; set; }
        public string Tooltip { get; set; }
    }
}
