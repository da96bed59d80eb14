/*
 * Turns game-state objects (quality requirements, quality possessions, events and change messages)
 * into display text and result presentation objects. Most text paths end in
 * ReplaceFormattingTokens, which swaps the subclass's FormattingTokens for their values. Text tied
 * to a character also goes through ReplaceAllTokens. Subclasses supply the token tables, challenge
 * range descriptions and category appearances through abstract properties. The repositories and
 * dynamic-token service given to the constructor are kept for later lookups, and the Get...Result
 * methods wrap incoming change messages in presentation objects, passing this formatter along with
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Priderel.Core;
using Priderel.Core.Arbiters;
using Priderel.Core.DataInterfaces;
using Priderel.Core.ExtensionMethods;
using Priderel.Core.ExtensionMethods.EnumExtensionMethods;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.Strategies;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.Enums;
using Priderel.Presentation.ExtensionMethods;
using Priderel.Presentation.Interfaces;
using EventType = Priderel.Presentation.Enums.EventType;

namespace Priderel.Presentation.Formatters
{
    public abstract partial class BaseStoryFormatter : IStoryFormatter
    {
        /// <summary>
        /// Resolves the quality ids carried by change messages into Quality objects for the result
        /// presentations.
        /// </summary>
        protected readonly IQualityRepository _qualityRepository;
        /// <summary>
        /// Resolves the area id of an area-change message for its presentation.
        /// </summary>
        protected readonly IAreaRepository _areaRepository;
        /// <summary>
        /// Performs the dynamic variable-name step of ReplaceAllTokens and backs
        /// ReplaceDynamicVariableNameTokens.
        /// </summary>
        private readonly IDynamicTokenReplacement _dynamicTokenReplacement;
        /// <summary>
        /// Matches a bracketed pair such as "[a:b]". Text before the colon may contain neither ':'
        /// nor ']', and text after it may contain any character but ']'.
        /// </summary>
        public const string EMBEDDED_STORY_VALUE_REG_EX = @"\[([^:\]])+:([^\]]+)\]";
        /// <summary>
        /// Literal search strings mapped to their replacements. ReplaceFormattingTokens applies
        /// them as plain string replacements, not as patterns.
        /// </summary>
        public abstract Dictionary<string, string> FormattingTokens { get; }


        /// <summary>
        /// Ranges of challenge numbers with their wording. GetChallengLevelAndDescription takes the
        /// first entry whose range holds the number, so list order decides where ranges overlap.
        /// </summary>
        public abstract List<ChallengeLevelDescription> ChallengeDescriptions { get; }
        /// <summary>
        /// Searched in order by GetQualityCategoryAppearance; the first entry that lists a
        /// quality's category supplies its appearance.
        /// </summary>
        public abstract List<QualityCategoryAppearance> QualityCategoryAppearances { get; }
        /// <summary>
        /// Keys are regular expression patterns rather than literals, because ReplaceSimpleTokens
        /// builds a Regex from each key.
        /// </summary>
        public abstract Dictionary<string, string> TokenReplacementItems { get; }

        protected BaseStoryFormatter(IQualityRepository qualityRepository, IAreaRepository areaRepository,
            IDynamicTokenReplacement dynamicTokenReplacement)
        {
            _qualityRepository = qualityRepository;
            _areaRepository = areaRepository;
            _dynamicTokenReplacement = dynamicTokenReplacement;
        }

        #region QualityLevelDescribers

        //********************************************
        //Requirement Description
        //********************************************
        public virtual string GetRequirementIcon(BaseQRequirement qRequirement)
        {
            return qRequirement.AssociatedQuality.Image;
        }

        public virtual string GetFacetQEffectIcon(EventQEffect qEffect)
        {
            return qEffect.AssociatedQuality.Image;
        }

        /// <summary>
        /// Builds the requirement text from the possessor's effective level and applies formatting
        /// tokens. Only when the possessor is a Character does it also run the character, dynamic
        /// and simple passes of ReplaceAllTokens; other possessors keep those tokens unreplaced.
        /// </summary>
        public virtual string GetRequirementTooltip(BaseQRequirement qRequirement, IPossessesQualities ipq,
            bool isCost)
        {
            int qualityLevel = ipq.GetEffectiveQualityLevel(qRequirement.AssociatedQuality);
            string result = ReplaceFormattingTokens(RequirementTextFormatter.RequirementTextFor(qRequirement,
                qualityLevel, ipq, isCost));
            var character = ipq as Character;
            if (character != null)
            {
                result = ReplaceAllTokens(result, character);
            }
            return result;
        }

        /// <summary>
        /// Applies each pair in dictionary enumeration order to the output of the previous pair, so
        /// a replacement value that contains a later key is replaced as well. An empty table
        /// returns the input unchanged.
        /// </summary>
        public string ReplaceFormattingTokens(string copy)
        {
            return FormattingTokens.Aggregate(copy,
                (current, formattingToken) => current.Replace(formattingToken.Key, formattingToken.Value));
        }

        /// <summary>
        /// Returns 0 for requirements without advanced difficulty. Otherwise a new ChallengeArbiter
        /// computes the target number for the difficulty this requirement sets for this possessor;
        /// that number is the challengeNumber GetChallengLevelAndDescription expects.
        /// </summary>
        public int GetChallengeNumber(BaseQRequirement qRequirement, IPossessesQualities ipq)
        {
            ChallengeArbiter c = new ChallengeArbiter();
            IQRequirementWithAdvancedDifficulty ireq = qRequirement as IQRequirementWithAdvancedDifficulty;
            if (ireq == null) return 0;
            return c.GetTargetNumberForDifficultyAndQuality(ireq.AssociatedQuality, ipq,
                ireq.GetDifficultyLevelForQualityPossessor(ipq));
        }

        /// <summary>
        /// Only a quality whose name equals the luck constant exactly, compared case-sensitively,
        /// counts as a luck challenge.
        /// </summary>
        public ChallengeType GetChallengeType(BaseQRequirement qRequirement)
        {
            return qRequirement.AssociatedQuality.Name == DifficultyTextFormatter.LUCK_QUALITY_NAME
                ? ChallengeType.Luck
                : ChallengeType.Standard;
        }

        /// <summary>
        /// Falls back to easy with "No challenge" in two cases: the requirement has no advanced
        /// difficulty, or no description range covers the number. Otherwise it returns the matching
        /// entry's level and that entry's wording for this challenge type.
        /// </summary>
        public KeyValuePair<ChallengeGroup, string> GetChallengLevelAndDescription(BaseQRequirement qRequirement,
            IPossessesQualities ipq, int challengeNumber)
        {
            var ireq = qRequirement as IQRequirementWithAdvancedDifficulty;
            if (ireq == null) return new KeyValuePair<ChallengeGroup, string>(ChallengeGroup.easy, "No challenge");
            var description = ChallengeDescriptions.FirstOrDefault(x => challengeNumber.Between(x.MinRange, x.MaxRange));
            if (description == null) return new KeyValuePair<ChallengeGroup, string>(ChallengeGroup.easy, "No challenge");
            return new KeyValuePair<ChallengeGroup, string>(description.DifficultyLevel,
                description.GetDescription(GetChallengeType(qRequirement)));
        }

        /// <summary>
        /// A second chance is offered only when the character has not recently had one and the
        /// challenged quality names a second-chance quality.
        /// </summary>
        public virtual bool ChallengeSecondChancesAvailable(BaseQRequirement qRequirement, Character character)
        {
            if (character.RecentlyHadSecondChance) return false;
            return qRequirement.AssociatedQuality.SecondChanceQuality != null;
        }

        /// <summary>
        /// True when the possessor holds the second-chance quality at secondChanceCost or higher.
        /// For example, holding 3 against a cost of 2 is affordable.
        /// </summary>
        public bool CanAffordSecondChance(Quality secondChanceQuality, IPossessesQualities ipq, int secondChanceCost)
        {
            return ipq.HasQualityAtLevelOrHigher(secondChanceQuality, secondChanceCost);
        }

        /// <summary>
        /// Expects the challenged quality to have a SecondChanceQuality, which
        /// ChallengeSecondChancesAvailable checks. The affordability result selects which wording
        /// DifficultyTextFormatter builds.
        /// </summary>
        public virtual string GetSecondChanceDescription(BaseQRequirement qRequirement, Character character,
            int secondChanceCost)
        {
            return
                ReplaceFormattingTokens(
                    qRequirement.AssociatedQuality.SecondChanceQuality.GetSecondChanceDescription(secondChanceCost,
                        CanAffordSecondChance(qRequirement.AssociatedQuality.SecondChanceQuality, character,
                            secondChanceCost)));
        }

        /// <summary>
        /// Replaces character tokens, then dynamic variable names, then the simple regex tokens;
        /// each step works on the output of the step before it.
        /// </summary>
        public string ReplaceAllTokens(string text, Character character)
        {
            text = text.ReplaceTokens(character);
            text = _dynamicTokenReplacement.ReplaceDynamicVariableNameTokens(text, character);
            text = ReplaceSimpleTokens(text);
            return text;
        }

        /// <summary>
        /// Runs only the dynamic variable-name step, without the character and simple token passes.
        /// </summary>
        public string ReplaceDynamicVariableNameTokens(string text, Character character)
        {
            return _dynamicTokenReplacement.ReplaceDynamicVariableNameTokens(text, character);
        }

        /// <summary>
        /// Converts for example: (This Place -> The first place on your list of places to visit).
        /// </summary>
        /// <param name="text">String which contains tokens</param>
        /// <returns>Fully formatted string</returns>
        public string ReplaceSimpleTokens(string text)
        {
            // Null input returns null instead of reaching the Regex calls.
            if (text == null) return null;
            foreach (string token in TokenReplacementItems.Keys)
            {
                // Each key is compiled as a pattern on every call, and Regex.Replace treats '$'
                // sequences in the value as substitutions. Keys and values that are meant
                // literally therefore need regex escaping.
                var regEx = new Regex(token);
                text = regEx.Replace(text, TokenReplacementItems[token]);
            }
            return text;
        }


        public string GetQualityLevelAndModifier(BaseQPossession qPossession)
        {
            var qualityLevelDescription = new StringBuilder();
            // Example: Level 5 with modifier -2 gives "5 ", then the negative colour tag with
            // "-2", then "</color>". A zero modifier leaves just "5".
            qualityLevelDescription.Append(qPossession.Level);
            if (qPossession.EffectiveLevelModifier != 0)
            {
                qualityLevelDescription.Append(" ");
                // The sign comes from the chosen tag, which is why the number is appended as an
                // absolute value.
                qualityLevelDescription.Append(qPossession.EffectiveLevelModifier > 0 ? "<color=#c1f19a>+" : "<color=#C83C31>-");
                qualityLevelDescription.Append(Math.Abs(qPossession.EffectiveLevelModifier));
                qualityLevelDescription.Append("</color>");
            }
            return ReplaceFormattingTokens(qualityLevelDescription.ToString());
        }

        /// <summary>
        /// Starts with the quality name. When the category displays levels, the effective level
        /// follows, wrapped in " (" and ")" if the quality has a description for that level.
        /// Otherwise any level description follows after ": ". With neither, only the name is
        /// returned. No token replacement is done here.
        /// </summary>
        public virtual string GetQualityLevelDescription(BaseQPossession qPossession)
        {
            var qualityLevelDescription = new StringBuilder();
            Quality quality = qPossession.AssociatedQuality;
            qualityLevelDescription.Append(quality.Name);
            string desc = quality.QualityLevelDescription(qPossession.EffectiveLevel);
            if (quality.Category.ShouldDisplayLevel())
            {
                if (string.IsNullOrEmpty(desc))
                {
                    qualityLevelDescription.Append(qPossession.EffectiveLevel);
                }
                else
                {
                    qualityLevelDescription.Append(" (");
                    qualityLevelDescription.Append(qPossession.EffectiveLevel);
                    qualityLevelDescription.Append(")");
                }
            }
            else if (!string.IsNullOrEmpty(desc))
            {
                qualityLevelDescription.Append(": ");
                qualityLevelDescription.Append(desc);
            }
            return qualityLevelDescription.ToString();
        }

        public int GetQualityNextLevelPercent(BaseQPossession qPossession)
        {
            // Progress is the XP held, measured against the cost of the single step from Level to
            // Level+1 under the quality's pyramid increase limit.
            var nextQualityLevel = qPossession.Level + 1;
            double levelToLevelCost = new XPChangeStrategy().GetCostForIncreaseFromTo(qPossession.Level, nextQualityLevel,
                qPossession.AssociatedQuality
                    .PyramidNumberIncreaseLimit);

            // Example: 30 XP toward a cost of 120 gives 25. Math.Round's default rounds midpoints
            // to even, so 12.5 becomes 12.
            double percentAchieved = Math.Round((qPossession.XP / levelToLevelCost) * 100, 0);

            return (int)percentAchieved;
        }

        /// <summary>
        /// Description and enhancements are joined by a newline, so when only the enhancements
        /// exist the result starts with that newline. Simple tokens are replaced before formatting
        /// tokens.
        /// </summary>
        public string GetQualityDescription(Quality quality)
        {
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(quality.Description))
            {
                text.Append(quality.Description);
            }

            if (!string.IsNullOrEmpty(quality.EnhancementsDescription))
            {
                text.Append("\n");
                text.Append(quality.EnhancementsDescription);
            }

            var output = text.ToString();
            output = ReplaceFormattingTokens(ReplaceSimpleTokens(output));
            return output;
        }

        /// <summary>
        /// Contains only the AvailableAt text followed by a line terminator, or an empty string
        /// when there is none.
        /// </summary>
        public string GetExpandedQualityDescription(BaseQPossession qPossession)
        {
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(qPossession.AssociatedQuality.AvailableAt))
            {
                text.AppendLine(qPossession.AssociatedQuality.AvailableAt);
            }
            return text.ToString();
        }

        #endregion QualityLevelDescribers

        #region N,O,P

        /// <summary>
        /// A null quality, or a category no appearance entry lists, yields
        /// QualityAppearance.Default.
        /// </summary>
        public QualityAppearance GetQualityCategoryAppearance(Quality quality)
        {
            QualityCategoryAppearance uiCategory = null;
            if (quality != null)
            {
                uiCategory = QualityCategoryAppearances.FirstOrDefault(x => x.Categories.Contains(quality.Category));
            }
            return uiCategory != null ? uiCategory.Appearance : QualityAppearance.Default;
        }

        public EventType GetEventType(Event ev)
        {
            // An event that is always available with distribution 1 is purple whatever its
            // category, because this test runs before the switch.
            if (ev.Frequency.Equals(Frequency.Always) && ev.Distribution == 1)
                return EventType.purple;
            // Any category not listed below falls to standard.
            switch (ev.Category)
            {
                case EventCategory.Gold:
                    return EventType.gold;
                case EventCategory.Ambition:
                case EventCategory.Seasonal:
                    return EventType.silver;
                case EventCategory.QuesticleStart:
                case EventCategory.QuesticleStep:
                case EventCategory.QuesticleEnd:
                    return EventType.bronze;
                case EventCategory.Sinister:
                    return EventType.black;
                default:
                    return EventType.standard;
            }
        }

        #endregion N,O,P


        #region Q

        #region Storylet Decks

        /// <summary>
        /// Chooses one text builder by priority: relationship-capable qualities first, then
        /// set-to-exact changes, then capped changes, then pyramid-number qualities, and otherwise
        /// the standard text.
        /// </summary>
        public string DescribeQualityChange(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            string text;
            if (associatedQuality.RelationshipCapable)
            {
                text = ResultTextFormatters.RelationshipQualityChangeText.GetRelationshipQualityChangeText(changeMessage, associatedQuality);
            }
            else if (changeMessage.IsSetToExactly)
            {
                text = ResultTextFormatters.QualitySetToText.GetQualitySetToText(changeMessage, associatedQuality);
            }
            else if ((associatedQuality.Cap.HasValue && !changeMessage.IsNegative &&
                    (changeMessage.LevelBefore >= associatedQuality.Cap.Value)) ||
                    !changeMessage.ForceCapped.Equals(QualityChangeBehaviour.None))
            {
                text = ResultTextFormatters.QualityAtCapText.GetQualityAtCapText(changeMessage, associatedQuality);
            }
            else if (associatedQuality.UsePyramidNumbers)
            {
                text = ResultTextFormatters.PyramidQualityChangeText.GetPyramidQualityChangeText(changeMessage, associatedQuality);
            }
            else
            {
                text = ResultTextFormatters.StandardQualityChangeText.GetStandardQualityChangeText(changeMessage, associatedQuality);
            }
            // Qualities allowed on the user get the meta message appended before tokens are
            // replaced.
            if (associatedQuality.AllowedOn == QualityAllowedOn.User)
            {
                text = ResultTextFormatters.MetaQualityChangeText.AppendMetaQualityMessage(text);
            }
            return ReplaceFormattingTokens(text);
        }

        public string DescribeQualityChangeTooltip(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            // Non-pyramid qualities and Thing-nature qualities show their plain description. Only
            // the others get the XP tooltip, built from the levels, the XP before and the change.
            if (associatedQuality.UsePyramidNumbers == false ||
                associatedQuality.Nature.Equals(Nature.Thing))
            {
                return this.GetQualityDescription(associatedQuality);
            }
            return ReplaceFormattingTokens(ResultTextFormatters.DifficultyResultPercentages.GetXPTooltip(associatedQuality, changeMessage.LevelBefore, changeMessage.LevelAfter,
                changeMessage.XPBefore,
                changeMessage.XPChange));
        }

        /// <summary>
        /// Paired with GetEndXpPercent. Both measure over the same LevelBefore to LevelAfter span:
        /// this one at XPBefore, the other at XPBefore plus XPChange.
        /// </summary>
        public double GetStartingXpPercent(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            double percentage = ResultTextFormatters.DifficultyResultPercentages
                .GetPercentageXP(associatedQuality, changeMessage.LevelBefore, changeMessage.LevelAfter,
                    changeMessage.XPBefore);
            return percentage;
        }

        public double GetEndXpPercent(IQualityChangeMessage changeMessage, Quality associatedQuality)
        {
            double percentage = ResultTextFormatters.DifficultyResultPercentages
                .GetPercentageXP(associatedQuality, changeMessage.LevelBefore, changeMessage.LevelAfter,
                    changeMessage.XPBefore + changeMessage.XPChange);
            return percentage;
        }

        public string DescribeDifficultyResult(IDifficultyResultMessage difficultyMessage, Quality associatedQuality)
        {
            return
                ReplaceFormattingTokens(difficultyMessage.GetDifficultyResultText(associatedQuality));
        }

        public string DescribeSecondChanceResult(Quality secondChanceQuality, Quality challengedQuality, bool succeeded,
            int secondChanceCost)
        {
            return
                ReplaceFormattingTokens(ResultTextFormatters.SecondChanceResultText.GetSecondChanceResultText(
                    secondChanceQuality, challengedQuality, succeeded, secondChanceCost));
        }

        public string DescribeFateChange(int changeAmount)
        {
            return
                ReplaceFormattingTokens(ResultTextFormatters.FateChangeResultText.GetFateChangeResultText(changeAmount));
        }

        /// <summary>
        /// Fixed text; no token replacement is applied.
        /// </summary>
        public string DescribeActionChange()
        {
            return "Your actions have been refreshed!";
        }
        /// <summary>
        /// Fixed text containing a link tag; no token replacement is applied.
        /// </summary>
        public string DescribeAvatarChange()
        {
            return
                "You have an opportunity to change your face! Use it from the <a href=\"hybrid:Myself/ShowMyselfPage\">Me page</a>.";
        }

        /// <summary>
        /// Each Get...Result method wraps a message in its presentation class, resolving quality or
        /// area ids through the repositories where needed and passing this formatter along.
        /// </summary>
        public IResultPresentation GetResult(ICoreMessage changeMessage)
        {
            return new Priderel.Presentation.PresentationData.ResultMessages.DefaultResultPresentation(changeMessage);
        }
        public IResultPresentation GetQualityResult(IQualityChangeMessage changeMessage)
        {
            return new Priderel.Presentation.PresentationData.ResultMessages.QResultPresentation(_qualityRepository.Get(changeMessage.QualityId), changeMessage, this);
        }
        public IResultPresentation GetChangeAreaResult(IAreaChangeMessage changeMessage)
        {
            return new Priderel.Presentation.PresentationData.ResultMessages.ChangeAreaResultPresentation(_areaRepository.Get(changeMessage.AreaId), this);
        }

        public IResultPresentation GetActionCountResult(IActionCountChangeMessage changeMessage)
        {
            return new Priderel.Presentation.PresentationData.ResultMessages.ActionCountResultPresentation(this);
        }

        public IResultPresentation GetAvatarChangeResult(ICoreMessage changeMessage)
        {
            return new Priderel.Presentation.PresentationData.ResultMessages.AvatarChangeResultPresentation(this);
        }

        public IResultPresentation GetDifficultyResult(IDifficultyResultMessage changeMessage)
        {
            // The challenged quality is looked up by the message's QAssocId.
            return new Priderel.Presentation.PresentationData.ResultMessages.DifficultyResultPresentation(
                changeMessage, _qualityRepository.Get(changeMessage.QAssocId), this);
        }

        public IResultPresentation GetFateChangeResult(ICurrencyChangeMessage changeMessage)
        {
            return new Priderel.Presentation.PresentationData.ResultMessages.FateChangeResultPresentation(
                changeMessage.CurrencyChangeAmount, this);
        }

        public IResultPresentation GetSecondChanceResult(ISecondChanceResultMessage changeMessage)
        {
            // Both the second-chance quality and the challenged quality are resolved by id.
            return new Priderel.Presentation.PresentationData.ResultMessages.SecondChanceResultPresentation(
                changeMessage, _qualityRepository.Get(changeMessage.SecondChanceQId),
                _qualityRepository.Get(changeMessage.ChallengedQId), this);
        }


        #endregion Quest OOP

        /// <summary>
        /// In this base class no quality counts as completed; subclasses may override this because
        /// it is virtual.
        /// </summary>
        public virtual bool HasBeenCompleted(Quality quality, int level)
        {
            return false;
        }

        /// <summary>
        /// Returns the text unchanged unless a subclass overrides this.
        /// </summary>
        public virtual string RemoveQuestTokens(string text)
        {
            return text;
        }

        /// <summary>
        /// Uses the quality's name as the objective name unless a subclass overrides this.
        /// </summary>
        public virtual string GetObjectiveName(Quality quality)
        {
            return quality.Name;
        }
        #endregion Q
    }
}
