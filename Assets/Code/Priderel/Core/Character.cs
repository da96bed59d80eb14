using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Priderel.Core.ExtensionMethods;
using Priderel.Core.ExtensionMethods.EnumExtensionMethods;
using Priderel.Core.Interfaces;
using Priderel.Core.Interfaces.Observer;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Core.Result.DifficultyMessages;
using Priderel.Core.Strategies;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;

namespace Priderel.Core
{
	public partial class Character : EntityWithName, IPossessesRelationshipQualities, Interfaces.Observer.IObservable<ICharacterObserver>, IWorldContained
	{

		/// <summary>
		/// One lock shared by every character. It guards only the get and set of the StoryletCards
		/// reference, not changes to the list itself.
		/// </summary>
		public static object StoryletCardsReadWriteLock = new object();
		
		/// <summary>
		/// A lookup built from QualitiesPossessedList on first use and never rebuilt. Possessions
		/// added later reach it only where code adds them, as internalEnactQEffect does after each
		/// effect.
		/// </summary>
		private Dictionary<Quality, CharacterQPossession> _qualitiesPossessedDictionary;
		private readonly ICurrencyStrategy _currencyStrategy;
		public const int TICK_DURATION = 10;
		/// <summary>
		/// Matches &lt;, &gt;, ., | or an apostrophe, or two underscores in a row.
		/// </summary>
		public const string CHARNAME_REG_EX = "[<>.|']|(__)";
		/// <summary>
		/// _observers is created here. Observer methods rely on it being non-null.
		/// </summary>
		public Character(Setting s, Event atEvent, Persona _currentPersona)
		{
			Setting = s;
			AtEvent = atEvent;
			currentPersona = _currentPersona;
			QualitiesPossessedList = new List<CharacterQPossession>();
			JournalEntries = new List<JournalEntry>();
			StoryletCards = new List<StoryletCard>();
			Outfits = new List<Outfit>();
			CreatedAt = Clock.Instance.Now();
			Status = CharacterStatus.Active;
			InventoryState = InventoryState.Expanded;
			RecentlyHadSecondChance = false;
			_observers = new List<ICharacterObserver>();
		}

		/// <summary>
		/// Setting, AtEvent and the persona all start as null.
		/// </summary>
		public Character()
			: this(null, null, null) 
		{
		}

		public virtual Dictionary<Quality, CharacterQPossession> QualitiesPossessedDictionary()
		{
			if (_qualitiesPossessedDictionary == null)
				_qualitiesPossessedDictionary = QualitiesPossessedList.ToDictionary(x => x.AssociatedQuality, x => x);
			return _qualitiesPossessedDictionary;
		}

		/// <summary>
		/// We never persist this value, but it's used to determine if a character is to be displayed
		/// in certain reporting contexts (News of players in areas)
		/// </summary>
		public bool IsContact { get; set; }
		public virtual string Hash { get; set; }

		public virtual ICurrencyStrategy CurrencyStrategy
		{
			get { return _currencyStrategy; }
		}
		
		CharacterStatus _status;
		public virtual CharacterStatus Status
		{
			get { return _status; }
			set
			{
				// Observers are told only when the status really changes. Setting the same value
				// again is silent.
				var pushNotification = !(_status == value);
				_status = value;
				if (pushNotification)
					foreach (var iObserver in _observers)
					{
						iObserver.StatusChange(this);
					}
			}
		}
		public virtual World World { get; set; }

		public virtual string Description { get; set; }
		public virtual string AvatarImage { get; set; }

		/// <summary>
		/// The amount of shiny silver roofcaps the player possesses
		/// </summary>
		public virtual int Dosh { get; set; }


		public virtual Event AtEvent { get; set; }

		public virtual User User { get; set; }

		public virtual int? SettingId
		{
			// Null when outside every setting. MoveToEvent throws in that case.
			get { return Setting == null ? null : (int?) Setting.Id; }
		}

		public virtual string SettingName
		{
			get { return Setting == null ? "(outside)" : Setting.Name; }
		}

		public virtual Setting Setting { get; set; }

		public virtual Area CurrentArea { get; set; }

		public virtual Area CurrentLeague { get; set; }

		public virtual Domicile CurrentDomicile { get; set; }

		public virtual Invitation CurrentSocialEvent { get; set; }

		public virtual CombatStrategy CurrentCombatStrategy { get; set; }

		public virtual IList<JournalEntry> JournalEntries { get; set; }

		public virtual IList<GeneratedWorld> CharacterGeoData { get; set; }
		
		IList<StoryletCard> _storyletCards;

		public virtual IList<StoryletCard> StoryletCards
		{
			get
			{
				lock (StoryletCardsReadWriteLock)
				{
					return _storyletCards;
				}

			}
			set
			{
				lock (StoryletCardsReadWriteLock)
				{
					_storyletCards = value;
				}
			}
			
		}

		public virtual IList<Outfit> Outfits { get; set; }

		// Fields not persisted
		protected List<ICharacterObserver> _observers;

		public virtual bool JournalIsPrivate { get; set; }

		//Q tutorial progress
		public virtual int TutorialProgress { get; set; }

		//Earned wherever, used wherever
		public virtual int CustomisationCredits { get; set; }

		public virtual int SRPurchasedFatePointsInLifetime { get; set; }
    	public virtual int FatePointsGainedThroughGameInLifetime { get; set; }
		/// <summary>
		/// How many premium 'credits' the character has
		/// </summary>

		public virtual int FatePoints { get; set; }

		public virtual DateTime? PremiumSubUntil { get; set; }

		public virtual bool PremiumSubIsRenewing { get; set; }

		/// <summary>
		/// False only while premium benefits apply and the subscription is renewing.
		/// </summary>
		public bool CanApplyNonRenewingSubscription()
		{
			if (PremiumSubscriptionBenefitsApply() && PremiumSubIsRenewing)
				return false;

			return true;
		}

		public virtual DateTime? CreatedAt { get; set; }

		//This shows the number of matches the player has won this combat at the current setting.
		public virtual int FightScore { get; set; }

		//Ticks are a new way to consider the number of Actions or Cards available.
		//This is the tick we calculated last, so we can work out how many ticks have passed since
		public virtual long PreviousTick { get; set; }
		//Actions are a consumable that represent the number of times the player can make one of these requests
		public virtual int Actions { get; set; }
		//Cards do the same thing for Storylets

		public virtual int Cards { get; set; }
	

		Persona currentPersona;

		public virtual int? CurrentPersonaID
		{
			get { return currentPersona == null ? null : (int?) currentPersona.Id; }
		}

		public virtual string CurrentPersonaName
		{
			get { return currentPersona == null ? String.Empty : currentPersona.Name; }
		}

		public virtual Gender? Gender { get; set; }

		public virtual DateTime ActionsCountReckonedFrom { get; set; }

		public virtual DateTime CardsCountReckonedFrom { get; set; }

		public virtual int ActionsTakenInPeriod { get; set; }

		public virtual DateTime ActionPeriodBeganAt { get; set; }

		public virtual DateTime LastGaveBuff { get; set; }

		//when last starred, so no more actions can be conferred
		public virtual DateTime? HidAt
		{
			get;
			set;
		}


		public virtual DateTime? GotFreeActionRefreshAt
		{
			get;
			set;
		}

		public virtual bool IsHiding()
		{
			return HidAt.HasValue;
		}

		//to do with the Mementoes!
		public virtual Quality MantelpieceItem { get; set; }

		public virtual Quality ScrapbookStatus { get; set; }

		public virtual IList<CharacterBranchAttempt> BranchAttempts { get; set; }

		/// <summary>
		/// Each tick passed adds one action and one card, up to the bank and deck limits. For
		/// example, PreviousTick 100, current tick 103, 5 actions and a cap of 20 give 8. A count
		/// already above its cap is lowered to the cap.
		/// </summary>
		public virtual void EvaluateTicks()
		{
			var difference = (CurrentTick() - PreviousTick);
			if (difference > 0)
			{
				Actions = (int) Math.Min(Actions + (difference), GetCurrentMaxActionBankSize());
				Cards = (int) Math.Min(Cards + (difference), MaxDeckSize());
				// PreviousTick moves only when at least one tick has passed, so partial ticks
				// carry over.
				PreviousTick = CurrentTick();
			}
		}

		/// <summary>
		/// Counts whole 10-minute periods since the User was created: 35 minutes gives 3. User must
		/// be set.
		/// </summary>
		private long CurrentTick()
		{
			return (long) ((Clock.Instance.Now() - this.User.CreatedAt).TotalMinutes / TICK_DURATION);
		}

		public virtual int GetSecondChanceCostForBranch(Branch b)
		{
			// With no record of attempts on this branch, a second chance costs 1.
			if (BranchAttempts == null)
			{
				return 1;
			}

			var attempt = BranchAttempts.FirstOrDefault(x => x.Branch == b);
			if (attempt == null)
			{
				return 1;
			}
			return attempt.GetSecondChanceCost();
		}

		public virtual Quality GetMantelpieceItem()
		{
			return ReturnSelectedQualityIfPossessed(MantelpieceItem);
		}
		public virtual Quality GetScrapbookStatus()
		{
			return ReturnSelectedQualityIfPossessed(ScrapbookStatus);
		}

		public virtual void SetMantelpieceItem(Quality mantelpieceItem)
		{
			MantelpieceItem = mantelpieceItem;
		}

		public virtual void SetScrapbookStatus(Quality scrapbookStatus)
		{
			ScrapbookStatus = scrapbookStatus;
		}

		/// <summary>
		/// Reading has side effects: the quality's Cap is recalculated, and a Level above it is
		/// lowered to it. For example, Level 12 with Cap 10 becomes 10. A quality not held returns
		/// null.
		/// </summary>
		public CharacterQPossession GetPossession(Quality quality)
		{

			CharacterQPossession possession = null;

			if (QualitiesPossessedDictionary().ContainsKey(quality))
			{
				possession = QualitiesPossessedDictionary()[quality];

				possession.AssociatedQuality.RecalculateCap(this);

				if (possession.AssociatedQuality.Cap != null && possession.Level > possession.AssociatedQuality.Cap)
				{
					possession.Level = (int)possession.AssociatedQuality.Cap;
				}
			}
			return possession;

		}

		public virtual Quality ReturnSelectedQualityIfPossessed(Quality quality)
		{
			var qp = GetPossession(quality);
			// The chosen quality is returned only while it is held at an effective level above 0.
			if (qp != null && qp.EffectiveLevel > 0)
			{
				return quality;
			}
			return null;
		}

		// Inventory state - true if the left panel is collapsed, false if it is expanded
		public virtual InventoryState InventoryState { get; set; }

		/// <summary>
		/// Slots are themselves Things, so only slots held at a positive effective level are looked
		/// at. Each gives the quality equipped in it.
		/// </summary>
		public virtual IEnumerable<Quality> EquippedThings
		{
			get
			{
				return
					ThingQualitiesPossessed()
						.Where(x => x.AssociatedQuality.IsSlot && x.EquippedPossession != null)
						.Select(x => x.EquippedPossession.AssociatedQuality);
			}

		}

		public virtual void UpdateOutfitItem(Category category, Quality q)
		{
			// SingleOrDefault throws if more than one outfit is selected, or if the outfit has
			// more than one item for a category. With no outfit selected, nothing is recorded.
			var outfit = Outfits.SingleOrDefault(x => x.Selected);
			if (outfit == null)
				return;

			var outfitItem = outfit.Items.SingleOrDefault(x => x.Category == category);

			// A null quality removes the category's item, so the slot is recorded as empty.
			if (q == null)
			{
				if (outfitItem != null)
				{
					outfit.Items.Remove(outfitItem);
				}
				return;
			}
			if (outfitItem == null)
			{
				outfitItem = new OutfitItem()
				{
					Category = category,
					Quality = q,
					Outfit = outfit
				};
				outfit.Items.Add(outfitItem);
			}

			outfitItem.Quality = q;
		}

		
		/// <summary>
		/// Single throws unless exactly one outfit has this id.
		/// </summary>
		public virtual Outfit ChangeOutfit(int outfitId)
		{
			foreach (var outfit in Outfits)
			{
				// Deselects first so that UpdateOutfitItem, called by the unequips below, finds no
				// selected outfit and leaves the old outfit's items as they were.
				outfit.Selected = false;
			}
			var slotsToChange = QualitiesPossessedList.Where(x => x.AssociatedQuality.IsSlot).ToList();
			var outfitToChangeTo = Outfits.Single(x => x.Id == outfitId);
			
			foreach (var characterQPossession in slotsToChange)
			{
				//remove existing items
				if (characterQPossession.EquippedPossession != null)
					UnequipThing(characterQPossession.EquippedPossession.AssociatedQuality, true, false);
			}

			// Selected before equipping, so each EquipThing records its item in the new outfit.
			outfitToChangeTo.Selected = true;
			
			foreach (var slot in slotsToChange)
			{
				var outfitItem =
						outfitToChangeTo.Items.SingleOrDefault(x => x.Category == slot.AssociatedQuality.Category);

				if (outfitItem != null && outfitItem.Quality != null)
				{
					// Failures are not checked. A slot limited to an area other than CurrentArea
					// keeps its state.
					EquipThing(outfitItem.Quality, false);
				}

			}

			return outfitToChangeTo;
		}




		public virtual bool RecentlyHadSecondChance { get; set; }

		public virtual int? RecentlyHadSecondChanceOnBranchId { get; set; }


		public virtual int MaxHandSize
		{
			get {
				// A setting's positive MaxCardsAllowed comes first, then the domicile's hand size,
				// and 3 only when neither applies.
				if (Setting != null && Setting.MaxCardsAllowed > 0)
					return Setting.MaxCardsAllowed;

				if (CurrentDomicile != null)
					return CurrentDomicile.MaxHandSize;

				return 3;
			}
			
		}

		public virtual int MaxActionsAllowed
		{
			get
			{
				if (Setting != null)
					return Setting.MaxActionsAllowed;

				// Outside a setting this returns 10, which is the value of TICK_DURATION.
				return TICK_DURATION;
			}
		}

		
		/// <summary>
		/// A map of quality enums to current Quality level
		/// </summary>
		IEnumerable<BaseQPossession> IPossessesQualities.
			QualitiesPossessed
		{
			get { return QualitiesPossessedList.Cast<BaseQPossession>(); }
		}

		public virtual IList<CharacterQPossession> QualitiesPossessedList { get; set; }


		public virtual IEnumerable<CharacterQPossession> StatusQualitiesPossessed()
		{
			return
				QualitiesPossessedList.Where(
					qp => qp.AssociatedQuality.Nature == Nature.Status && qp.EffectiveLevel > 0);
		}
		public virtual IEnumerable<CharacterQPossession> ThingQualitiesPossessed()
		{
			return
				QualitiesPossessedList.Where(
					qp => qp.AssociatedQuality.Nature == Nature.Thing && qp.EffectiveLevel > 0);
		}

		public virtual IList<AccessCodeUse> AccessCodes { get; set; }


		public virtual void MoveToArea(Area area)
		{

			if (area != null && area.PremiumSubRequired && !PremiumSubscriptionBenefitsApply())
				throw new Exception("Character attempted to move to a Premium Sub area without subscription");
			this.CurrentArea = area;


		}

		public virtual void ConferExtraActions(int number)
		{
			ConferExtraActions(number, true);
		}

		//full refresh
		public virtual void RefreshActions()
		{
			Actions = MaxActionsAllowed;
		}

		public virtual void ConferExtraActions(int number, bool conferActionsInPeriod)
		{
			// Capped at the bank size, which doubles with premium benefits.
			Actions = Math.Min(Actions + number, GetCurrentMaxActionBankSize());

		}

	
		public virtual void CountActionsTaken(int numActions)
		{
			// Floors at 0, but observers are told the requested number even when fewer actions
			// were left.
			Actions = Math.Max(0, Actions - numActions);

			foreach (var iObserver in _observers)
			{
				iObserver.ActionTaken(this, numActions);
			}
		}

		public virtual void CountActionTaken()
		{
			CountActionsTaken(1);
		}

		public virtual void ConferExtraCards(int number)
		{
			//You just got a free card. It's not unlimited but might as well start topping up by this amount.
			Cards = Math.Min(MaxDeckSize(), Cards + number);

		}

		/// <summary>
		/// Setting must be set. With premium benefits the bank is twice the setting's
		/// MaxActionsAllowed.
		/// </summary>
		public virtual int GetCurrentMaxActionBankSize()
		{
			if (PremiumSubscriptionBenefitsApply())
				return Setting.MaxActionsAllowed*2;
			return Setting.MaxActionsAllowed;

		}

		public virtual int EligibleForActionsCount()
		{
			//Just the actions bank.
			return Actions;
		}

		public virtual int SecondsBeforeNextAction()
		{
			// Counts from the last reckoned tick. With PreviousTick 3 and 35 minutes since
			// creation, that tick was at 30 minutes, so 600 - 300 = 300 seconds. If EvaluateTicks
			// has not run for over a tick, the result is negative.
			return Convert.ToInt32(TICK_DURATION*60 - (Clock.Instance.Now() - this.User.CreatedAt.AddMinutes(this.PreviousTick*TICK_DURATION)).TotalSeconds);
		}

		public virtual int MaxDeckSize()
		{
			// A deck of 10 with premium benefits, 6 without.
			return PremiumSubscriptionBenefitsApply() ? TICK_DURATION : 6;
		}

		public virtual int EligibleForCardsCount()
		{
			// Lack of Setting means that can't see any storylets. Setting will be null if the Character is
			// outside of all Storylets.
			if (Setting == null)
			{
					return 0;
			}
			//if a setting allows free play then they can play forever or have infinite cards
			if (Setting.MaxCardsAllowed > 0)
			{
				return Int32.MaxValue;
			}
			return this.Cards;
		}

		public virtual void CountCardsTaken(int numCards)
		{
			//Count decremented but this is now based on Ticks
			Cards = Math.Max(0, Cards - numCards);

			foreach (var iObserver in _observers)
			{
				iObserver.CardTaken(this, numCards);
			}
		}

		public virtual int SecondsBeforeNextCard()
		{
			//Just return action timer as these are now interlinked.
			return SecondsBeforeNextAction();
		}

		public virtual DateTime EligibleForNextFreeActionRefreshAt()
		{
			//He could start the free action bar refresh now
			if (!GotFreeActionRefreshAt.HasValue)
				return Clock.Instance.Now();

			// The next free refresh comes 24 hours after the last one.
			return GotFreeActionRefreshAt.Value.AddHours(24);
		}

		//was a premium time remaining for the current user
		public virtual bool PremiumSubscriptionBenefitsApply()
		{
			if (!PremiumSubUntil.HasValue)
				return false;

			if (PremiumSubUntil.HasValue && PremiumSubUntil > Clock.Instance.Now())
				return true;
			return false;
		}

		public virtual QualityAllowedOn PossessorType
		{
			get { return QualityAllowedOn.Character; }
		}

		public virtual int OwnQualitiesCount
		{
			get { return QualitiesPossessedList.Count(x => x.Level > 0); }
		}

		public override string ToString()
		{
			return Name;
		}

		#region Action methods

		public virtual CoreResultInfo CanFollowBranch(Branch b)
		{
			// Succeeds only when the character is at the branch's parent event, compared by Id,
			// and the branch is open. b.ParentEvent must be set.
			var result = new CoreResultInfo(false);
			// Can follow the branch if:
			// it is a continuation of the current character event
			if (AtEvent != null)
			{
				//bit of a hack
				if (AtEvent.Id != b.ParentEvent.Id)
					return result;
			}
			else
			{
				
				return result;
			}
	
			// branch is currently open
			if (!b.IsOpenForCharacter(this))
			{
				return result;
			}

			result.Success = true;

			return result;

		}

		public virtual bool HasActionsOrEntitledToPlay(int actionsRequired)
		{
			// A pending second chance lets the character play even without enough actions.
			if (EligibleForActionsCount() < actionsRequired && !RecentlyHadSecondChance)
			{
					return false;
			}
			return true;
		}

		

		public virtual CoreResultInfo MoveToEvent(Event e, bool withQualityEffects, IList<CharacterBranchAttempt> branchAttempts)
		{
			// Set before any check, so it changes even when the move is refused or throws. User
			// must be set.
			User.LastActiveAt = Clock.Instance.Now();
			var result = new CoreResultInfo(false);
			// Already at the event: this succeeds without applying its effects again.
			if (AtEvent != null && AtEvent.Id == e.Id)
			{
				result.Success = true;
				return result;
			}

			if (!SettingId.HasValue)
			{
				throw new InvalidOperationException("Can't enter an event if you're not in an instance");
			}

			// ItemUse events may be entered from any setting. Other root events must belong to the
			// current setting.
			if (e.Category != EventCategory.ItemUse) //can enter outside setting
			{
				if (e.IsRootEvent && e.Setting != null && (SettingId != e.Setting.Id || !SettingId.HasValue))
				{
					throw new InvalidOperationException(
						String.Format("Can't enter event id {0} from setting id {1} when in an instance based on setting id {2}",
							e.Id, e.Setting.Id, SettingId));
				}
			}

			result.Success = true;

			// AtEvent is set before the moves and effects, so they see the new event.
			AtEvent = e;
			
			result.Append(e.MoveCharacterIfNecessary(this));

			result.Append(e.ApplyOtherEffects(this));

			
			// Begin the Living Story session
			if (e.LivingStory != null)
			{
				result.AddMessage(new LivingStoryStartedMessage(
					e.LivingStory.BeginForCharacter(this)));
			}
			// Apply quality effects if necessary
			if (withQualityEffects)
			{
				// The User's effects are applied before the character's. On this path
				// BranchAttempts is not replaced here.
				result.Append(e.BestowQualityEffects(User));
				return result.Append(e.BestowQualityEffects(this));
			}
			else
			{
				//QEffects will do that anyway. Otherwise update it.
				BranchAttempts = branchAttempts;
			}
			return result;

		}

		/// <summary>
		/// Only root events can start a storylet. Any exception from MoveToEvent becomes an
		/// unsuccessful result instead of propagating.
		/// </summary>
		public virtual CoreResultInfo TryBeginStorylet(Event startEvent, IList<CharacterBranchAttempt> branchAttempts)
		{
			var result = new CoreResultInfo(false);

			if (!startEvent.IsRootEvent)
				return result;

			try
			{
				return MoveToEvent(startEvent, true, branchAttempts);
			}
			catch (Exception)
			{
				return result;
			}
		}


		public virtual bool HasSufficientActionsForEventRequiringActions(Event theEvent)
		{
			// Autofire events, Must events and unique decks in a StoryNexus world need no actions.
			// For other events, theEvent.Deck must be set.
			if (theEvent.Autofire)
				return true;

			if (theEvent.Urgency == Urgency.Must)
				return true;

			if (theEvent.Deck.World.IsStoryNexus() && theEvent.Deck.Availability == DeckAvailability.Unique)
				return true;

			if (EligibleForActionsCount() > 0)
				return true;

			return false;

		}

		public virtual CoreResultInfo FinishStorylet()
		{
			// can finish storylet if:
			var result = new CoreResultInfo(false);

			// Finishing needs a current event that is terminal, autofire or Must.
			if (AtEvent == null)
				return result;

			// on a terminal event
			if (!AtEvent.IsTerminalEvent && !AtEvent.Autofire && AtEvent.Urgency != Urgency.Must)
				return result;

			// only deduct actions if this is not a 'Must' event
			if (AtEvent.Urgency != Urgency.Must)
			{
				if (RecentlyHadSecondChance)
				{
					RecentlyHadSecondChance = false;
					RecentlyHadSecondChanceOnBranchId = null;
				}
				else if (AtEvent.ParentBranch == null)
				{
					CountActionTaken();
				}
				else
				{
					bool actionCounted = true;

					if (actionCounted)
					{
						CountActionsTaken(AtEvent.ParentBranch.ActionCost);
					}

				}
			}


			// move into the parent event
			AtEvent = AtEvent.LinkToEvent;
			RecentlyHadSecondChanceOnBranchId = null;
			result.Success = true;
			return result;
		}

		// abandoning a storylet means "going back" to the parent event, if there is one
		public virtual bool AbandonStorylet()
		{
			if (AtEvent == null)
				return false;

			
			// Clears the event and any pending second chance. Nothing else changes.
			AtEvent = null;
			RecentlyHadSecondChance = false;
			RecentlyHadSecondChanceOnBranchId = null;

			return true;
		}

		public virtual bool EnterSetting(Setting s)
		{
			// Measured before Setting changes, since both values depend on the old setting. s must
			// not be null.
			int cardsBeforeCount = EligibleForCardsCount();
			int cardsBeforeMax = 0;
			if (Setting != null)
			{
				cardsBeforeMax = Setting.MaxCardsAllowed;
			}
			Setting = s;

			if (CurrentArea == null && s.StartingArea != null)
			{
				CurrentArea = s.StartingArea;
			}
			
			if (s.StartingDomicile != null)
			{
				CurrentDomicile = s.StartingDomicile;
			}
			//If we should start out with a full hand (perhaps this is a free play setting) then mark up ALL ticks.
			//As we know we just moved setting, Max Cards will now be sourced from the setting.
			//Check to see if the new setting has a card setting different from the old one then go for it
			if (cardsBeforeMax != Setting.MaxCardsAllowed)
			{
				ConferExtraCards(MaxActionsAllowed);

			}
			else
			{
				ConferExtraCards(cardsBeforeCount);
			}
			return true;
		}


		public virtual int GetEffectiveQualityLevel(Quality q)
		{
			// Goes through GetPossession, so the level is capped first.
			var possession = GetPossession(q);
			if (possession != null)
			{
				return possession.EffectiveLevel;
			}
			return 0;
		}

		public virtual int GetUnmodifiedQualityLevel(Quality q)
		{

			var possession = GetPossession(q);
			if (possession != null)
			{
				return possession.Level;
			}
			return 0;
		}

		public virtual int GetEffectiveQualityLevel(string qualityName)
		{
			return
				QualitiesPossessedList.GetEffectiveQualityLevel(qualityName, this);
		}
		public virtual int GetEffectiveQualityLevel(int qualityId)
		{
			return
				QualitiesPossessedList.GetEffectiveQualityLevel(qualityId, this);
		}
		public virtual int GetUnmodifiedQualityLevel(int qualityId)
		{
			return
				QualitiesPossessedList.GetUnmodifiedQualityLevel(qualityId, this);
		}

		public virtual int GetQualityXP(Quality q)
		{
			return QualitiesPossessedList.GetQualityXP(q);
		}

		/// <summary>
		/// A null quality fails. A quality not held passes only for a level of 0 or below. This
		/// reads the lookup directly, with no Cap recalculation.
		/// </summary>
		public virtual bool HasQualityAtLevelOrHigher(Quality q, int level)
		{

			if (q == null)
			{
				return false;
			}

			CharacterQPossession qp = null;
			if (QualitiesPossessedDictionary().ContainsKey(q))
			{
				qp = QualitiesPossessedDictionary()[q];
			}

			if (qp == null)
			{
				return level <= 0;
			}
			
			return qp.EffectiveLevel >= level;
		}
		/// <summary>
		/// A null quality or one not held always passes.
		/// </summary>
		public virtual bool HasQualityAtLevelOrLower(Quality q, int level)
		{
			if (q == null)
			{
				return true;
			}

			CharacterQPossession qp = null;
			if (QualitiesPossessedDictionary().ContainsKey(q))
			{
				qp = QualitiesPossessedDictionary()[q];
			}

			if (qp == null)
			{
				return true;
			}
			return qp.EffectiveLevel <= level;
		}

		public virtual bool IsQualityAllowedOnThis(Quality q)
		{
			return q.AllowedOn == this.PossessorType;
		}

		//Ad Hoc Section - MAKE NO ASSUMPTIONS. Q Not official. Q Likely to change.



		public virtual IQualityChangeMessage AcquireQuality(Quality q, int increase)
		{
			// Adds increase to the current level; a negative value lowers it.
			return internalEnactQEffect(new BaseQEffect()
			{
				AssociatedQuality = q,
				Level = increase
			}, null);
		}
		//This method MUST only be used for BRAND NEW QUALITIES, as it does not check against the outfit list for equippables.
		public virtual IQualityChangeMessage AcquireQualityAtExplicitLevel(Quality q, int level)
		{
			return internalEnactQEffect(new BaseQEffect()
			{
				AssociatedQuality = q,
				SetToExactly = level
			}, null);
		}
		public virtual IQualityChangeMessage EnactQEffect(IQEffect qEffect)
		{
			return internalEnactQEffect(qEffect, null);
		}

		public virtual ICoreMessage EnactRelationshipQEffect(IQEffectWithRelationship qEffectWithRelationship,
			Character theObject)
		{
			return internalEnactQEffect(qEffectWithRelationship, theObject);
		}

		/// <summary>
		/// Returns null when the effect is dropped. Callers must expect that.
		/// </summary>
		protected virtual IQualityChangeMessage internalEnactQEffect(IQEffect qEffect, Character theObject)
		{
			bool updateForce = false;

			// With InventoryState at or below 0, effects on categories that are
			// ForExpandedInventory are dropped.
			if (InventoryState <= 0)
			{
				if (qEffect.AssociatedQuality.Category.ForExpandedInventory())
				{
					return null;
				}
			}
			// SetToExactly wins over Level. An effect that would give a positive level in an
			// exclusive category while something is equipped in it is refused.
			if ((qEffect.SetToExactly ?? qEffect.Level) > 0
			    && qEffect.AssociatedQuality.Category.IsExclusive()
			    && GetThingEquipped(qEffect.AssociatedQuality.Category) != null)
			{
				return null;
			}

			// "SetToExactly" is just what is says: we disregard the existing level and move the quality directly to this level

			// get the possession - or create it first if needed
			var po = QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == qEffect.AssociatedQuality);
			//Making a copy so that in the substitution of enhancements for equipped
			//Possessions we keep the underlying possession separate.
			if (po != null)
			{
				// The copy keeps the values from before the effect. The slot check below needs the
				// EquippedPossession as it was.
				po = new CharacterQPossession()
				{
					AssociatedQuality = po.AssociatedQuality,
					EquippedPossession = po.EquippedPossession,
					EffectiveLevelModifier = po.EffectiveLevelModifier,
					Level = po.Level,
						Id = po.Id,
						Name  = po.Name
				};
			}

			bool hadPossessionBeforeInCaseWeHaveToEquipLater = false;
			IEnumerable<Quality> clearedEnhancements = null;
			// For example, an equipped thing at effective level 2 hit by Level -2 reaches 0, so
			// all enhancements are cleared and reapplied afterwards.
			if (po != null && EquippedThings.Contains(po.AssociatedQuality)
				&&
				((po.EffectiveLevel + qEffect.Level <= 0) || (qEffect.SetToExactly != null && qEffect.SetToExactly < 1)))
			{
				/* Case where we are BESTOWING -> quality must BE EQUIPPED AND we are DILUTING the quality
				 * below zero.
				 * 
				 * Case: slots cannot be equipped -> thus won't clear enhancements anyway.
				 */
				clearedEnhancements = ClearEnhancementsForThings(EquippedThings);
				hadPossessionBeforeInCaseWeHaveToEquipLater = true;

			}

			IQualityChangeMessage result;

			IQEffectWithRelationship qWithRelationship = null;
			// The relationship path is taken only for RelationshipCapable qualities whose effect
			// carries a relationship. Otherwise the plain effect is used.
			if (qEffect.AssociatedQuality.RelationshipCapable)
			{
				qWithRelationship = qEffect as IQEffectWithRelationship;
			}

			//This adds to CharacterQPossession
			if (qWithRelationship != null)
			{
				result = QualitiesPossessedList.EnactRelationshipQEffect(this, theObject, qWithRelationship);
			}
			else
			{
				result = QualitiesPossessedList.EnactQEffect(this, qEffect);
			}
			//Post change observer updates
			if (!QualitiesPossessedList.HasQualityAtAll(qEffect.AssociatedQuality))
			{
				if (EquippedThings.Contains(qEffect.AssociatedQuality))
				{
					// Forced, so exclusive categories are unequipped too. Enhancements are not
					// reapplied here.
					UnequipThing(qEffect.AssociatedQuality, false, true);
				}

				//Clear any slot if it has been emptied
				if (qEffect.AssociatedQuality.IsSlot && po != null && po.EquippedPossession != null)
				{
					UnequipThing(po.EquippedPossession.AssociatedQuality, false, false);
				}

				RemoveQualityNameIfLevelSetToZero(qEffect);
			}
			else
			{
				if (qEffect.ForceEquip)
				{
					// Ship-part categories are only flagged for an OnEquipThing notice below, not
					// equipped. Other things are equipped, overriding the area limitation.
					if (qEffect.AssociatedQuality.Category == Category.SmallWeapon ||
						qEffect.AssociatedQuality.Category == Category.LargeWeapon ||
						qEffect.AssociatedQuality.Category == Category.Scout || qEffect.AssociatedQuality.Category == Category.Auxiliary ||
						qEffect.AssociatedQuality.Category == Category.Bridge || qEffect.AssociatedQuality.Category == Category.Plating)
					{
						updateForce = true;
					}
					else
					{
						EquipThing(qEffect.AssociatedQuality, true);
					}
				}
			}
			if (hadPossessionBeforeInCaseWeHaveToEquipLater)
			{
				//Reapply the enhancements for things that were equipped.
				ApplyEnhancementsForThings(EquippedThings, clearedEnhancements);
			}
			//Notify observers
			var effectToNotify = qEffect.AssociatedQuality;
			// Observers hear about the changed quality and every quality it possesses.
			var ql = new List<Quality>() {effectToNotify};
			ql.AddRange(effectToNotify.QualitiesPossessedList.Select(dq => dq.AssociatedQuality));

			foreach (var quality in ql)
			{
				// Adds possessions created by the effect to the lookup, which is otherwise never
				// rebuilt.
				if (!QualitiesPossessedDictionary().ContainsKey(quality))
				{
					var possession = QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == quality);
					if (possession != null)
						QualitiesPossessedDictionary()[quality] = possession;
				}
			}

			ql.ForEach(NotifyQualityChange);

			if (updateForce)
			{
				NotifyEquippedThing(qEffect.AssociatedQuality);
			}

			return result;
		}

		public virtual void RemoveQualityNameIfLevelSetToZero(IQEffect qEffect)
		{
			// Acts only on lowering effects: a negative Level or a SetToExactly below 1. The
			// possession stays, with its Name emptied.
			if (!(qEffect.Level < 0 || (qEffect.SetToExactly != null && qEffect.SetToExactly < 1)))
				return;
			CharacterQPossession qualityPossessionExists =
							QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == qEffect.AssociatedQuality);
			if (qualityPossessionExists != null && qualityPossessionExists.Level <= 0)
			{
				qualityPossessionExists.Name = string.Empty;
			}
		}

		public virtual void RemoveZeroLevelQualities()
		{
			QualitiesPossessedList.ToList().RemoveZeroLevelQualities();
		}

		private void NotifyQualityChange(Quality quality)
		{
			CharacterQPossession possession =
				QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == quality);
			// A quality not held sends no notice.
			if (possession == null)
				return;
			foreach (var iObserver in _observers)
			{
				iObserver.QualityLevelChange(this, possession);
			}
		}

		private void NotifyEquippedThing(Quality quality)
		{
			var position =
				QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == quality);
			if (position == null)
			{
				return;
			}
			foreach (var observer in _observers)
			{
				observer.OnEquipThing(this, position.AssociatedQuality);
			}
		}

		private void NotifyUnequippedThing(Quality quality)
		{
			var position =
				QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == quality);
			if (position == null)
			{
				return;
			}
			foreach (var observer in _observers)
			{
				observer.OnUnequipThing(this, position.AssociatedQuality);
			}
		}

		#endregion

		public virtual bool HasQualityAtAll(Quality q)
		{
			return QualitiesPossessedList.HasQualityAtAll( q);
		}

		public virtual bool HasQualityAtExactLevel(Quality q, int level)
		{
			return QualitiesPossessedList.HasEffectiveQualityAtExactLevel(q, level, this);
		}

		public virtual bool QualitiesIdenticalWith(
			IPossessesQualities ihq)
		{

				return QualitiesPossessedList.QualitiesIdenticalWith( ihq);
		}

		public virtual bool IsInAStorylet()
		{
			return AtEvent != null;
		}

		public virtual void RemoveAllQualities()
		{
			QualitiesPossessedList.RemoveAllQualities();
		}

		public virtual bool TryAdoptPersona(Persona p)
		{
			// Returns false instead of throwing when a persona is already held.
			if (currentPersona != null)
				return false;

			AdoptPersona(p);

			return true;
		}

		public virtual void AdoptPersona(Persona p)
		{
			if (currentPersona != null)
				throw new InvalidOperationException("Character already has a current persona");

			// The persona's effects are applied before it is recorded as current.
			p.BestowQualityEffects(this);

			currentPersona = p;


		}

		public virtual void DiscardCurrentPersona()
		{
			// A persona can be dropped only outside every setting.
			if (Setting != null)
				throw new InvalidOperationException("Cannot discard persona while in an instance");

			currentPersona = null;
		}

		/// <summary>
		/// Every challenged quality whose SecondChanceQuality the character holds at
		/// secondChanceCost pays that cost, even a quality that passed. The second chance succeeds
		/// only when every failed roll was paid for.
		/// </summary>
		public virtual bool TryForSecondChanceOnResult(CoreResultInfo resultInfo, int actionCost,
			IEnumerable<Quality> qualitiesChallenged, int secondChanceCost)
		{
			if (qualitiesChallenged == null || !qualitiesChallenged.Any())
			{
				return false;
			}

			if (RecentlyHadSecondChance)
				return false;

			// Failures are matched by exact message type and RelevantQualityId, against the
			// challenged quality's Id.
			var difficutyRollFailures = resultInfo.GetMessages().Where(message => message.GetType() == typeof(DifficultyRollFailureMessage)).Select(x => x.RelevantQualityId).ToList();
			
			foreach (var qualityChallenged in qualitiesChallenged.Where(qualityChallenged => this.HasQualityAtLevelOrHigher(qualityChallenged.SecondChanceQuality, secondChanceCost)))
			{
				this.AcquireQuality(qualityChallenged.SecondChanceQuality, -secondChanceCost);
				if (difficutyRollFailures.Contains(qualityChallenged.Id))
				{
					difficutyRollFailures.Remove(qualityChallenged.Id);
					resultInfo.AddMessage(new SecondChanceResultMessage(qualityChallenged.SecondChanceQuality, qualityChallenged, false, secondChanceCost));
				}
				else
				{
					resultInfo.AddMessage(new SecondChanceResultMessage(qualityChallenged.SecondChanceQuality, qualityChallenged, true, secondChanceCost));

				}
			}

			bool secondChanceSucceeded = !difficutyRollFailures.Any();
			// The action cost is charged here only when the second chance rescued a result that
			// had failed.
			if (secondChanceSucceeded && !resultInfo.Success)
			{
				CountActionsTaken(actionCost);
			}
			return secondChanceSucceeded;
		}

		/// <summary>
		/// One step for every whole 15 minutes hidden, each worth a tenth of the hiding quality,
		/// rounded up and capped at that quality. For example, 47 minutes at level 25 gives 3 × 2.5
		/// = 7.5, so 8.
		/// </summary>
		public virtual int CalcHidingBonus(string HidingQualityName)
		{
			if (!HidAt.HasValue)
			{
				return 0;
			}

			var now = Clock.Instance.Now();
			var differenceM = now.Subtract(HidAt.Value);

			double totalIntervals = (differenceM.TotalMinutes) / (15);
			
			int wholeIntervals = (int)Math.Floor(totalIntervals);
			double Episteme = GetEffectiveQualityLevel(HidingQualityName);
			double eachInterval = Episteme / 10;
			double potentialPower = wholeIntervals * eachInterval;

			int bonus = (int)Math.Ceiling(potentialPower);
			if (bonus > Episteme)
			{
				return (int)Episteme;
			}
			return bonus;


		}

		public virtual void Hide()
		{
			HidAt = Clock.Instance.Now();
		}

		public virtual void Unhide()
		{
			HidAt = null;
		}


		/// <summary>
		/// Grants a full bank, capped as usual, and stamps the time. Eligibility is not checked
		/// here.
		/// </summary>
		public virtual void EnjoyFreeActionRefresh()
		{
			//Grant a bonus amount of actions
			ConferExtraActions(GetCurrentMaxActionBankSize());


			GotFreeActionRefreshAt = Clock.Instance.Now();
		}

		public virtual bool Exhausted()
		{
			return Actions <= 0;
		}

		protected void ApplyEnhancementsForThings(IEnumerable<Quality> qualityList, IEnumerable<Quality> clearedEnhancements)
		{
				// Sums every given thing's enhancement per quality. For example, +2 and +3 to one
				// quality give a modifier of 5. The modifier is set, not added, so it must be
				// cleared first. Qualities not held are skipped.
				var enhancements = (from q in qualityList
					from e in q.Enhancements
					group e by e.AssociatedQuality into eGrouped
				select
					new
					{
						Quality = eGrouped.Key,
						SummedLevel = eGrouped.Sum(enhancementGroup => enhancementGroup.Level)
					})
					.ToList();

			foreach (var qualityGained in
				enhancements.Select
					(grouped =>
						QualitiesPossessedList.SingleOrDefault(y => y.AssociatedQuality == grouped.Quality)))
			{
				if (qualityGained != null)
				{
					qualityGained.EffectiveLevelModifier = enhancements.First(x => x.Quality == qualityGained.AssociatedQuality).SummedLevel;
				}
			}
			// Notifies the enhanced qualities and the cleared ones. Union sends one notice per
			// quality.
			enhancements.Select(q => q.Quality).Union((clearedEnhancements ?? new List<Quality>())).
				ForEach(NotifyQualityChange);
		}

		/// <summary>
		/// Same as ApplyEnhancementsForThings, but with no observer notice.
		/// </summary>
		protected void ApplyEnhancementsForThingsWithoutNotificationOfQualityChange(IEnumerable<Quality> qualityList, IEnumerable<Quality> clearedEnhancements)
		{
				var enhancements = (from q in qualityList
					from e in q.Enhancements
					group e by e.AssociatedQuality into eGrouped
				select
					new
					{
						Quality = eGrouped.Key,
						SummedLevel = eGrouped.Sum(enhancementGroup => enhancementGroup.Level)
					})
					.ToList();

			foreach (var grouped in enhancements)
			{
				var qualityGained = QualitiesPossessedList.SingleOrDefault(y => y.AssociatedQuality == grouped.Quality);
				if (qualityGained != null)
				{
					qualityGained.EffectiveLevelModifier = grouped.SummedLevel;
				}
			}
		}

		/// <summary>
		/// Equips a Thing into the slot it is assigned to.
		/// </summary>
		/// <param name="qualityToEquip"></param>
		/// <returns>Returns either a success or a failure result.</returns>
		public virtual Result.Result EquipThing(Quality qualityToEquip, bool overrideAreaLimitation)
		{
			//
			// Item needs to be a Thing and has to be able to slot in somewhere
			//
			CharacterQPossession possessionToEquip =
				QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == qualityToEquip);
			// Refused unless the quality is a Thing, is held, has an AssignToSlot, and that slot
			// is held too.
			if (qualityToEquip.Nature != Nature.Thing)
			{
				return Result.Result.Failure("You can only equip 'Things'");
			}
			if (possessionToEquip == null || possessionToEquip.AssociatedQuality.AssignToSlot == null)
			{
				return Result.Result.Failure("either you do not have this or it is not equippable");
			}

			CharacterQPossession slotPossession =
				QualitiesPossessedList.FirstOrDefault(
					x => x.AssociatedQuality == possessionToEquip.AssociatedQuality.AssignToSlot);

			if (slotPossession == null)
			{
				return Result.Result.Failure("No slot");
			}

			// With the override off, a slot limited to an area can change only while CurrentArea
			// is that same area.
			if (slotPossession.AssociatedQuality.LimitedToArea != null && !overrideAreaLimitation)
			{
				if (slotPossession.AssociatedQuality.LimitedToArea != this.CurrentArea)
				{

					var error = "You must be in " + slotPossession.AssociatedQuality.LimitedToArea.Name +
								" to change what's in the " + slotPossession.Name + " slot";

					return Result.Result.Failure(error);
				}
			}


			//must be in slot, have sufficient enhancement in Slot Quality

			//we're going to remove the enhancement effects, then equip (unequip)
			//then re-enable enhancement effects

			//CLEAR OLD EFFECTS by changing the character's possessed qualities effective modifier to zero.
			var clearedEnhancements = ClearEnhancementsForThings(EquippedThings);

			// Whatever the slot held before is replaced. Its enhancements drop out because it is
			// no longer in EquippedThings.
			slotPossession.EquippedPossession = possessionToEquip;

			// Must come before reapplying, so that qualities acquired here receive their
			// modifiers.
			AcquireMissingQualitiesForAdoptedThingEnhancements(qualityToEquip);

			ApplyEnhancementsForThings(EquippedThings, clearedEnhancements);

			UpdateOutfitItem(qualityToEquip.Category, qualityToEquip);

			NotifyEquippedThing(qualityToEquip);

			return Result.Result.Success();
		}

		/// <summary>
		/// Returns whether the modifiers were cleared. The caller must reapply them afterwards.
		/// </summary>
		public virtual bool ClearEnhancementsForEquippedThingsIfNecessary(CharacterQPossession possessionAboutToChange)
		{
			//if this would lead to the removal of an equipped enhancement then we
			//should remove
			//the effects of the enhancements (albeit the enhancements themselves)
			bool requiresClear = false;

			if (possessionAboutToChange == null)
			{
				return false;
			}
			if (possessionAboutToChange.AssociatedQuality.IsSlot)
			{
				requiresClear = true;
			}

			if (EquippedThings.Contains(possessionAboutToChange.AssociatedQuality.AssignToSlot))
			{
				requiresClear = true;
			}

			if (requiresClear)
			{
				ClearEnhancementsForThings(EquippedThings);
			}

			return requiresClear;

		}

		public virtual Result.Result UnequipThing(Quality qualityToUnequip, bool updateEnhancements, bool force)
		{
			// force skips only this exclusive check. The area limitation below still applies.
			if (!force && qualityToUnequip.Category.IsExclusive())
			{
				return Result.Result.Failure("you cannot unequip exclusive categories");
			}

				//
				// Item needs to be a Thing and has to be able to slot in somewhere
				//
				CharacterQPossession possessionToUnequip =
					QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == qualityToUnequip);
				if (qualityToUnequip.Nature != Nature.Thing)
				{
					return Result.Result.Failure("You can only equip 'Things'");
				}
				if (possessionToUnequip == null || possessionToUnequip.AssociatedQuality.AssignToSlot == null)
				{
					return Result.Result.Failure("either you do not have this or it is not equippable");
				}

				CharacterQPossession slotPossession =
					QualitiesPossessedList.FirstOrDefault(
						x => x.AssociatedQuality == possessionToUnequip.AssociatedQuality.AssignToSlot);

				if (slotPossession == null)
				{
					return Result.Result.Failure("No slot");
				}

				if (slotPossession.AssociatedQuality.LimitedToArea != null)
				{
					if (slotPossession.AssociatedQuality.LimitedToArea != this.CurrentArea)
					{

						var error = "You must be in " + slotPossession.AssociatedQuality.LimitedToArea.Name +
									" to change what's in the " + slotPossession.Name + " slot";

						return Result.Result.Failure(error);
					}
				}


				//must be in slot, have sufficient enhancement in Slot Quality

				//we're going to remove the enhancement effects, then equip (unequip)
				//then re-enable enhancement effects

				IEnumerable<Quality> clearedEnhancements = null;
				// With updateEnhancements false, modifiers are left as they were and the caller
				// must deal with them.
				if (updateEnhancements)
				{
					//CLEAR OLD EFFECTS by changing the character's possessed qualities effective modifier to zero.
					clearedEnhancements = ClearEnhancementsForThings(EquippedThings);
				}
				slotPossession.EquippedPossession = null;

				UpdateOutfitItem(qualityToUnequip.Category, null);


				if (updateEnhancements)
				{
					ApplyEnhancementsForThings(EquippedThings, clearedEnhancements);
				}

				NotifyUnequippedThing(qualityToUnequip);

				return Result.Result.Success();
		}

		#region Enhancements

		/// <summary>
		/// Acquire missing qualities for adopted thing enhancements.
		/// </summary>
		/// <param name="thingAdopted">Thing adopted.</param>
		protected void AcquireMissingQualitiesForAdoptedThingEnhancements(Quality thingAdopted)
		{
			if (thingAdopted != null)
			{
				foreach (var enhancement in thingAdopted.Enhancements)
				{
					var existingQualityRef = QualitiesPossessedList
						.SingleOrDefault(l => l.AssociatedQuality == enhancement.AssociatedQuality);

					if (existingQualityRef == null)
					{
						// A held possession is needed to carry the modifier. A positive Menace
						// enhancement starts its quality at 1; every other quality is acquired
						// with an increase of 0.
						if (enhancement.Level > 0 && enhancement.AssociatedQuality.Category == Category.Menace)
						{
							AcquireQuality(enhancement.AssociatedQuality, 1);
						}
						else
						{
							AcquireQuality(enhancement.AssociatedQuality, 0);
						}
					}
				}
			}
		}
		/// <summary>
		/// Clears the enhancement modifiers granted by the given things.
		/// </summary>
		/// <param name="qualityList"></param>
		/// <returns></returns>
		protected IEnumerable<Quality> ClearEnhancementsForThings(IEnumerable<Quality> qualityList)
		{
			//Clear enhancements by finding those enhancements that are equipped and zero their modifiers.
			var enhancedQualities =
				(qualityList.SelectMany(adoptedThings => adoptedThings.Enhancements.Select(y => y.AssociatedQuality))).Distinct()
					.ToList();


			foreach (Quality enhancedQuality in enhancedQualities)
			{
				CharacterQPossession characterQualityEquivalentEnhancement =
					QualitiesPossessedList.SingleOrDefault(q => q.AssociatedQuality == enhancedQuality);
				if (characterQualityEquivalentEnhancement != null)
				{
					characterQualityEquivalentEnhancement.EffectiveLevelModifier = 0;
				}
			}

			return enhancedQualities;
		}

		#endregion

		#region Card methods

		public virtual void ClearHandForCurrentSetting()
		{
			// Works from a copy, so removing cards does not change the list being iterated.
			List<StoryletCard> cards = new List<StoryletCard>(StoryletCards);

			foreach (
				StoryletCard card in cards.Where(card => card.AcquiredInSetting == this.Setting)
				)
			{
				this.StoryletCards.Remove(card);
			}
		}

		#endregion

		
		public virtual bool IsClay()
		{
			//this returns true if the character is clay at all
			return AvatarImage.StartsWith("clay");
		}

		// Returns the thing equipped in a particular category or null if nothing equipped or category does not exist
		public virtual Quality GetThingEquipped(Category category)
		{

			// Returns the first held slot of this category.
			CharacterQPossession qualityIsSlotThisCharacter =
				QualitiesPossessedList.FirstOrDefault(
					x => x.AssociatedQuality.IsSlot && x.AssociatedQuality.Category == category);

			if (qualityIsSlotThisCharacter == null)
				return null;

			if (qualityIsSlotThisCharacter.EquippedPossession == null)
			{
				return null;
			}
			return qualityIsSlotThisCharacter.EquippedPossession.AssociatedQuality;

		}

		/// <summary>
		/// Register an observer for the character
		/// </summary>
		/// <param name="observer"></param>
		public virtual void RegisterObserver(ICharacterObserver observer)
		{
			// Duplicates are not checked. An observer registered twice is notified twice.
			_observers.Add(observer);
		}

		public virtual void ClearObservers()
		{
			_observers.Clear();
		}
	}
}
