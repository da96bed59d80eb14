/*
 * Builds display data for one story branch as seen by a given character. Name and description go
 * through the formatter's token replacement, and lock states are worked out against that
 * character. The constructor also derives two child lists: challenges (ChallengePresentation) and
 * visible level requirements (QRequirementPresentation). EventPresentation creates these both for
 * an event's parent branch and for each child branch it lists.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.Enums;
using Priderel.Interfaces.Enums;

namespace Priderel.Presentation.PresentationData
{
    public class BranchPresentation : EntityPresentation
    {
        public BranchPresentation(Branch branch, Character character, IStoryFormatter formatter) : base(branch)
        {
            if (branch.ParentEvent != null)
            {
                RootEventId = branch.ParentEvent.Id;
            }
            Id = branch.Id;
            Name = formatter.ReplaceAllTokens(branch.Name, character);
            Image = branch.Image;
            Description = formatter.ReplaceAllTokens(branch.Description, character);
            CurrencyCost = branch.CurrencyCost;
            ActionCost = branch.ActionCost;
            ButtonText = string.IsNullOrEmpty(branch.ButtonText) ? "Go" : branch.ButtonText;
            Ordering = branch.Ordering;
            IsLocked = !branch.IsOpenForCharacter(character);
            // Locked when the branch costs more actions than the character can currently take;
            // e.g. a cost of 2 against 1 eligible action gives true, while equal values give
            // false.
            ActionLocked = (ActionCost > character.EligibleForActionsCount());
            IsExceptionalFriend = false;
            // Stays 0 unless the parent event is a non-root event with a link, in which case it
            // takes the linked event's Id.
            TwistLinkToEventId = 0;

            if (!branch.ParentEvent.IsRootEvent && branch.ParentEvent.LinkToEvent != null)
                TwistLinkToEventId = branch.ParentEvent.LinkToEvent.Id;

            // Only requirements with a numeric difficulty or a non-blank advanced difficulty
            // become challenges. They sort by quality name, and Luck gets a key that compares
            // after ordinary names, so a Luck challenge comes last. The second-chance cost is
            // asked of the character once per challenge.
            Challenges = branch.QualitiesRequired
                .Where(qb => qb.DifficultyLevel.HasValue || !string.IsNullOrWhiteSpace(qb.DifficultyAdvanced))
                .OrderBy(qa => qa.AssociatedQuality.Name == "Luck" ? "zzzzzzzzzzzzzz" : qa.AssociatedQuality.Name)
                .Select(x => new ChallengePresentation(x, character, formatter, character.GetSecondChanceCostForBranch(branch)))
                .ToList();

            // Requirements with neither a minimum nor a maximum level for this character are
            // dropped, and the next statement removes hidden-category ones.
            QualityRequirements = branch.GetQualitiesRequired()
                .Where(qb => qb.GetMinLevelForQualityPossessor(character).HasValue || qb.GetMaxLevelForQualityPossessor(character).HasValue)
                .Select(x => new QRequirementPresentation(x, character, formatter))
                .ToList();
            
            QualityRequirements = QualityRequirements.Where(qr => qr.Category != Category.Hidden).ToList();
        }

        public string Name { get; set; }

        public string Image { get; set; }

        public string Description { get; set; }

        public int CurrencyCost { get; set; }

        public int ActionCost { get; set; }

        public string ButtonText { get; set; }

        public List<ChallengePresentation> Challenges { get; set; }
        
        public List<QRequirementPresentation> QualityRequirements { get; set; }

        public bool ActionLocked { get; set; }

        public bool CurrencyLocked { get; set; }

        public int Ordering { get; set; }

        public bool IsLocked { get; set; }

        public PlanState? PlanState { get; set;}

        public bool IsExceptionalFriend { get; set; }

        public int TwistLinkToEventId { get; set; }

        public bool PreventSecondChances { get; set; }

        public int RootEventId { get; set; }
    }
}
