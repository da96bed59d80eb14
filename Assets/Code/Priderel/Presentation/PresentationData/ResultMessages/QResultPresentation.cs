/*
 * Builds display data for one quality change. The constructor maps the message's numeric priority,
 * copies the levels and quality details, has the formatter write the text and tooltip, and decides
 * whether progress bars apply. Only then are XP percentages fetched and DetermineProgressBarValues
 * run, because that method reads those values. Quest, objective and heirloom-tagged qualities
 * finish in SetupQuests, which may replace the message and then strips its quest tokens.
 */
using System;
using Priderel.Core;
using Priderel.Core.Result.QualityChangeMessages;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    public class QResultPresentation : ResultPresentation
    {
        public ResultMessagePriority Priority { get; set; }
        public Category Category { get; set; }
        public Nature Nature { get; set; }
        public string QualityName { get; set; }
        public string ImageName { get; set; }
        public string Tooltip { get; set; }
        public string TooltipExpanded { get; set; }
        public int LevelBefore { get; set; }
        public double XPBefore { get; set; }
        public int LevelAfter { get; set; }
        public double XPAfter { get; set; }
        public string CustomCSSClass { get; set; }
        public bool isEquippable { get; set; }
        public int LeftScore;
        public int RightScore;
        public double StartPercentage;
        public double EndPercentage;
        public bool UsesProgressBars { get; set; }


        /// <summary>
        /// Better way of knowing what direction the quality went in
        /// </summary>
        public QualityChangeType ChangeType
        {
            // Zero counts as not possessed, so the zero checks come first: 0→3 is Gained and 3→0
            // is Lost, then 2→2 is Unaltered, 2→4 Increased, and 4→2 falls through to Decreased.
            get
            {
                if (this.LevelBefore == 0 && this.LevelAfter != 0)
                    return QualityChangeType.Gained;
                if (this.LevelBefore != 0 && this.LevelAfter == 0)
                    return QualityChangeType.Lost;
                if (this.LevelBefore == this.LevelAfter)
                    return QualityChangeType.Unaltered;
                if (this.LevelBefore < this.LevelAfter)
                    return QualityChangeType.Increased;

                return QualityChangeType.Decreased;
            }
        }


        /// <summary>
        ///     Quest related items below
        /// </summary>

        //Id of the quest id. Can be a root quest or an objective quest. Make sure to strip out quest tokens if present.
        public int QuestId { get; set; }
        public bool QuestCompleted { get; set; }
        public QResultPresentation(Quality associatedQuality, IQualityChangeMessage changeMessage, IStoryFormatter formatter)
        {
            this.IsQualityMessage = true;
            // Priorities 1, 2 and 3 map to Headline, Standard and Hidden; any other value, such as
            // 0 or 4, becomes Standard.
            switch (changeMessage.Priority)
            {
                case 1:
                    this.Priority = ResultMessagePriority.Headline;
                    break;

                case 2:
                    this.Priority = ResultMessagePriority.Standard;
                    break;
                
                case 3:
                    this.Priority = ResultMessagePriority.Hidden;
                    break;

                default:
                    this.Priority = ResultMessagePriority.Standard;
                    break;
            }

            LevelBefore = changeMessage.LevelBefore;
            LevelAfter = changeMessage.LevelAfter;
            QualityName = associatedQuality.Name;
            ImageName = associatedQuality.GetImageForLevel(LevelAfter);
            Message = formatter.DescribeQualityChange(changeMessage, associatedQuality);
            Category = associatedQuality.Category;
            Nature = associatedQuality.Nature;
            UsesProgressBars = UsesProgressBar(changeMessage, associatedQuality);
            Tooltip = formatter.DescribeQualityChangeTooltip(changeMessage, associatedQuality);
            // XP percentages are fetched only when bars are used; otherwise XPBefore and XPAfter
            // stay 0.
            if (UsesProgressBars)
            {
                XPBefore = formatter.GetStartingXpPercent(changeMessage, associatedQuality);
                XPAfter = formatter.GetEndXpPercent(changeMessage, associatedQuality);
            }
            // Only seasonal qualities pass on their CSS classes; for other qualities
            // CustomCSSClass stays null.
            if (associatedQuality.Category == Category.Seasonal)
            {
                CustomCSSClass = associatedQuality.CssClasses;
            }
            isEquippable = associatedQuality.IsEquippable;
            // This must run after the XP values above are set, since most of its cases compare or
            // copy them.
            if (UsesProgressBars)
            {
                DetermineProgressBarValues();
            }

            //Quest specific code
            if (associatedQuality.Category == Category.Quest || associatedQuality.Category == Category.Objective || associatedQuality.Tag.Contains("Heirloom"))
            {
                SetupQuests(associatedQuality, formatter, changeMessage, LevelAfter);
            }
        }

        private void SetupQuests(Quality associatedQuality, IStoryFormatter formatter, IQualityChangeMessage changeMessage, int level)
        {
            // Heirloom is matched as a substring of the tag, so such qualities count as their own
            // quest. Objectives point to their parent instead and keep QuestId 0 when they have
            // none.
            if (associatedQuality.Category == Category.Quest || associatedQuality.Tag.Contains("Heirloom"))
            {
                QuestId = associatedQuality.Id;
            }
            else
            {
                if (associatedQuality.ParentQuality != null)
                    QuestId = associatedQuality.ParentQuality.Id;

                // An objective that drops to level 0 has the formatter's message replaced with the
                // quality's own change description.
                if (level == 0)
                    Message = associatedQuality.GetDescriptionForChange(changeMessage);
            }

            // Runs after any replacement, so the substituted description loses its quest tokens
            // too.
            Message = formatter.RemoveQuestTokens(Message);
            QuestCompleted = formatter.HasBeenCompleted(associatedQuality, level);
        }

        /// <summary>
        /// Bars are used only when the quality uses pyramid numbers and the change was neither an
        /// explicit set nor force-capped, and never for route qualities. The type test is an exact
        /// match, so a subclass of QualityExplicitlySetMessage does not count as an explicit set.
        /// </summary>
        private static bool UsesProgressBar(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            var usesProgressBar = !changeMessage.GetType().Equals(typeof(QualityExplicitlySetMessage)) &&
               associatedQuality.UsePyramidNumbers &&
               changeMessage.ForceCapped == ForceCapped.False;

            if (associatedQuality.Category == Category.Route)
            {
                usesProgressBar = false;
            }
            return usesProgressBar;
        }

        /// <summary>
        /// Sets the scores at the bar's two ends and its fill at start and end, and the first
        /// matching case wins. A rise of one level or more fills from 0 to 100; for example 2→5
        /// gives scores 2 and 5.
        /// </summary>
        private void DetermineProgressBarValues()
        {
            if ((LevelAfter - LevelBefore) >= 1)
            {
                LeftScore = LevelBefore;
                RightScore = LevelAfter;
                StartPercentage = 0;
                EndPercentage = 100;
            }
            else if ((LevelBefore - LevelAfter) >= 2)
            {
                // A drop of two or more levels empties from 100 to 0 with the lower level on the
                // left; 5→2 gives scores 2 and 5.
                LeftScore = LevelAfter;
                RightScore = LevelBefore;
                StartPercentage = 100;
                EndPercentage = 0;
            }
            else if (LevelBefore == LevelAfter && XPBefore < XPAfter)
            {
                // Same level with XP rising spans this level to the next; level 3 going from 20 to
                // 60 gives scores 3 and 4 and a fill from 20 to 60.
                LeftScore = LevelBefore;
                RightScore = LevelAfter + 1;
                StartPercentage = XPBefore;
                EndPercentage = XPAfter;
            }
            else if (LevelBefore == LevelAfter && XPBefore > XPAfter)
            {
                // Same level with XP falling; level 3 going from 60 to 20 gives scores 3 and 4 and
                // a fill from 60 down to 20.
                LeftScore = LevelAfter;
                RightScore = LevelBefore + 1;
                StartPercentage = XPBefore;
                EndPercentage = Math.Abs(XPAfter);
            }
            else if ((LevelBefore - LevelAfter) == 1)
            {
                // A drop of exactly one level empties from full to the new XP; 4→3 with XPAfter 40
                // gives scores 3 and 4 and a fill from 100 to 40.
                LeftScore = LevelAfter;
                RightScore = LevelBefore;
                StartPercentage = 100;
                EndPercentage = Math.Abs(XPAfter);
            }
            else if (LevelBefore == LevelAfter && Equals(XPBefore, XPAfter))
            {
                // Same level with equal XP shows a full bar that does not move, with the same
                // score on both ends.
                LeftScore = LevelBefore;
                RightScore = LevelAfter;
                StartPercentage = 100;
                EndPercentage = 100;
            }
            else
            {
                LeftScore = LevelBefore;
                RightScore = LevelAfter;
                StartPercentage = XPBefore;
                EndPercentage = XPAfter;
            }
        }
    }
}
