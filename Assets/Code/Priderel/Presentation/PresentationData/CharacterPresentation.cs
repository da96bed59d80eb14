/*
 * Flattens a character into a serializable display object, copying status, profile, currency and
 * setting fields and wrapping the current event, user and area in their own presentation types. A
 * shallow build skips the user, social-link and area parts, and the current event, when present,
 * is built without its branch list. A purchase total reads as 0 until IncludeSensitiveData flips a
 * flag that the property getter checks.
 */
using System;
using Priderel.Core;
using Priderel.Interfaces.Entities;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    [Serializable]
    public class CharacterPresentation : EntityPresentation, ICharacter
    {
        /// <summary>
        /// Off by default; only IncludeSensitiveData turns it on, and nothing here turns it back
        /// off.
        /// </summary>
        private bool _includeSensitiveData = false;

        private int _srPurchasedFateInLifetime;

        /// <summary>
        /// The two-argument form builds the deep version.
        /// </summary>
        public CharacterPresentation(Character character, IStoryFormatter formatter) : this(character, true, formatter) { }
        public CharacterPresentation(Character character, bool deep, IStoryFormatter formatter) : base(character)
        {
            // A null character still yields an object: the base constructor marks it IsNull and
            // every other property keeps its default.
            if (character == null)
                return;

            Status = character.Status.ToString();
            Name = character.Name;
            Description = character.Description;
            AvatarImage = character.AvatarImage;
            if (character.AtEvent != null)
            {
                // Passing false for showBranches, with the override arguments at their defaults,
                // leaves AtEvent.ChildBranches null.
                AtEvent = new EventPresentation(character.AtEvent, character, formatter, false);
            }
            SettingId = character.SettingId;
            SettingName = character.SettingName;
            FatePoints = character.FatePoints;
            Gender = character.Gender;
            CustomisationCredits = character.CustomisationCredits;
            // Read from the user even in a shallow build, so the character needs a User either
            // way.
            PrivilegeLevel = character.User.DefaultPrivilegeLevel;
            InventoryState = character.InventoryState;
            PremiumSubscriptionBenefitsApply = character.PremiumSubscriptionBenefitsApply();
            MaxActionsAllowed = character.MaxActionsAllowed;
            JournalIsPrivate = character.JournalIsPrivate;

            if (deep)
            {
                User = new UserPresentation(character.User);
                IsLinkedToFacebook = character.User.IsLinkedToFacebook();
                IsLinkedToTwitter = character.User.IsLinkedToTwitter();

                if (character.CurrentArea != null)
                {
                    CurrentArea = new AreaPresentation(character.CurrentArea, character);
                }
            }
        }
        /// <summary>
        /// Returns the same instance so it can be chained after construction, e.g. new
        /// CharacterPresentation(c, f).IncludeSensitiveData().
        /// </summary>
        public CharacterPresentation IncludeSensitiveData()
        {
            _includeSensitiveData = true;
            return this;
        }
        public bool PremiumSubscriptionBenefitsApply { get; set; }

        public int MaxActionsAllowed { get; set; }

        public string Status { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string AvatarImage { get; set; }

        public EventPresentation AtEvent { get; set; }

        public int? SettingId { get; set; }

        public string SettingName { get; set; }

        public int? InstanceId { get; set; }

        public string InstanceName { get; set; }

        public int FatePoints { get; set; }

        public bool IsCircleOwner { get; set; }

        public string SocialNetworkName { get; set; }

        public bool IsLinkedToFacebook { get; set; }

        public bool IsLinkedToTwitter { get; set; }

        public InventoryState InventoryState { get; set; }

        public int Actions { get; set; }

        public Gender? Gender { get; set; }

        public int ActionsTakenCount { get; set; }

        public int CardsDealtCount { get; set; }

        public int CustomisationCredits { get; set; }

        public PrivilegeLevel PrivilegeLevel { get; set; }

        public UserPresentation User { get; set; }

        public bool JournalIsPrivate { get; set; }

        public AreaPresentation CurrentArea { get; set; }

        public int SRPurchasedFateInLifetime
        {
            // The setter stores the value whatever the flag, so setting the flag later exposes
            // what was already stored.
            get => _includeSensitiveData ? _srPurchasedFateInLifetime : 0;
            set => _srPurchasedFateInLifetime = value;
        }
    }
}
