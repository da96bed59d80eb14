/*
 * Result line for a second chance used on a challenge. It shows the second-chance quality's name
 * and image and stores the cost as Level. The formatter describes the outcome from both qualities,
 * the success flag and that cost.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class SecondChanceResultPresentation : ResultPresentation
    {
        public SecondChanceResultPresentation(ISecondChanceResultMessage messageProperties, Quality secondChanceQuality, Quality challengedQuality, IStoryFormatter formatter)
        {
            this.QualityName = secondChanceQuality.Name;
            this.ImageName = secondChanceQuality.Image;
            this.Level = messageProperties.SecondChanceCost;
            this.Message = formatter.DescribeSecondChanceResult(secondChanceQuality, challengedQuality, messageProperties.Succeeded, messageProperties.SecondChanceCost);
        }        
        
        public string QualityName { get; set; }
        public string ImageName { get; set; }
        public int Level { get; set; }
    }
}
