/*
 * Converts a story event into display data for one character, in two forms. EventPresentation is
 * the full view with parent branch, setting, deck, child branches, effects and requirements.
 * EventPreviewPresentation is a lighter summary with a teaser and requirements. Text passes
 * through the formatter's token replacement for that character. The full view builds a
 * BranchPresentation for its parent branch and each listed child, and each of those builds its own
 * challenge and requirement entries.
 */
using System.Linq;
using Priderel.Core;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.Enums;
using Priderel.Interfaces.Enums;
using System.Collections.Generic;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Game.Data;
using EventType = Priderel.Presentation.Enums.EventType;

namespace Priderel.Presentation.PresentationData
{
    public class EventPresentation : EntityPresentation
    {
        public EventPresentation(Event theEvent, Character character, IStoryFormatter formatter, bool showBranches = true, bool charCreationOverride = false, SkylessCharacter overrideChar = null) : base(theEvent)
        {
            Id = theEvent.Id;
            Urgency = theEvent.Urgency;
            Name = formatter.ReplaceAllTokens(theEvent.Name, character);
            Description = formatter.ReplaceAllTokens(theEvent.Description, character);
            // The teaser is cut from the already formatted description, so tokens are replaced
            // before shortening.
            Teaser = theEvent.GenerateTeaser(formatter.ReplaceAllTokens(theEvent.Description, character));
            Distribution = theEvent.Distribution;
            // An event reached through a branch shows that branch's image instead of its own.
            Image = theEvent.ParentBranch != null ? theEvent.ParentBranch.Image : theEvent.Image;
            SecondaryImage = theEvent.SecondImage;
            HasLinkedEvent = !theEvent.IsRootEvent && theEvent.LinkToEvent != null;

            if (theEvent.ParentBranch != null)
            {
                ParentBranch = new BranchPresentation(theEvent.ParentBranch, character, formatter);
            }

            if (theEvent.Setting != null)
            {
                Setting = new SettingPresentation(theEvent.Setting);
            }

            ExoticEffects = theEvent.ExoticEffects;
            ChallengeLevel = theEvent.ChallengeLevel;
            Category = theEvent.Category;
            IsInEventUseTree = theEvent.IsInItemUseTree;
            ShowAsMessage = theEvent.ShowAsMessage;
            // Must urgency forbids going back whatever the event's own CanGoBack flag says.
            CanGoBack = theEvent.Urgency != Urgency.Must && theEvent.CanGoBack;
            IsLocked = !theEvent.OpenFor(character);
            IsTwistResult = false;

            // For a non-root event, ParentBranch.ParentEvent is read without a null check, so such
            // events need a parent branch. If that outer event is also non-root, this event is a
            // twist result, and a link on the outer event also sets HasLinkedEvent.
            if(!theEvent.IsRootEvent){
                Event actualEvent = theEvent.ParentBranch.ParentEvent;
                if(!actualEvent.IsRootEvent){
                    IsTwistResult = true;
                    if(actualEvent.LinkToEvent != null){
                        HasLinkedEvent = true;
                    }
                }
            }


            if (theEvent.Deck != null)
            {
                Deck = new DeckPresentation(theEvent.Deck);
            }
            // Since && binds tighter than ||, this reads as showBranches and (no override flag or
            // no override character). Otherwise the next test still builds branches when both
            // override arguments are given, even with showBranches false; failing both,
            // ChildBranches stays null.
            if (showBranches && charCreationOverride == false || showBranches && overrideChar == null)
            {
                // Open branches come first (false sorts before true), then higher Ordering, then
                // lower Id; e.g. open branches with Ordering 5 and 10 and a locked one with 20
                // come out as 10, 5, 20.
                ChildBranches = (
                    from x in theEvent.ChildBranches
                    where x.IsVisibleForCharacter(character)
                    orderby !x.IsOpenForCharacter(character), x.Ordering descending, x.Id
                    select new BranchPresentation(x, character, formatter)
                ).ToList();
            }
            else if (charCreationOverride && overrideChar != null)
            {
                // Here visibility is judged by overrideChar, but sort order and each
                // BranchPresentation still use character.
                ChildBranches = (
                    from x in theEvent.ChildBranches
                    where x.OpenFor(overrideChar)
                    orderby !x.IsOpenForCharacter(character), x.Ordering descending, x.Id
                    select new BranchPresentation(x, character, formatter)
                ).ToList();
            }
            
            // Effects on hidden-category qualities are left out.
            QualityFacetEffects = theEvent.QualitiesAffected.Where(qb => qb.AssociatedQuality.Category != Priderel.Interfaces.Enums.Category.Hidden)
                .Select(x => new QFacetEffectsPresentation(x, character, formatter))
                .ToList();

            QualityRequirements = theEvent.QualitiesRequired
                .Where(qb => qb.GetMinLevelForQualityPossessor(character).HasValue || qb.GetMaxLevelForQualityPossessor(character).HasValue)
                .Where(qb => qb.AssociatedQuality.Category != Priderel.Interfaces.Enums.Category.Hidden)
                .Select(x => new QRequirementPresentation(x, character, formatter))
                .ToList();
        }

        public bool HasLinkedEvent { get; set; }

        public bool ShowAsMessage { get; set; }

        public BranchPresentation ParentBranch { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }

        public string SecondaryImage { get; set; }

        public string Description { get; set; }

        public string Teaser { get; set; }

        public string ExoticEffects { get; set; }

        public int ChallengeLevel { get; set; }

        public Urgency Urgency { get; set; }

        public EventCategory Category { get; set; }

        public bool IsInEventUseTree { get; set; }

        public bool CanGoBack { get; set; }

        public List<BranchPresentation> ChildBranches { get; set; }
        
        public List<QRequirementPresentation> QualityRequirements { get; set; }

        public List<QFacetEffectsPresentation> QualityFacetEffects { get; set; }

        public bool IsLocked { get; set; }
        public bool IsTwistResult { get; set; } 
        public DeckPresentation Deck { get; set; }

        public int Distribution { get; set; }

        public SettingPresentation Setting { get; set; }
    }

    public class EventPreviewPresentation : EntityPresentation
    {
        /// <summary>
        /// Unlike the full view, Description holds only the teaser, Image is the second image,
        /// CanGoBack depends on urgency alone, and hidden-quality requirements are not filtered.
        /// </summary>
        public EventPreviewPresentation(Event theEvent, Character character, IStoryFormatter formatter) : base(theEvent)
        {
            Id = theEvent.Id;
            Urgency = theEvent.Urgency;
            Name = formatter.ReplaceAllTokens(theEvent.Name, character);
            Description = theEvent.GenerateTeaser(formatter.ReplaceAllTokens(theEvent.Description, character));
            Image = theEvent.SecondImage;
            Category = formatter.GetEventType(theEvent);
            CanGoBack = !(theEvent.Urgency == Urgency.Must);
            IsLocked = !theEvent.OpenFor(character);
            EventFrequency = theEvent.Frequency;
            // Decided only for unique events, true when stickiness is 0; other frequencies keep
            // false.
            if(EventFrequency == Frequency.Unique)
            {
                Discardable = theEvent.Stickiness == 0;
            }
        
            
            QualityRequirements = theEvent.QualitiesRequired
                .Where(qb => qb.GetMinLevelForQualityPossessor(character).HasValue || qb.GetMaxLevelForQualityPossessor(character).HasValue)
                .Select(x => new QRequirementPresentation(x, character, formatter))
                .ToList();
        }

        public string Name { get; set; }

        public string Image { get; set; }

        public string Description { get; set; }

        public Urgency Urgency { get; set; }

        public EventType Category { get; set; }

        public bool CanGoBack { get; set; }

        public List<QRequirementPresentation> QualityRequirements { get; set; }

        public bool IsLocked { get; set; }

        public bool Discardable { get; set; }
        public Frequency EventFrequency { get; private set; }
    }
}
