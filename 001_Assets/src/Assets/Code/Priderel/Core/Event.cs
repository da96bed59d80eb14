using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
	public class Event : EntityWithName, IWorldContained
	{
		public const int TEASER_LENGTH = 200;

		private IList<Branch> _childBranches;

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

		public virtual string ExoticEffects { get; set; }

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

		public virtual List<QAssoc.EventQRequirement> QualitiesRequired { get; set; } = new List<QAssoc.EventQRequirement>();

		public virtual List<QAssoc.EventQEffect> QualitiesAffected { get; set; } = new List<QAssoc.EventQEffect>();

		public virtual IList<Branch> ChildBranches
		{
			get { return _childBranches ?? (_childBranches = new List<Branch>()); }
			set { _childBranches = value; }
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

		public virtual bool IsInItemUseTree
		{
			get
			{
				if (Category == EventCategory.ItemUse)
					return true;
				return ParentBranch != null && ParentBranch.ParentEvent != null && ParentBranch.ParentEvent.IsInItemUseTree;
			}
		}

		/// <returns>True when this event has no branches and sends the character straight on to another</returns>
		public virtual bool LinksDirectly()
		{
			return LinkToEvent != null && IsTerminalEvent;
		}

		/// <returns>The description, shortened at a word break to TEASER_LENGTH characters</returns>
		public virtual string GenerateTeaser(string description)
		{
			if (string.IsNullOrEmpty(description) || description.Length <= TEASER_LENGTH)
				return description;

			var cut = description.LastIndexOf(' ', TEASER_LENGTH);
			if (cut <= 0)
				cut = TEASER_LENGTH;
			return description.Substring(0, cut).TrimEnd() + "...";
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
