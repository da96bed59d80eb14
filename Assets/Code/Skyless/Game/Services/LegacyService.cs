/*
 * Builds a successor character from a dead character and a major save, in steps the caller runs in
 * turn. CreateNewLegacyCharacter must run first: it creates and stores the new character in
 * _legacyCharacter, copies settings, persistent qualities, the locomotive, the bank and the
 * loadout slots, and switches the character service's current character to the old one. The other
 * public methods then add to that stored character. CalculateNewEquipment re-equips the old
 * loadout and may lose one random item, while the affiliation, money and experience methods grant
 * qualities and return presentations or text for the results panel. Several of them read the old
 * character through _characterService.CurrentCharacter, so they rely on that switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Manage the creation of a new "Legacy" character, i.e. inheriting items,
    /// characteristics and skills from the character they played in a "Major save"
    /// </summary>
    public class LegacyService : ILegacyService
    {
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IRandomUtility _randomUtility;
        private readonly IQualityRepository _qualityRepository;
        private readonly IStoryFormatter _storyFormatter;
        private readonly ILevelProgression _levelProgression;
        private readonly ICharacterProgressionService _characterProgressionService;

        /// <summary>
        /// Set by CreateNewLegacyCharacter and then changed in place by every later method here; it
        /// is null until that first call, so the other methods must not run before it.
        /// </summary>
        private SkylessCharacter _legacyCharacter;

        /// <summary>
        /// This is an explicit interface implementation, so code holding a LegacyService reference
        /// must go through ILegacyService to read it.
        /// </summary>
        SkylessCharacter ILegacyService.LegacyCharacter
        {
            get { return _legacyCharacter; }
        }

        public LegacyService(ICharacterService characterService, IWellKnownQualityProvider wellKnownQualityProvider,
            IRandomUtility randomUtility, IQualityRepository qualityRepository,
            IStoryFormatter storyFormatter, ILevelProgression levelProgression, ICharacterProgressionService characterProgressionService)
        {
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _randomUtility = randomUtility;
            _qualityRepository = qualityRepository;
            _storyFormatter = storyFormatter;
            _levelProgression = levelProgression;
            _characterProgressionService = characterProgressionService;
        }

        /// <summary>
        /// lastMajorSave only supplies the generated world; every other inherited value comes from
        /// oldCharacter.
        /// </summary>
        public void CreateNewLegacyCharacter(SkylessCharacter lastMajorSave, SkylessCharacter oldCharacter)
        {
            _legacyCharacter = _characterService.CreateCharacter("Legacy Character", true, false);
            _legacyCharacter.LegacyMode = oldCharacter.LegacyMode;
            _legacyCharacter.LineageFolderName = oldCharacter.LineageFolderName;

            // Difficulty and aiming-assist settings are copied as they stand.
            _legacyCharacter.ProjectileSpeedDiff = oldCharacter.ProjectileSpeedDiff;

            _legacyCharacter.SurvivalDiff = oldCharacter.SurvivalDiff;

            _legacyCharacter.AimingAssitance = oldCharacter.AimingAssitance;


            //Change the service to the old character so that I can access
            //methods like ReturnScoutEquipment.
            _characterService.SetCurrentCharacter(oldCharacter);

            // The world layout comes from the major save rather than from oldCharacter.
            _legacyCharacter.GeneratedWorld = lastMajorSave.GeneratedWorld;

            // This queries the new character's own starting weapons and scouts, not the old
            // character's. Whatever CreateCharacter granted in these categories is set to level 0
            // here, and the inherited loadout is added later by CalculateNewEquipment.
            var weapons =
                _legacyCharacter.QualitiesPossessedList.Where(
                    x =>
                        x.AssociatedQuality.Category == Category.SmallWeapon ||
                        x.AssociatedQuality.Category == Category.LargeWeapon ||
                        x.AssociatedQuality.Category == Category.Scout);
            foreach (var weapon in weapons)
            {
                _legacyCharacter.AcquireQualityAtExplicitLevel(weapon.AssociatedQuality, 0);
            }

            // Carry over the previous locomotive, but set it to level 0
            var locomotiveQuality = _legacyCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.AssociatedQuality;
            _legacyCharacter.UnequipThing(locomotiveQuality, true, true);
            _legacyCharacter.AcquireQualityAtExplicitLevel(locomotiveQuality, 0);


            // persistent qualities
            foreach (var persistent in oldCharacter.QualitiesPossessedList.Where(x => x.AssociatedQuality.Persistent))
            {
                _legacyCharacter.AcquireQualityAtExplicitLevel(persistent.AssociatedQuality, persistent.EffectiveLevel);
            }

            // Acquire the locomotive from the old character at level 1
            var quality = oldCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.AssociatedQuality;
            _legacyCharacter.AcquireQualityAtExplicitLevel(quality, 1);
            _legacyCharacter.EquipThing(quality, false);

            // acquire the same level of Hull and Crew on MaxHull and Quarters
            _legacyCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), _legacyCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()));
            _legacyCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(), _legacyCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()));

            // Bank contents, tutorial progress and awards are assigned straight from the old
            // character.
            _legacyCharacter.BankedItems = oldCharacter.BankedItems;
            _legacyCharacter.SavedBankItems = oldCharacter.SavedBankItems;
            _legacyCharacter.TutorialState = oldCharacter.TutorialState;
            _legacyCharacter.TerrorDockAwards = oldCharacter.TerrorDockAwards;

            //Create the inherited Loadout
            _legacyCharacter.Slots = new List<Slot>();
            // Each slot is rebuilt as a new Slot with the same field values, so changing a slot's
            // fields later on one character does not alter the other's. EquippedItem still refers
            // to the same object.
            oldCharacter.Slots.ForEach(x => _legacyCharacter.Slots.Add(new Slot { Active = x.Active, Category = x.Category, EquipmentQualityId = x.EquipmentQualityId, EquippedItem = x.EquippedItem, Type = x.Type }));
        }

        /// <summary>
        /// Must follow CreateNewLegacyCharacter, which set the service's current character to
        /// oldCharacter. The counting and the random draw below read CurrentCharacter, while the
        /// lookups index oldCharacter.AvailableSlots, and the two only match when they are the same
        /// character. Returns the old character's slot whose item was lost, or null when nothing
        /// was removed.
        /// </summary>
        public Slot CalculateNewEquipment(SkylessCharacter oldCharacter, bool removeOneSlot)
        {
            //Remove all the old equipment
            foreach (var slot in _legacyCharacter.AvailableSlots)
            {
                if (slot.EquippedItem != null)
                {
                    _legacyCharacter.AcquireQuality(slot.EquippedItem.AssociatedQuality, -1);
                    _legacyCharacter.TryUnequip(slot);
                }
            }
            // Counts equipped LargeWeapon and SmallWeapon slots. Because && binds tighter than ||,
            // each category is checked together with its own non-null item.
            var weaponSlots = _characterService.CurrentCharacter.AvailableSlots.Count(x => x.Category == Category.LargeWeapon && x.EquippedItem != null || x.Category == Category.SmallWeapon && x.EquippedItem != null);

            //Remove a magic slot
            var magicSlots = _characterService.CurrentCharacter.AvailableSlots.Where(x => x.EquippedItem != null).ToList();
            //Remove all the dull bats from the list of magic slots
            magicSlots = magicSlots.Where(x => x.EquippedItem.AssociatedQuality != _wellKnownQualityProvider.DiffidentBat()).ToList();
            // With fewer than two equipped weapons, the weapon slots are taken out of the
            // candidates, so a lone weapon is never lost. For example, one small weapon plus one
            // other item leaves only the other item eligible; two weapons keep both weapons
            // eligible.
            if (weaponSlots < 2)
            {
                //Remove all weapon slots from the item equip list if there are 1 or less equipped weapons
                magicSlots = magicSlots.Where(x => x.Category != Category.LargeWeapon && x.Category != Category.SmallWeapon).ToList();
            }


            Slot removedSlot = null;
            IEquipment removedEquipment = null;
            // The draw only runs when there is a candidate and the caller asked for a removal.
            // Otherwise removedSlot stays null and every item is restored.
            if (magicSlots.Count > 0 && removeOneSlot)
            {
                // Keeps drawing indexes until one lands on a candidate slot. Every candidate comes
                // from the same slot list, so a hit is reachable whenever magicSlots is non-empty.
                while (removedEquipment == null)
                {
                    //Grab a random slot      
                    int randIndex = _randomUtility.RandomInt(_characterService.CurrentCharacter.AvailableSlots.Count);
                    //If that slot is in the magic slot list, then it can be removed
                    if (magicSlots.Contains(oldCharacter.AvailableSlots[randIndex]))
                    {
                        removedSlot = oldCharacter.AvailableSlots[randIndex];
                        removedEquipment = removedSlot.EquippedItem;
                    }
                }
            }

            //Now add back in the old slots by index
            int i = 0;
            // i advances for every old slot, including the removed one, so old slot i always maps
            // to the new character's slot i. The lost item leaves its new slot empty.
            foreach (var slot in oldCharacter.AvailableSlots)
            {
                if (slot != removedSlot)
                {
                    if (slot.EquippedItem != null)
                    {
                        // Each restored item's quality is raised by one and then equipped into the
                        // slot at the same position. The removed slot's item gets neither step, so
                        // it is lost.
                        _legacyCharacter.AcquireQuality(slot.EquippedItem.AssociatedQuality, 1);
                        var newSlot = _legacyCharacter.AvailableSlots[i];
                        _legacyCharacter.TryEquip(newSlot, slot.EquippedItem);
                    }
                }
                i++;
            }

            //Make sure the new character always has access to a scout
            EnsurePresenceOfScout(_legacyCharacter);

            //Ensure that the legacy character has access to a weapon
            EnsurePlayerHasAccessToWeapon(_legacyCharacter);

            return removedSlot;
        }

        /// <summary>
        /// Counts scout qualities held above level 0, plus every banked scout entry whatever its
        /// banked amount. If none are found, the DiffidentBat is granted at level 1 and equipped in
        /// the first Scout slot. The count reads the parameter while the equip step targets
        /// _legacyCharacter; both calls here pass _legacyCharacter.
        /// </summary>
        private void EnsurePresenceOfScout(SkylessCharacter character)
        {
            int numOfScouts = character.QualitiesPossessedList.Count(x => x.AssociatedQuality.Category == Category.Scout && x.Level > 0);
            numOfScouts += character.BankedItems.Count(x => x.Key.Category == Category.Scout);

            if (numOfScouts <= 0)
            {
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.DiffidentBat(), 1);
                var scoutSlot = _legacyCharacter.AvailableSlots.FirstOrDefault(x => x.Category == Category.Scout);
                _legacyCharacter.TryEquip(scoutSlot, _characterService.ReturnScoutEquipment(_legacyCharacter));
            }
        }

        /// <summary>
        /// Follows the same pattern as the scout check, except that banked weapons only count when
        /// their banked value is above 0. With no weapon held or banked, Emanation is granted at
        /// level 1 and equipped in the first SmallWeapon slot.
        /// </summary>
        private void EnsurePlayerHasAccessToWeapon(SkylessCharacter character)
        {
            int numOfWeapons = character.QualitiesPossessedList.Count(x => (x.AssociatedQuality.Category == Category.SmallWeapon && x.Level > 0) || (x.AssociatedQuality.Category == Category.LargeWeapon && x.Level > 0));
            numOfWeapons += character.BankedItems.Count(x => (x.Key.Category == Category.SmallWeapon && x.Value > 0) || (x.Key.Category == Category.LargeWeapon && x.Value > 0));

            if (numOfWeapons == 0)
            {
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Emanation(), 1);
                var weaponSlot = _legacyCharacter.AvailableSlots.FirstOrDefault(x => x.Category == Category.SmallWeapon);
                _legacyCharacter.TryEquip(weaponSlot, _characterService.ReturnFirstSmallWeapon(_legacyCharacter));
            }
        }

        /// <summary>
        /// Shares the affiliation's level, read from CurrentCharacter (the old character after
        /// CreateNewLegacyCharacter), as a budget over the affiliation's listed qualities. The
        /// result is an empty list when that level is 0 or below.
        /// </summary>
        public List<PossessionPresentation> CalculateInheritanceForAff(SkylessCharacter oldCharacter,
            AffiliationQualities affiliationQualities)
        {
            List<PossessionPresentation> presentation = new List<PossessionPresentation>();
            int affiliationLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(affiliationQualities.Affiliation);
            if (affiliationLevel > 0)
            {
                // Walking backwards gives the later entries in the list first claim on the budget.
                for (int k = affiliationQualities.Qualities.Count - 1; k >= 0; k--)
                {
                    var qualityToInherit = _qualityRepository.Get(affiliationQualities.Qualities[k]);
                    int effectiveLevel = oldCharacter.GetEffectiveQualityLevel(qualityToInherit);
                    // Example: a budget of 5, an old level of 3 on the last entry and 4 on the one
                    // before gives 3, leaving 2, then min(4, 2) = 2, leaving 0. Once the budget is
                    // 0, every later min is 0 and nothing more is granted. Zero or negative old
                    // levels are skipped.
                    int levelToAcquire = Math.Min(effectiveLevel, affiliationLevel);

                    if (levelToAcquire > 0)
                    {
                        // This possession only carries the granted level for display; the legacy
                        // character receives the quality through AcquireQuality below.
                        var possession = new BaseQPossession
                        {
                            AssociatedQuality =
                                _qualityRepository.Get(affiliationQualities.Qualities[k]),
                            Level = levelToAcquire
                        };
                        _legacyCharacter.AcquireQuality(qualityToInherit,
                            levelToAcquire);
                        var newPresentation = new PossessionPresentation(possession, null, _storyFormatter);
                        presentation.Add(newPresentation);

                        affiliationLevel -= levelToAcquire;
                    }

                }
            }
            return presentation;
        }

        /// <summary>
        /// Inherit Sovereigns, to the Value of 50% of the previous character's Sovereigns. Tell the player on the results panel.
        /// </summary>
        /// <param name="oldCharacter">
        /// </param>
        /// <returns></returns>
        public string CalculateMoneyInherited(SkylessCharacter oldCharacter)
        {
            int sovereignLevel = oldCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            // Integer division halves and rounds down, so 7 Sovereigns gives 3 and 1 gives 0. The
            // halved amount is added to the legacy character and appended after the currency
            // markup in the message.
            sovereignLevel /= 2;
            _legacyCharacter.AcquireQuality(_wellKnownQualityProvider.Sovereigns(), sovereignLevel);
            var message = "You have inherited <quad class=\"currency\"> " + sovereignLevel.ToString();
            return message;
        }

        /// <summary>
        /// Calculate how much experience you get for exploring, based on your new exploration level.
        /// 
        /// Experience level "Experience" should match what level you were when you died,
        /// unless your ExplorationExperience quality is higher than that level.
        /// </summary>
        /// <param name="oldCharacter">
        /// </param>
        /// <returns></returns>
        public string CalculateExpEarned(SkylessCharacter oldCharacter)
        {
            int playerStature = oldCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            // Finds the progression row whose stature equals the old character's Level quality. If
            // no row matches, levelExp stays 0 and only exploration experience counts.
            LevelProperties experienceProps = _levelProgression.LevelProgression.FirstOrDefault(x => x.Stature == oldCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()));

            int levelExp = 0;
            if (experienceProps != null)
            {
                levelExp = experienceProps.ExpOnDeath;
            }
            int explorationExp = oldCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.ExplorationExperience());
            // The larger value wins; for example, ExpOnDeath 400 and exploration 250 gives 400.
            // That total decides the new level through the progression service, and both Level and
            // Experience are set explicitly rather than added.
            int expToGain = Math.Max(explorationExp, levelExp);
            var newLevelProps = _characterProgressionService.GetLevelGivenExp(expToGain);
            _legacyCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Level(), newLevelProps.Stature);
            _legacyCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Experience(), expToGain);
            var message = "You will start at level " + newLevelProps.Stature;
            return message;
        }
    }
}
