/*
 * Turns results into text: quality changes and their tooltips, difficulty and second-chance
 * outcomes, and fate, action and avatar changes. It also gives the positions of the XP bar before
 * and after a quality change.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Presentation.Interfaces
{
    public interface IDescribesResults
    {
        string DescribeQualityChange(IQualityChangeMessage changeMessage, Quality associatedQuality);
        string DescribeQualityChangeTooltip(IQualityChangeMessage changeMessage, Quality associatedQuality);
        string DescribeDifficultyResult(IDifficultyResultMessage difficultyMessage, Quality associatedQuality);
        string DescribeSecondChanceResult(Quality secondChanceQuality, Quality challengedQuality, bool succeeded, int secondChanceCost);
        /// <summary>
        /// Returns a double percentage, unlike IDescribesQualities.GetQualityNextLevelPercent,
        /// which returns an int.
        /// </summary>
        double GetStartingXpPercent(IQualityChangeMessage changeMessage, Quality associatedQuality);
        double GetEndXpPercent(IQualityChangeMessage changeMessage, Quality associatedQuality);
        string DescribeFateChange(int changeAmount);
        string DescribeActionChange();
        string DescribeAvatarChange();
    }

}
