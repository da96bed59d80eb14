using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Arbiters;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Core.Result.DifficultyMessages;

namespace Priderel.Core
{
	/// <summary>
	/// A choice within ParentEvent. Its requirements hold both locks and challenges, which
	/// GetQualitiesRequired and GetChallenges split apart.
	/// </summary>
	public class Branch : EntityWithName
	{
		private List<BranchQRequirement> _qualitiesRequired;

		public virtual string Description { get; set; }

		public virtual string Image { get; set; }

		public virtual string ButtonText { get; set; }

		public virtual int ActionCost { get; set; }

		public virtual int CurrencyCost { get; set; }

		public virtual int Ordering { get; set; }

		public virtual Event ParentEvent { get; set; }

		/// <summary>The result when no challenge is failed... or when the branch has no challenge</summary>
		public virtual Event DefaultEvent { get; set; }

		/// <summary>The result when the branch's challenges are passed</summary>
		public virtual Event SuccessEvent { get; set; }

		public virtual Event RareDefaultEvent { get; set; }

		/// <summary>Percent chance of RareDefaultEvent in place of DefaultEvent</summary>
		public virtual int RareDefaultEventChance { get; set; }

		public virtual Event RareSuccessEvent { get; set; }

		/// <summary>Percent chance of RareSuccessEvent in place of SuccessEvent</summary>
		public virtual int RareSuccessEventChance { get; set; }

		/// <summary>
		/// Null events are skipped. The order is default, success, rare default, rare success.
		/// </summary>
		public virtual IEnumerable<Event> ResultEvents
		{
			get
			{
				return new[] { DefaultEvent, SuccessEvent, RareDefaultEvent, RareSuccessEvent }.Where(x => x != null);
			}
		}

		/// <summary>Locks, costs and challenges</summary>
		public virtual List<BranchQRequirement> QualitiesRequired
		{
			// Created on first read, so it is never null to callers.
			get { return _qualitiesRequired ?? (_qualitiesRequired = new List<BranchQRequirement>()); }
			set { _qualitiesRequired = value; }
		}

		/// <returns>The requirements that are not challenges</returns>
		public virtual IEnumerable<BranchQRequirement> GetQualitiesRequired()
		{
			return QualitiesRequired.Where(x => !IsChallenge(x));
		}

		/// <returns>The requirements that are challenges: a roll against DifficultyLevel or DifficultyAdvanced</returns>
		public virtual IEnumerable<BranchQRequirement> GetChallenges()
		{
			return QualitiesRequired.Where(IsChallenge);
		}

		public virtual bool OpenFor(IPossessesQualities ipq)
		{
			return QualitiesRequired.OpenFor(ipq);
		}

		public virtual bool IsOpenForCharacter(Character character)
		{
			return OpenFor(character);
		}

		/// <returns>False when a requirement the character fails hides the branch</returns>
		public virtual bool IsVisibleForCharacter(Character character)
		{
			// A failed requirement hides the branch only when it is not marked
			// VisibleWhenRequirementFailed. An empty requirement list leaves the branch visible.
			return QualitiesRequired.All(x => x.VisibleWhenRequirementFailed || x.SatifiesRequirements(character));
		}

		/// <summary>
		/// The character follows the branch: its challenges are rolled (ChallengeArbiter), and the character moves to the
		/// result event, SuccessEvent when all are passed, else DefaultEvent (each replaced by its rare event at its chance).
		/// Success tells whether the challenges were passed.
		/// </summary>
		public virtual CoreResultInfo Follow(Character character, IList<CharacterBranchAttempt> branchAttempts)
		{
			// If CanFollowBranch refuses, its failure result comes back unchanged and no challenge
			// is rolled.
			var result = character.CanFollowBranch(this);
			if (!result.Success)
				return result;

			var challenges = GetChallenges().ToList();
			var arbiter = new ChallengeArbiter();
			var passed = true;
			// Every challenge is rolled even after one fails, so each roll adds its own message.
			foreach (var challenge in challenges)
			{
				var roll = arbiter.JudgeChallenge(challenge, character, character.RecentlyHadSecondChance);
				result.AddMessage(roll);
				if (roll is DifficultyRollFailureMessage)
					passed = false;
			}

			// SuccessEvent is used only when there was at least one challenge, all were passed and
			// SuccessEvent is set. A branch with no challenges always goes to DefaultEvent or its
			// rare event.
			var resultEvent = challenges.Any() && passed && SuccessEvent != null
				? PickRare(SuccessEvent, RareSuccessEvent, RareSuccessEventChance)
				: PickRare(DefaultEvent, RareDefaultEvent, RareDefaultEventChance);

			// With no challenges, passed stays true, so Success is true.
			result.Success = passed;
			// If the chosen event is null, the character stays where they are and the result is
			// still returned.
			if (resultEvent != null)
				result.Append(character.MoveToEvent(resultEvent, true, branchAttempts));
			return result;
		}

		private static bool IsChallenge(BranchQRequirement requirement)
		{
			// A challenge has a DifficultyLevel, even 0, or a non-empty DifficultyAdvanced.
			// Everything else counts as a lock or a cost.
			return requirement.DifficultyLevel.HasValue || !string.IsNullOrEmpty(requirement.DifficultyAdvanced);
		}

		private static Event PickRare(Event usual, Event rare, int rareChance)
		{
			// The die is rolled only when a rare event exists and its chance is positive. A chance
			// of 25 picks the rare event on a roll of 25 or under.
			if (rare != null && rareChance > 0 && Dice.Instance.RollDice(100) <= rareChance)
				return rare;
			return usual;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
