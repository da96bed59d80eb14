/*
 * Keeps a character's ship equipment slots in line with the game's slot layout and with what the
 * current locomotive design allows. It also wraps equipping and unequipping in checks for a
 * current character and for being docked. Initialise must run before any member that reads
 * _characterService, and it subscribes to equip events so that equipping a slot-category quality
 * lands in a matching slot. EnsureLocoAndCharacterSlotsMatch reactivates every slot and then trims
 * each category by calling RemoveSlot. During that pass, small weapons are collected in
 * _twoSmallWep and _smallWep and moved into the slots that remain.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;
using UniRx;
using UnityEngine;
using Category = Priderel.Interfaces.Enums.Category;
using IEquipmentLibrary = Skyless.Assets.Code.Skyless.Game.Data.IEquipmentLibrary;

#endregion

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class EquipmentService : IEquipmentService
    {
        #region var

        private readonly IEquipmentLibrary _equipmentLibrary;
        private readonly IGameState _gameState;
        private readonly IPlayerShipService _playerShipService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterObservable _charOb;
        private readonly IUIRedrawService _redrawService;
        private ICharacterService _characterService;
        private List<Quality> _allQualitiesRequiredByEquipment;
        private bool _initialised;
        /// <summary>
        /// Small weapons collected during one slot-match pass so they can be re-equipped after
        /// slots are deactivated; EnsureLocoAndCharacterSlotsMatch replaces it with an empty list
        /// at the start of each pass.
        /// </summary>
        private List<IEquipment> _twoSmallWep = new List<IEquipment>();
        /// <summary>
        /// Set at the start of each slot-match pass to the item in the first primary slot holding
        /// anything, but only when that item is a small weapon; otherwise null.
        /// </summary>
        private IEquipment _smallWep = null;

        /// <summary>
        /// Subscription handle to the equip event, stored by Initialise.
        /// </summary>
        private IDisposable _disposable;

        #endregion

        #region cons

        public EquipmentService(IEquipmentLibrary equipmentLibrary, IGameState gameState,
            IPlayerShipService playerShipService, IWellKnownQualityProvider wellKnownQualityProvider, IUIRedrawService redrawService, ICharacterObservable charOb)
        {
            _equipmentLibrary = equipmentLibrary;
            _gameState = gameState;
            _playerShipService = playerShipService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _redrawService = redrawService;
            _charOb = charOb;
        }

        #endregion
        
        /// <summary>
        /// Must be called before SomethingEquipped, VerifyCharacterSlots or any other member that
        /// reads _characterService, since that field is only assigned here.
        /// </summary>
        public void Initialise(ICharacterService characterService)
        {
            _characterService = characterService;
            _disposable = _charOb.WhenEquipThing.Subscribe(x => SomethingEquipped(x));
        }

        /// <summary>
        /// Only the six slot categories are acted on; other categories are ignored. The item goes
        /// to the first slot of the same category through ForceTryEquip, so this works even when
        /// the player is not docked.
        /// </summary>
        private void SomethingEquipped(Quality x)
        {
            if (x.Category == Category.SmallWeapon || x.Category == Category.LargeWeapon ||
                x.Category == Category.Scout || x.Category == Category.Auxiliary || x.Category == Category.Bridge ||
                x.Category == Category.Plating)
            {
                ForceTryEquip(_characterService.CurrentCharacter.Slots.FirstOrDefault(y => y.Category == x.Category),
                    _equipmentLibrary.GetByQualityId(x.Id));
            }
        }

        /// <summary>
        /// Builds a new 14-slot layout on each call: large and small weapon each as primary plus
        /// secondary, three each of auxiliary, bridge and plating, and one scout.
        /// VerifyCharacterSlots tops slots up to these same counts.
        /// </summary>
        public IEnumerable<Slot> GetSlots()
        {
            var slots = new List<Slot>
            {
                new Slot()
                {
                    Category = Category.LargeWeapon,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.SmallWeapon,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.LargeWeapon,
                    Type = SlotType.Secondary
                },
                new Slot()
                {
                    Category = Category.SmallWeapon,
                    Type = SlotType.Secondary
                },
                new Slot()
                {
                    Category = Category.Auxiliary,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Auxiliary,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Auxiliary,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Bridge,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Bridge,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Bridge,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Plating,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Plating,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Plating,
                    Type = SlotType.Primary
                },
                new Slot()
                {
                    Category = Category.Scout,
                    Type = SlotType.Primary
                }
            };

            return slots;
        }

        public void VerifyCharacterSlots()
        {
            // Repairs only when the list is shorter than the 14-slot layout or still holds a
            // Companion slot. A list of 14 or more with no Companion is left alone even if its
            // per-category counts differ. Slots are only ever added here, apart from one Companion
            // slot.
            if(_characterService.CurrentCharacter.Slots.Count < 14 || _characterService.CurrentCharacter.Slots.Any(x => x.Category == Category.Companion))
            {
                var b = _characterService.CurrentCharacter.Slots.Where(x => x.Category == Category.LargeWeapon);
               
                // With two or more large weapon slots nothing is added; with none, both a primary
                // and a secondary are added.
                if(b.Count() < 2)
                {
                    if(!b.Any())
                    {
                        _characterService.CurrentCharacter.Slots.Add(new Slot()
                        {
                            Category = Category.LargeWeapon,
                            Type = SlotType.Primary
                        });
                        _characterService.CurrentCharacter.Slots.Add(new Slot()
                        {
                            Category = Category.LargeWeapon,
                            Type = SlotType.Secondary
                        });
                    }
                    else
                    {
                        var t = _characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Category == Category.LargeWeapon);
                        // The missing weapon slot takes the type the existing one lacks. For
                        // example, a lone Secondary large slot gets a Primary partner.
                        var type = t.Type == SlotType.Primary ? SlotType.Secondary : SlotType.Primary;
                            
                        _characterService.CurrentCharacter.Slots.Add(new Slot()
                        {
                            Category = Category.LargeWeapon,
                            Type = type
                        });
                    }
                   
                }

                var d = _characterService.CurrentCharacter.Slots.Where(x => x.Category == Category.SmallWeapon);

                if(d.Count() < 2)
                {
                    if(!d.Any())
                    {
                        _characterService.CurrentCharacter.Slots.Add(new Slot()
                        {
                            Category = Category.SmallWeapon,
                            Type = SlotType.Primary
                        });
                        _characterService.CurrentCharacter.Slots.Add(new Slot()
                        {
                            Category = Category.SmallWeapon,
                            Type = SlotType.Secondary
                        });
                    }
                    else
                    {
                        var t = _characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Category == Category.SmallWeapon);
                        var type = t.Type == SlotType.Primary ? SlotType.Secondary : SlotType.Primary;
                            
                        _characterService.CurrentCharacter.Slots.Add(new Slot()
                        {
                            Category = Category.SmallWeapon,
                            Type = type
                        });
                    }
                }

                var f = _characterService.CurrentCharacter.Slots.Where(x => x.Category == Category.Scout);
                // The count goes to zero or below when a scout slot already exists, so the loop
                // adds nothing. It runs before the Companion handling so that a scout slot exists
                // to receive equipment there.
                var count = 1- f.Count();
                
                for(var i = 0; i < count; i++)
                {
                    _characterService.CurrentCharacter.Slots.Add(new Slot()
                    {
                        Category = Category.Scout,
                        Type = SlotType.Primary
                    });
                }
                
                var c = _characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Category == Category.Companion);
                if(c != null)
                {
                    // The Companion slot's item is released before the slot itself is dropped.
                    // Only the first Companion slot is handled.
                    TryUnequip(_characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Category == Category.Companion));
                    
                    c = _characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Category == Category.Companion);
                    _characterService.CurrentCharacter.Slots.Remove(c);
                
                    IEnumerable<IEquipment> e = GetUnslottedEquipment(_characterService.CurrentCharacter);
                    
                    // After the Companion slot is gone, the first unslotted scout item, if any, is
                    // equipped into the first Scout slot.
                    var gg = e.FirstOrDefault(x => x.AssociatedQuality.Category == Category.Scout);
                    
                    if (gg != null)
                    {
                        TryEquip(_characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Category == Category.Scout), gg);
                    }
                }
                
                var h = _characterService.CurrentCharacter.Slots.Where(x => x.Category == Category.Auxiliary);
                // Tops auxiliary slots up to three. For example, one existing slot gives counter
                // 2, so two are added. Bridge and plating below follow the same rule.
                var counter = 3- h.Count();
                
                for(var i = 0; i < counter; i++)
                {
                    _characterService.CurrentCharacter.Slots.Add(new Slot()
                    {
                        Category = Category.Auxiliary,
                        Type = SlotType.Primary
                    });
                }
                
                var j = _characterService.CurrentCharacter.Slots.Where(x => x.Category == Category.Bridge);
                var counter1 = 3- j.Count();
                
                for(var i = 0; i < counter1; i++)
                {
                    _characterService.CurrentCharacter.Slots.Add(new Slot()
                    {
                        Category = Category.Bridge,
                        Type = SlotType.Primary
                    });
                }
                
                var k = _characterService.CurrentCharacter.Slots.Where(x => x.Category == Category.Plating);
                var counter2 = 3- k.Count();
                
                for(var i = 0; i < counter2; i++)
                {
                    _characterService.CurrentCharacter.Slots.Add(new Slot()
                    {
                        Category = Category.Plating,
                        Type = SlotType.Primary
                    });
                }
            }
        }

        /// <summary>
        /// Deactivates the slots of one category that exceed the count the current locomotive
        /// design allows, unequipping what they hold. Along the way it fills _twoSmallWep with
        /// small weapons that need a new home.
        /// </summary>
        private void RemoveSlot(Category cat)
        {
            var l = _characterService.CurrentCharacter.Slots.Where(x => x.Category == cat).ToList();
                
            var num = l.Count;
                
            // The allowed count comes from the player ship service, keyed by the id of the quality
            // currently equipped as the locomotive.
            var design = _playerShipService.ReturnSlotCategoryCount(_characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive()).QualityId, cat);
                
            // num2 is the excess. For example, three plating slots against a design of one gives
            // 2. A negative excess, where the design allows more than exist, makes the
            // deactivation loop below do nothing.
            var num2 = l.Count - design;
                
            // A design allowing none of this category makes every slot of it excess.
            if(design == 0)
            {
                num2 = num;
            } 
            else if(design== 2 && cat == Category.LargeWeapon)
            {
                // When the design allows two large weapon slots, every item in them is collected,
                // not only small weapons.
                foreach (var t in l)
                {
                    if (t.EquippedItem != null)
                    {
                        _twoSmallWep.Add(t.EquippedItem);
                    }
                }
            }
               
            // An excess of exactly one weapon slot keeps one slot of the pair. A small slot is
            // lost by deactivating its primary, and a large slot by deactivating its secondary.
            if((cat == Category.SmallWeapon || cat == Category.LargeWeapon ) && num2 == 1)
            {
                if(cat == Category.SmallWeapon)
                {
                    l.FirstOrDefault(x => x.Type == SlotType.Primary).Active = false;
                    // The unequip goes by list position (first small slot), which need not be the
                    // Primary slot deactivated just above.
                    if (l[0].EquippedItem != null)
                    {
                        TryUnequip(l[0]);
                    }
                    // The small weapon noted at the start of the pass moves into the primary large
                    // weapon slot. That slot is still active because the large weapon pass, which
                    // runs first, only deactivates the secondary when its excess is one.
                    if(_smallWep != null)
                    {
                        TryEquip(_characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Type == SlotType.Primary && x.Category == Category.LargeWeapon), _smallWep);
                    }
                }
                else if(cat == Category.LargeWeapon)
                {
                    l.FirstOrDefault(x => x.Type == SlotType.Secondary).Active = false;
                    
                    if (l[1].EquippedItem != null)
                    {
                        TryUnequip(l[1]);
                    }
                }
            }
            else
            {
                if(cat == Category.SmallWeapon && num2 == 2)
                {
                    if (l[0].EquippedItem != null)
                    {
                        _twoSmallWep.Add(l[0].EquippedItem);
                    }

                    if (l[1].EquippedItem != null)
                    {
                        _twoSmallWep.Add(l[1].EquippedItem);
                    }
                }
                else if(cat == Category.LargeWeapon && num2 == 2)
                {
                    // From excess large weapon slots, only small weapons are kept for
                    // re-equipping.
                    if(l[0].EquippedItem != null && l[0].EquippedItem.AssociatedQuality.Category == Category.SmallWeapon)
                    {
                        _twoSmallWep.Add(l[0].EquippedItem);
                    }

                    if (l[1].EquippedItem != null && l[1].EquippedItem.AssociatedQuality.Category == Category.SmallWeapon)
                    {
                        _twoSmallWep.Add(l[1].EquippedItem);
                    }
                }
                for(var i = 0; i < num2; i++)
                {
                    // Deactivates from the end of the list backwards, so the earliest slots stay
                    // active. For example, with three slots and an excess of 2, indices 2 and 1 go
                    // and index 0 stays.
                    var index = l.Count - 1 - i;
                        l[index].Active = false;
                        if (l[index].EquippedItem != null)
                        {
                            TryUnequip(l[index]);
                        }
                }

                // This branch also runs for small weapons with zero or negative excess. Collected
                // small weapons are offered to the large weapon slots first.
                if(cat == Category.SmallWeapon)
                {
                    ReEquipSmallWeapons(true);
                }
            }

            // With no excess, this runs after the large-slot attempt above, so both re-equips are
            // tried in turn.
            if(cat == Category.SmallWeapon && num2 == 0)
            {
                ReEquipSmallWeapons(false);
            }
        }

        /// <summary>
        /// Uses at most the first two collected items: the first goes to the primary slot and the
        /// second to the secondary slot of the chosen category. Any further items are ignored.
        /// </summary>
        private void ReEquipSmallWeapons(bool toLargeSlot)
        {
            if(_twoSmallWep.Count > 0)
            {
                // The int casts only compare category values. The true argument selects
                // LargeWeapon slots and false selects SmallWeapon slots.
                TryEquip(_characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Type == SlotType.Primary && (int)x.Category == (toLargeSlot?(int)Category.LargeWeapon:(int)Category.SmallWeapon)), _twoSmallWep[0]);

                if(_twoSmallWep.Count > 1)
                {
                    TryEquip(_characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Type == SlotType.Secondary && (int)x.Category == (toLargeSlot ? (int)Category.LargeWeapon : (int)Category.SmallWeapon)), _twoSmallWep[1]);
                }
            }
        }
        public void EnsureLocoAndCharacterSlotsMatch()
        {
            _smallWep = null;
            // Slot list order decides which primary slot is inspected, and it can belong to any
            // category.
            var w = _characterService.CurrentCharacter.Slots.FirstOrDefault(x => x.Type == SlotType.Primary && x.EquippedItem != null);
            
            if(w != null && w.EquippedItem.AssociatedQuality.Category == Category.SmallWeapon)
            {
                _smallWep = w.EquippedItem;
            }
            _twoSmallWep = new List<IEquipment>();
            
            // Every slot is reactivated first, so each pass starts from the full set and only the
            // current design's limits apply.
            _characterService.CurrentCharacter.Slots.ForEach(x =>
            {
                x.Active = true;
            });
                
            // Large weapons must be processed before small weapons. The small weapon pass
            // re-equips items that the large weapon pass collected and relies on the primary large
            // slot it leaves active. Scout slots are not trimmed here.
            RemoveSlot(Category.LargeWeapon);
            RemoveSlot(Category.SmallWeapon);
            RemoveSlot(Category.Auxiliary);
            RemoveSlot(Category.Bridge);
            RemoveSlot(Category.Plating);
        }

        /// <summary>
        /// Only active, available slots are checked. At least one Scout slot must be available,
        /// otherwise t is null.
        /// </summary>
        public bool ScoutEquipped()
        {
            var t = _characterService.CurrentCharacter.AvailableSlots.FirstOrDefault(x => x.Category == Category.Scout);
            return t.EquippedItem != null;
        }

        /// <summary>
        /// A small weapon category counts as present when either weapon slot size is available,
        /// because small weapons are also placed in large slots.
        /// </summary>
        public bool IsSlotCategory(Category cat)
        {
            if(cat == Category.SmallWeapon)
            {
                return _characterService.CurrentCharacter.AvailableSlots.Any(x => x.Category == Category.SmallWeapon || x.Category == Category.LargeWeapon);
            }

            return _characterService.CurrentCharacter.AvailableSlots.Any(x => x.Category == cat);
        }

        #region playerships method

        /// <summary>
        /// Counts available slots whose equipped item carries the given quality id.
        /// </summary>
        public int CurrentlySlottedQuantityGivenCharacterAndId(SkylessCharacter character, int id)
        {
            return character.AvailableSlots.Where(x => x.EquippedItem != null)
                .Count(x => x.EquippedItem.AssociatedQuality.Id == id);
        }

        /// <summary>
        /// Materialised with ToList, so later changes to the character's qualities do not alter the
        /// returned sequence.
        /// </summary>
        public IEnumerable<IEquipment> ReturnAllOwnedEquipment(SkylessCharacter character)
        {
            return _equipmentLibrary.Equipment
                .Where(x => character.HasQualityAtAll(x.AssociatedQuality)).ToList();
        }

        /// <summary>
        /// Returns owned equipment minus what sits in available slots, with one entry per spare
        /// unit of each quality level. The same equipment object repeats once per spare.
        /// </summary>
        public IEnumerable<IEquipment> GetUnslottedEquipment(SkylessCharacter character)
        {
            var unslottedEquipment = _equipmentLibrary.Equipment
                .Where(x => character.HasQualityAtAll(x.AssociatedQuality)).ToList();

            var extras = new List<IEquipment>();

            foreach (var equipment in unslottedEquipment)
            {
                // The unmodified level is read as the number of units owned.
                var quantityWeHave = character.GetUnmodifiedQualityLevel(equipment.AssociatedQuality);

                var qtySlotted = CurrentlySlottedQuantityGivenCharacterAndId(character, equipment.AssociatedQuality.Id);

                if (qtySlotted > 0)
                {
                    // For example, level 3 with 1 slotted adds 2 extras. The base copy is removed
                    // below because the item is slotted, leaving two entries.
                    var extraCount = quantityWeHave - qtySlotted;
                    if (extraCount > 0)
                        for (var i = 0; i < extraCount; i++)
                        {
                            extras.Add(equipment);
                        }
                }
                else
                {
                    // With nothing slotted, the base list already holds one copy, so only level
                    // minus one extras are added. For example, level 3 yields three entries in
                    // total.
                    for (var i = 0; i < quantityWeHave - 1; i++)
                    {
                        extras.Add(equipment);
                    }
                }
            }

            foreach (var slot in character.AvailableSlots.Where(x => x.EquippedItem != null))
            {
                // Removes the base copy of every equipment whose quality id is equipped in an
                // available slot. The extras added after this step are not affected.
                unslottedEquipment.RemoveAll(x => x.AssociatedQuality.Id == slot.EquippedItem.AssociatedQuality.Id);
            }

            if(extras.Count > 0)
            {
                unslottedEquipment.AddRange(extras);
            }

            return unslottedEquipment;
        }

        #endregion methods

        /// <summary>
        /// Fails without a current character or while undocked. Otherwise it delegates to the
        /// character and re-evaluates enhancements whatever the unequip result was.
        /// </summary>
        public Result TryUnequip(Slot slot)
        {
            if (_characterService.CurrentCharacter == null)
            return Result.Failure("There is no CurrentCharacter on CharacterService");

            if (!_gameState.IsDocked.Value)
                return Result.Failure("You cannot change equipment unless you're docked");

            var unequipResult = _characterService.CurrentCharacter.TryUnequip(slot);

            _characterService.CurrentCharacter.ReevaluateEnhancements();

            return unequipResult;
        }

        /// <summary>
        /// Has the same guards as TryUnequip, and enhancements are re-evaluated even when equipping
        /// fails.
        /// </summary>
        public Result TryEquip(Slot slot, IEquipment equipment)
        {
            if (_characterService.CurrentCharacter == null)
            return Result.Failure("There is no CurrentCharacter on CharacterService");

            if (!_gameState.IsDocked.Value)
                return Result.Failure("You cannot change equipment unless you're docked");

            var equipResult =  _characterService.CurrentCharacter.TryEquip(slot, equipment);

            _characterService.CurrentCharacter.ReevaluateEnhancements();

            return equipResult;
        }
        /// <summary>
        /// Checks only for a current character, with no docking check. SomethingEquipped uses it so
        /// that event-driven equips go through outside port.
        /// </summary>
        public Result ForceTryEquip(Slot slot, IEquipment equipment)
        {
            if (_characterService.CurrentCharacter == null)
            return Result.Failure("There is no CurrentCharacter on CharacterService");

            var result =_characterService.CurrentCharacter.TryEquip(slot, equipment);
            _characterService.CurrentCharacter.ReevaluateEnhancements();
            return result;
        }
    }
}
