/*
 * Adapts the shared story formatter for this game by supplying its markup token tables,
 * chance-band wording and per-category display styles, plus quest-specific handling. A quest
 * counts as completed when a quality's description for the given level begins with a "[complete]"
 * tag, and RemoveQuestTokens strips that tag from display text. Icons for objective requirements
 * and for effects use the parent quality's image when there is one. Tooltips for quest and
 * objective requirements are built by the quest and objective requirement-text helpers and passed
 * through ReplaceFormattingTokens. Every other case goes to the base class.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Formatters;
using Priderel.Presentation.Formatters.RequirementTextFormatters;

namespace Skyless.Assets.Code.Skyless.Game.Formatters
{
    public class SkylessStoryFormatter : BaseStoryFormatter
    {
        /// <summary>
        /// Adds no state of its own; all three dependencies go straight to the base formatter.
        /// </summary>
        public SkylessStoryFormatter(IQualityRepository qualityRepository, IAreaRepository areaRepository,
            IDynamicTokenReplacement dynamicTokenReplacement) : base(qualityRepository, areaRepository,
            dynamicTokenReplacement)
        {
        }

        public override Dictionary<string, string> FormattingTokens
        {
            get
            {
                // A fresh dictionary is built on every get, so a caller that edits the result does
                // not change what the next caller sees. A list opens with a newline, each item
                // gets a hollow bullet, the current item a filled one, and every item ends in a
                // newline.
                return new Dictionary<string, string>
                {
                    {"[q-name]", "<b>"},
                    {"[/q-name]", "</b>"},
                    {"[em]", "<i>"},
                    {"[/em]", "</i>"},
                    {"[list]", "\n"},
                    {"[/list]", string.Empty},
                    {"[listitem]", "○ "},
                    {"[listitem-current]", "● "},
                    {"[/listitem]", "\n"}
                };
            }
        }

        public override List<ChallengeLevelDescription> ChallengeDescriptions
        {
            get
            {
                // The number pairs run 0–10, 11–30, 31–40 and on in steps of ten to 91–99, then
                // 100–100, with no gaps or overlaps. Entries up to 40 are hard, 41–70 medium,
                // 71–99 easy, and the single 100 entry has no group. As with the other getters,
                // each access builds a new list.
                return new List<ChallengeLevelDescription>
                {
                    new ChallengeLevelDescription(0, 10, ChallengeGroup.hard, "An almost impossible",
                        "a long shot...but you might win."),
                    new ChallengeLevelDescription(11, 30, ChallengeGroup.hard, "A high-risk",
                        "the odds are strongly against you here."),
                    new ChallengeLevelDescription(31, 40, ChallengeGroup.hard, "A tough",
                        "the odds are against you here."),
                    new ChallengeLevelDescription(41, 50, ChallengeGroup.medium, "A very chancy",
                        "it could go either way."),
                    new ChallengeLevelDescription(51, 60, ChallengeGroup.medium, "A chancy",
                        "it could go either way."),
                    new ChallengeLevelDescription(61, 70, ChallengeGroup.medium, "A modest", "pretty good odds."),
                    new ChallengeLevelDescription(71, 80, ChallengeGroup.easy, "A very modest", "pretty good odds."),
                    new ChallengeLevelDescription(81, 90, ChallengeGroup.easy, "A low-risk", "how can you fail?"),
                    new ChallengeLevelDescription(91, 99, ChallengeGroup.easy, "A straightforward",
                        "a sure thing. Or is it?"),
                    new ChallengeLevelDescription(100, 100, ChallengeGroup.None, "Presents no",
                        "a sure thing. Or is it? Yes, it is.")
                };
            }
        }

        public override List<QualityCategoryAppearance> QualityCategoryAppearances
        {
            get
            {
                // The array form lets one entry cover two categories: contacts and acquaintances
                // share the Basic style, and story and circumstance share WithDescription with
                // Dreams. Quirk alone shows its level.
                return new List<QualityCategoryAppearance>
                {
                    new QualityCategoryAppearance(Category.BasicAbility, QualityAppearance.Default),
                    new QualityCategoryAppearance(Category.MajorLateral, QualityAppearance.Default),
                    new QualityCategoryAppearance(Category.Menace, QualityAppearance.Default),
                    new QualityCategoryAppearance(Category.Dreams, QualityAppearance.WithDescription),
                    new QualityCategoryAppearance(Category.Quirk, QualityAppearance.WithLevel),
                    new QualityCategoryAppearance(new[] {Category.Contacts, Category.Acquaintance},
                        QualityAppearance.Basic),
                    new QualityCategoryAppearance(new[] {Category.Story, Category.Circumstance},
                        QualityAppearance.WithDescription)
                };
            }
        }

        public override Dictionary<string, string> TokenReplacementItems
        {
            get
            {
                // The key is written as a regular expression with $1 referring to its group. It
                // matches a bracketed run containing no closing bracket, so "[a storm]" would
                // become <style="descriptive">a storm</style>.
                return new Dictionary<string, string>
                {
                    {"\\[([^\\]]*)\\]", "<style=\"descriptive\">$1</style>"}
                };
            }
        }

        public override bool HasBeenCompleted(Quality quality, int level)
        {
            // Completion is read from the description text for that level, not from the level
            // number itself.
            var text = quality.GetDescriptionForLevel(level);

            // A level with no description never counts as completed.
            if (string.IsNullOrEmpty(text)) return false;

            // Lower-casing first means "[COMPLETE]" or "[Complete] You found it" both count. The
            // tag must be at the very start, so "Done [complete]" returns false.
            return text.ToLower().StartsWith("[complete]");
        }

        public override string RemoveQuestTokens(string text)
        {
            // Null or empty text is returned as it is.
            if (string.IsNullOrEmpty(text)) return text;

            // Only these two exact spellings are removed, wherever they occur in the text.
            text = text.Replace("[complete]", string.Empty);
            text = text.Replace("[COMPLETE]", string.Empty);

            return text;
        }

        public override string GetRequirementIcon(BaseQRequirement qRequirement)
        {
            // Only Objective requirements get special icons; other categories use the base icon.
            if (qRequirement.AssociatedQuality.Category != Category.Objective) return base.GetRequirementIcon(qRequirement);

            var questObjective = qRequirement.AssociatedQuality;
            // An objective that belongs to a parent quality shows the parent's image rather than
            // its own.
            if (questObjective.ParentQuality != null) return questObjective.ParentQuality.Image;

            return questObjective.Image;
        }

        public override string GetFacetQEffectIcon(EventQEffect qEffect)
        {
            // Unlike GetRequirementIcon, this makes no category check, so any effect whose quality
            // has a parent shows the parent's image.
            var questObjective = qEffect.AssociatedQuality;
            if (questObjective.ParentQuality != null) return questObjective.ParentQuality.Image;

            return questObjective.Image;
        }

        public override string GetRequirementTooltip(BaseQRequirement qRequirement, global::Priderel.Core.Interfaces.IPossessesQualities ipq, bool isCost)
        {
            if (qRequirement.AssociatedQuality.Category == Category.Quest || qRequirement.AssociatedQuality.Category == Category.Objective)
            {
                // The level is the possessor's effective level of the quality, which each
                // description helper receives alongside the bounds.
                var level = ipq.GetEffectiveQualityLevel(qRequirement.AssociatedQuality);

                var quality = qRequirement.AssociatedQuality;

                var minLvl = qRequirement.GetMinLevelForQualityPossessor(ipq);
                var maxLvl = qRequirement.GetMaxLevelForQualityPossessor(ipq);

                if (quality.Category == Category.Quest)
                {
                    // A quest without a parent quality gets the base tooltip.
                    if (qRequirement.AssociatedQuality.ParentQuality == null) return base.GetRequirementTooltip(qRequirement, ipq, isCost);

                    // The checks run in order: both bounds, then max alone, then min alone. For
                    // example, a minimum of 2 and maximum of 5 both have values, so
                    // DesribeMinAndMax is used. If neither bound is set, the branch falls through
                    // to the base call at the end.
                    if (maxLvl.HasValue && minLvl.HasValue) return ReplaceFormattingTokens(QuestQRequirementText.DesribeMinAndMax(quality, minLvl.Value, maxLvl.Value, level));
                    if (maxLvl.HasValue) return ReplaceFormattingTokens(QuestQRequirementText.DescribeMax(quality, maxLvl.Value, level));
                    if (minLvl.HasValue) return ReplaceFormattingTokens(QuestQRequirementText.DescribeMin(quality, minLvl.Value, level));
                }
                else
                {
                    if (qRequirement.AssociatedQuality.ParentQuality == null) return base.GetRequirementTooltip(qRequirement, ipq, isCost);

                    // The parent is passed as an extra argument to each ObjectiveQRequirementText
                    // call.
                    var questRequiredFor = qRequirement.AssociatedQuality.ParentQuality;

                    if (maxLvl.HasValue && minLvl.HasValue) return ReplaceFormattingTokens(ObjectiveQRequirementText.DesribeMinAndMax(quality, questRequiredFor, minLvl.Value, maxLvl.Value, level));
                    if (maxLvl.HasValue) return ReplaceFormattingTokens(ObjectiveQRequirementText.DescribeMax(quality, questRequiredFor, maxLvl.Value, level));
                    if (minLvl.HasValue) return ReplaceFormattingTokens(ObjectiveQRequirementText.DescribeMin(quality, questRequiredFor, minLvl.Value, level));
                }
            }

            // Reached by other categories and by quest or objective requirements with neither
            // bound set.
            return base.GetRequirementTooltip(qRequirement, ipq, isCost);
        }
    }
}
