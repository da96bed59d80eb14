using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
	public class Event : EntityWithName, IWorldContained
	{
		/// <summary>
		/// A teaser can run to TEASER_LENGTH plus the three-character ellipsis, so up to 203
		/// characters.
		/// </summary>
		public const int TEASER_LENGTH = 200;

		/// <summary>
		/// These lists are created on first read, so the getters never return null, even after null
		/// has been set.
		/// </summary>
		private IList<Branch> _childBranches;
		private List<EventQRequirement> _qualitiesRequired;
		private List<EventQEffect> _qualitiesAffected;

		public Event()
		{
		}

		public Event(int id)
		{
			Id = id;
		}

		public virtual string Description { get; set; }

		public virtual string Image { get; set; }

		public virtual string SecondImage { get; set; }

		public virtual EventCategory Category { get; set; }

		public virtual Urgency Urgency { get; set; }

		public virtual Frequency Frequency { get; set; }

		public virtual int Distribution { get; set; }

		public virtual Stickiness Stickiness { get; set; }

		public virtual int ChallengeLevel { get; set; }

		/// <summary>
		/// Starts empty rather than null, so it can be read without a null check.
		/// </summary>
		public virtual string ExoticEffects { get; set; } = string.Empty;

		public virtual bool ShowAsMessage { get; set; }

		public virtual bool CanGoBack { get; set; }

		public virtual bool Autofire { get; set; }

		public virtual World World { get; set; }

		public virtual Deck Deck { get; set; }

		public virtual Setting Setting { get; set; }

		public virtual Setting SwitchToSetting { get; set; }

		public virtual Area LimitedToArea { get; set; }

		public virtual Area MoveToArea { get; set; }

		public virtual Domicile MoveToDomicile { get; set; }

		public virtual LivingStory LivingStory { get; set; }

		public virtual Event LinkToEvent { get; set; }

		public virtual Branch ParentBranch { get; set; }

		public virtual IList<Branch> ChildBranches
		{
			get { return _childBranches ?? (_childBranches = new List<Branch>()); }
			set { _childBranches = value; }
		}

		public virtual List<EventQRequirement> QualitiesRequired
		{
			get { return _qualitiesRequired ?? (_qualitiesRequired = new List<EventQRequirement>()); }
			set { _qualitiesRequired = value; }
		}

		public virtual List<EventQEffect> QualitiesAffected
		{
			get { return _qualitiesAffected ?? (_qualitiesAffected = new List<EventQEffect>()); }
			set { _qualitiesAffected = value; }
		}

		/// <summary>A storylet: an event reached from a deck or a card, not as the result of a branch</summary>
		public virtual bool IsRootEvent
		{
			get { return ParentBranch == null; }
		}

		/// <summary>An event with no branches to follow: the storylet ends here</summary>
		public virtual bool IsTerminalEvent
		{
			get { return !ChildBranches.Any(); }
		}

		/// <summary>
		/// True if this event, or any event above it through parent branches, is an ItemUse event.
		/// The walk ends at a root event.
		/// </summary>
		public virtual bool IsInItemUseTree
		{
			get
			{
				if (Category == EventCategory.ItemUse)
					return true;
				return ParentBranch != null && ParentBranch.ParentEvent != null && ParentBranch.ParentEvent.IsInItemUseTree;
			}
		}

		/// <returns>True when the possessor meets all the event's requirements</returns>
		public virtual bool OpenFor(IPossessesQualities ipq)
		{
			return QualitiesRequired.OpenFor(ipq);
		}

		/// <summary>Enacts the event's quality effects that may be had by the possessor</summary>
		public virtual CoreResultInfo BestowQualityEffects(IPossessesQualities ipq)
		{
			// A null possessor counts as success, with nothing enacted.
			if (ipq == null)
				return new CoreResultInfo(true);
			return QualitiesAffected.EnactQualityEffects(ipq);
		}

		/// <summary>Takes the character to the setting, area and domicile the event moves to</summary>
		public virtual CoreResultInfo MoveCharacterIfNecessary(Character character)
		{
			// The setting is changed before the area is moved. Each is done only when it differs,
			// so an unchanged setting or area isn't entered again. The domicile is assigned
			// whenever one is set.
			if (SwitchToSetting != null && character.SettingId != SwitchToSetting.Id)
				character.EnterSetting(SwitchToSetting);

			if (MoveToArea != null && character.CurrentArea != MoveToArea)
				character.MoveToArea(MoveToArea);

			if (MoveToDomicile != null)
				character.CurrentDomicile = MoveToDomicile;

			return new CoreResultInfo(true);
		}

		/// <summary>
		/// The effects of entering the event besides qualities and moves: none are held on the event itself
		/// (exotic effects are carried out by the ExoticEffectService)
		/// </summary>
		public virtual CoreResultInfo ApplyOtherEffects(Character character)
		{
			return new CoreResultInfo(true);
		}

		/// <returns>True when this event has no branches and sends the character straight on to another</returns>
		public virtual bool LinksDirectly()
		{
			return LinkToEvent != null && IsTerminalEvent;
		}

		/// <returns>The description, shortened at a word break to TEASER_LENGTH characters</returns>
		public virtual string GenerateTeaser(string description)
		{
			// Null, empty and short texts come back unchanged, with no ellipsis.
			if (string.IsNullOrEmpty(description) || description.Length <= TEASER_LENGTH)
				return description;

			// Finds the last space at or before index 200. For example, 250 characters whose last
			// such space is at 190 give the first 190 characters plus "...".
			var cut = description.LastIndexOf(' ', TEASER_LENGTH);
			// If there is no space, or only one at index 0, the text is cut at TEASER_LENGTH,
			// mid-word.
			if (cut <= 0)
				cut = TEASER_LENGTH;
			return description.Substring(0, cut).TrimEnd() + "...";
		}

		/// <summary>
		/// Name may be null, so this can return null.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
