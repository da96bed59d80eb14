/*
 * Result line for moving to a new area. The area's move message is both the text and the tooltip,
 * and "staircase" is shown when the area has no image name.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class ChangeAreaResultPresentation : ResultPresentation
    {
        public ChangeAreaResultPresentation(Area newArea, IStoryFormatter formatter)
        {
            this.Message = newArea.MoveMessage;
            this.ImageName = newArea.ImageName ?? "staircase";
            this.Tooltip = this.Message;
        }

        public string ImageName { get; set; }
        public string Tooltip { get; set; }
    }
}
