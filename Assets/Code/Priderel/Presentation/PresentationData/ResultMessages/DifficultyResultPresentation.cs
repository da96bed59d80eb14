/*
 * Result line for a challenge against a quality. The formatter writes the outcome text from the
 * message and the quality, and the quality supplies the image. Its formatted description becomes
 * the tooltip, and the message's success flag is copied for the view.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class DifficultyResultPresentation : ResultPresentation
    {
        public DifficultyResultPresentation(IDifficultyResultMessage messagesProperties, Quality associatedQuality, IStoryFormatter formatter)
        {
            Message = formatter.DescribeDifficultyResult(messagesProperties, associatedQuality);
            ImageName = associatedQuality.Image;
            Tooltip = formatter.GetQualityDescription(associatedQuality);
            Succeeded = messagesProperties.Succeeded;
        }

        public string ImageName { get; set; }
        public string Tooltip { get; set; }
        public bool Succeeded { get; set; }
    }
}
