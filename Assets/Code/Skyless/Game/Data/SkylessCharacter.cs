/*
 * Extends Character with ship state: equipment slots, heat with observer notification, generated
 * world, tutorial state, banked items and saved lists. Equip and unequip follow one order: clear
 * enhancements from what is equipped, change the slot, reapply enhancements against the earlier
 * set, then notify observers. EquipList caches equipped qualities. Reading EquippedThings rebuilds
 * it from active slots plus the base list, while EquippedThingsNoUpdate returns the last build.
 * Properties marked JsonIgnore are left out of Newtonsoft serialization.
 */
using System.Collections;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Interfaces.Observer;
using Priderel.Core.QAssoc;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;
using Newtonsoft.Json;
using System;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using UnityEngine;

namespace Skyless.Game.Data
{
	public class SkylessCharacter : Character
	{
		/// <summary>
		/// Creates the collections so a new character starts with empty ones; TutorialTips is not
		/// set here and stays null until assigned.
		/// </summary>
		public SkylessCharacter()
		{
			Slots = new List<Slot>();
			GeneratedWorld = new GeneratedWorld();
			TutorialState = new TutorialState();
			BankedItems = new Dictionary<Quality, int>();
            SavedBankItems = new Dictionary<int, int>();
            TerrorDockAwards = new Dictionary<string, bool>();
            PlayerProspects = new List<ProspectDataModel>();
            PlayerBargains = new List<BargainDataModel>();
            RecordedEvents = new List<RecentEvents>();
		}

		private int _heat;

		/// <summary>
		/// Always reads 20, and assignments are ignored.
		/// </summary>
		public override int Actions
		{
			get { return 20; }
			set { }
		}

		public int Heat
		{
			get { return _heat; }
			set
			{
				// Observers hear the new value before _heat changes, so reading Heat inside
				// HeatChange still gives the old value.
				foreach (var o in _observers) o.HeatChange(value);
				_heat = value;
			}
		}

		private OverheatState _overheatState;

		public OverheatState OverheatState
		{
			get { return _overheatState; }
			set { _overheatState = value; }
		}

		/// <summary>
		/// Null until UpdateEquipList first runs, so EquippedThingsNoUpdate returns null before
		/// then.
		/// </summary>
		[JsonIgnore] [HideInInspector] public List<Quality> EquipList;

		public void UpdateEquipList()
		{
			// Qualities of items in active slots come first, followed by the base class's equipped
			// things.
			var list = AvailableSlots
				.Where(x => x.EquippedItem != null)
				.Select(x => x.EquippedItem.AssociatedQuality).ToList();
			list.AddRange(base.EquippedThings);
			EquipList = list;
		}

		/// <summary>
		/// Each read rebuilds EquipList, so repeated reads repeat the work.
		/// </summary>
		[JsonIgnore]
		public override IEnumerable<Quality> EquippedThings
		{
			get
			{
				// Refresh the list if we need it
				UpdateEquipList();
				return EquipList;
			}
		}
      [JsonIgnore]
      public IEnumerable<Quality> EquippedThingsNoUpdate
      {
         get { return EquipList; }
      }


		[JsonIgnore]
		public List<Slot> IneligibleThings
		{
			get
			{
				// Active slots whose equipped item no longer passes OpenFor for this character.
				return AvailableSlots
					.Where(x => x.EquippedItem != null)
					.Where(x => x.EquippedItem.OpenFor(this) == false).ToList();
			}
		}


		public void ReevaluateEnhancements()
		{
			// Strips enhancements from the current equipped set and reapplies them without
			// quality-change notifications. The arguments run left to right, so the first list is
			// taken before the clear.
			ApplyEnhancementsForThingsWithoutNotificationOfQualityChange(EquippedThings, ClearEnhancementsForThings(EquippedThings));
		}


		public List<Slot> Slots { get; set; }

		[JsonIgnore]
		public List<Slot> AvailableSlots
		{
			// Builds a new list on every read and counts only Active slots; inactive slots keep
			// their items but are ignored here.
			get { return Slots.Where(x => x.Active == true).ToList(); }
		}

		public float PercentageThroughFuel;
		public float PercentageThroughSupply;

		public GeneratedWorld GeneratedWorld { get; set; }
		
		public TutorialState TutorialState { get; set; }

		/// <summary>
		/// Checks run in order and the first failure returns its message without touching the slot:
		/// possession, OpenFor, slot compatibility, then count limit.
		/// </summary>
		public Result TryEquip(Slot slot, IEquipment equipment)
		{
			// Do we have this equipment?
			if (!HasQualityAtAll(equipment.AssociatedQuality)) return Result.Failure("You dont have this");

			if (!equipment.OpenFor(this)) return Result.Failure("You are not currently able to use this");

			// Are you allowed to equip this to the slot?
			if (!EquipmentHelper.CanEquip(slot, equipment.AssociatedQuality.Category))
				return Result.Failure("You cannot equip this thing to this slot");

			// Is it already equipped to the maximum number
			var levelToEquip = GetEffectiveQualityLevel(equipment.AssociatedQuality);
			// Counts active slots already holding this quality. With an effective level of 2 and
			// two slots already equipped, a third attempt fails.
			var alreadyEquipped = AvailableSlots.Count(x => x.EquippedItem != null && x.EquippedItem.AssociatedQuality == equipment.AssociatedQuality);
			if (alreadyEquipped >= levelToEquip) return Result.Failure("You already have all these equipped");

			// Enhancements come off before the slot changes so a replaced item's bonuses are
			// removed; the prior set is passed on so the reapply can compare.
			var originalEquippedThings = ClearEnhancementsForThings(EquippedThings);

			slot.EquippedItem = equipment;
			// Gives the character any qualities the new item's enhancements need before they are
			// applied.
			AcquireMissingQualitiesForAdoptedThingEnhancements(equipment.AssociatedQuality);

			ApplyEnhancementsForThings(EquippedThings, originalEquippedThings);

			// Notify observers
			foreach (var o in _observers) o.EquipmentChange(slot);
			return Result.Success();
		}

		/// <summary>
		/// Has no checks and always succeeds, even for an already empty slot.
		/// </summary>
		public Result TryUnequip(Slot slot)
		{
			var originalEquippedThings = ClearEnhancementsForThings(EquippedThings);

			slot.EquippedItem = null;
			// Clears the stored quality id as well as the item reference.
			slot.EquipmentQualityId = 0;

            ApplyEnhancementsForThings(EquippedThings, originalEquippedThings);

			// Notify observers
			foreach (var o in _observers) o.EquipmentChange(slot);
			return Result.Success();
		}

		[JsonIgnore]
		public IEnumerable<CharacterQPossession> Goods
		{
			get
			{
				// Possessed qualities whose category is Goods.
				return QualitiesPossessedList.Where(x => x.AssociatedQuality.Category == Category.Goods);
			}
		}

		[JsonIgnore]
		public string LineageFolderName { get; set; }

		[JsonIgnore]
		public bool FirstCaptain { get; set; }

		[JsonIgnore]
		public string CurrentSkylessScene { get; set; }

		public string VersionNumber { get; set; }

		public float FuelEfficiency { get; set; }

		[JsonIgnore]
		public bool PlayerAwaitingPlacement { get; set; }

		/// <summary>
		/// BankedItems, keyed by Quality, is not serialized; SavedBankItems, keyed by int, is.
		/// </summary>
		[JsonIgnore]
		public Dictionary<Quality, int> BankedItems { get; set; }

		public Dictionary<int, int> SavedBankItems { get; set; }

		public List<int> TutorialTips { get; set; }
	    public Dictionary<string, bool> TerrorDockAwards { get; set; }

		[Serializable]
		public class RecentEvents
		{
			public int Date;
            public string EventName;

	        public RecentEvents(int date, string eventName)
	        {
		        Date = date;
		        EventName = eventName;
	        }
        }

        public List<RecentEvents> RecordedEvents { get; set; }

        public List<ProspectDataModel> PlayerProspects { get; set; }

        public List<BargainDataModel> PlayerBargains { get; set; }

        public bool AwaitingChoices { get; set; }

        public bool LegacyMode { get; set; }

        public int HeatGrace;
        public int ProjectileSpeedDiff;
        public int SurvivalDiff;
        public int AimingAssitance;

	    public bool HasViewedChartWarning { get; set; }

	    /// <summary>
	    /// A null area is ignored and CurrentArea stays as it was; the base implementation is not
	    /// called.
	    /// </summary>
	    public override void MoveToArea(Area area)
	    {
		    if (area != null)
		    {
			    this.CurrentArea = area;
		    }

	    }

    }
}
