/*
 * Copies a core message's text, image and image tooltip into a display object. The constructor
 * always sets the default message type and priority 1, and public setters let both be changed
 * afterwards.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    public class ResultMessagePresentation
    {
        public ResultMessagePresentation(ICoreMessage message)
        {
            Message = message.Message;
            Image = message.Image;
            ImageTooltip = message.ImageTooltip;
            MessageType = CoreMessageType.Default;
            Priority = 1;
        }

        public string Message { get; set; }
        public string ImageTooltip { get; set; }
        public string Image { get; set; }
        public CoreMessageType MessageType { get; set; }
        public int Priority { get; set; }
    }
}
