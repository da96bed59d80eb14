/*
 * Finds the shops of a setting through its exchange, filters them by the current character's
 * eligibility and by whether they sell locomotives, and checks and applies buy and sell
 * transactions on the current character. A shop counts as a shipyard when one of its
 * availabilities has a quality assigned to the current-locomotive slot, checked in order until a
 * null quality or the first locomotive entry. ReturnShipTradeStats and ReturnCurrentTrainsValue
 * supply comparison and trade-in figures for locomotives. ProcessTransaction applies both
 * quantities through AcquireQuality exactly as the caller passes them and plays the purchase
 * sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Skyless.Assets.Code.Skyless.Audio.Interfaces;

using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssocExtensions;

using UnityEngine;

using Zenject;

using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class ShopService : IShopService
    {
        private readonly IExchangeRepository _exchangeRepository;
        private readonly ISettingRepository _settingRepository;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IEquipmentService _equipmentService;
        private readonly ILogger _logger;
        private readonly ICharacterUpdateHandler _characterUpdateHandler;

        /// <summary>
        /// Filled by Zenject field injection after construction, so it is not available inside the
        /// constructor.
        /// </summary>
        [Inject]
        private ISFXService _sfxService;


        public ShopService(
            IExchangeRepository exchangeRepository,
            ISettingRepository settingRepository,
            ICharacterService characterService,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IEquipmentService equipmentService,
            ILogger logger,
            ICharacterUpdateHandler characterUpdateHandler
            )
        {
            _characterUpdateHandler = characterUpdateHandler;
            _exchangeRepository = exchangeRepository;
            _settingRepository = settingRepository;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _equipmentService = equipmentService;
            _logger = logger;

        }

        /// <summary>
        /// Returns an empty list, after a debug log, when the setting has no exchange; otherwise
        /// the exchange is fetched from the repository by its id and its Shops are returned.
        /// </summary>
        public IEnumerable<Shop> GetShopsGivenSetting(int settingId)
        {
            Exchange exchange = null;
            Setting setting = _settingRepository.Get(settingId);
            if (setting.Exchange == null)
            {
                Debug.Log("No Exchange was found at Setting: " + setting.Name + " Id: " + setting.Id);
                return new List<Shop>();
            }
            
            exchange = _exchangeRepository.Get(_settingRepository.Get(settingId).Exchange.Id);

            return exchange.Shops;

        }

        /// <summary>
        /// Deferred: eligibility is evaluated when the result is enumerated, against whichever
        /// character is current at that moment.
        /// </summary>
        public IEnumerable<Shop> RemoveIneligibleShops(IEnumerable<Shop> shops)
        {
            return shops.Where(x => x.QualitiesRequired.OpenFor(_characterService.CurrentCharacter));
        }


        /// <summary>
        /// Materialised with ToList, so the shipyard test runs once per shop here rather than on
        /// each enumeration.
        /// </summary>
        public IEnumerable<Shop> GivenShopsFilterOutShipyards(IEnumerable<Shop> shops)
        {
            List<Shop> result = shops.Where(shop => !IsShopAShipyard(shop)).ToList();
            return result;
        }

        /// <summary>
        /// Looks through every exchange for an availability of this quality whose Cost or SellPrice
        /// differs from 1 and returns its SellPrice, or 0 if none. break leaves only the shop loop,
        /// so a match in a later exchange replaces an earlier one. Example: Cost 1 and SellPrice 1
        /// is skipped; Cost 500 and SellPrice 250 returns 250.
        /// </summary>
        public int ReturnCurrentTrainsValue(Quality currentTrain)
        {
            IList<Exchange> allExchanges = _exchangeRepository.GetAll();

            Availability availability = null;

            foreach (var exchange in allExchanges)
            {
                foreach (var shop in exchange.Shops)
                {
                    var avail = shop.Availabilities.FirstOrDefault(x => x.Quality == currentTrain);

                    if (avail != null)
                    {
                        if (avail.Cost != 1 || avail.SellPrice != 1)
                        {
                            availability = avail;
                            break;
                        }
                    }
                }
            }

            if (availability != null)
                return availability.SellPrice;
            else
                return 0;
        }



        /// <summary>
        /// Armour, Hold and Quarters come from the ship's enhancements for MaxHull, MaxHold and
        /// Quarters; without a Weight quality, Weight and FuelEff stay 0.
        /// </summary>
        public ShipTradeStats ReturnShipTradeStats(Quality ship, Quality currentShip)
        {
            ShipTradeStats shipTradeStats = new ShipTradeStats();

            foreach (var quality in ship.Enhancements)
            {
                if (quality.AssociatedQuality == _wellKnownQualityProvider.MaxHull())
                    shipTradeStats.Armour = quality.Level;

                if (quality.AssociatedQuality == _wellKnownQualityProvider.MaxHold())
                    shipTradeStats.Hold = quality.Level;

                if (quality.AssociatedQuality == _wellKnownQualityProvider.Quarters())
                    shipTradeStats.Quarters = quality.Level;
            }

            AspectQPossession weightQuality = ship.QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == _wellKnownQualityProvider.Weight());

            if (weightQuality != null)
            {
                shipTradeStats.Weight = weightQuality.EffectiveLevel;
                int additionWeight = 0;
                if (currentShip != null && !currentShip.Equals(null))
                {
                    AspectQPossession currentWeight = currentShip.QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality == _wellKnownQualityProvider.Weight());

                    if (currentWeight != null && !currentWeight.Equals(null))
                    {
                        // Extra weight is what the character carries beyond the current ship's own
                        // weight. Example: character weight 55 and current ship 30 give 25, added
                        // to a candidate ship of 40 for an efficiency at 65.
                        additionWeight = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Weight()) - currentWeight.EffectiveLevel;
                    }
                }

              // Rounds up to two decimals: 1.234 becomes Ceil(123.4)/100 = 1.24.
              shipTradeStats.FuelEff = Mathf.Ceil(_characterUpdateHandler.CalculateFuelEfficiency(weightQuality.EffectiveLevel + additionWeight)*100)/100;
            }


            return shipTradeStats;
        }

        /// <summary>
        /// Plain result holder for ReturnShipTradeStats; unset fields stay at 0.
        /// </summary>
        public class ShipTradeStats
        {
            public int Armour, Hold, Quarters, Weight;
            public float FuelEff;
        }

        /// <summary>
        /// Availabilities with a null quality are logged and skipped; the rest are kept when their
        /// quality goes in the current-locomotive slot.
        /// </summary>
        public List<Availability> ReturnShipsInShop(Shop shop)
        {
            List<Availability> ship = new List<Availability>();

            foreach (var availability in shop.Availabilities)
            {
                if (availability.Quality == null)
                {
                    _logger.LogWarning("Quality on shop availability was null");
                    continue;
                }


                if (availability.Quality.AssignToSlot != null && availability.Quality.AssignToSlot == _wellKnownQualityProvider.CurrentLocomotive())
                    ship.Add(availability);
            }

            return ship;
        }

        /// <summary>
        /// Stops at the first availability: a null quality logs and returns false even if later
        /// entries are locomotives.
        /// </summary>
        public bool IsShopAShipyard(Shop shop)
        {
            foreach (var availability in shop.Availabilities)
            {
                if (availability.Quality == null)
                {
                    _logger.LogWarning("Quality on shop availability was null");
                    return false;
                }

                if (availability.Quality.AssignToSlot != null && availability.Quality.AssignToSlot == _wellKnownQualityProvider.CurrentLocomotive())
                {
                    return true;
                }
            }

            return false;
        }

        public void ProcessTransaction(Quality transactionItem, Quality purchaseQuality, int valueOfTransaction, int amountOfItemsInTransaction)
        {
            _characterService.CurrentCharacter.AcquireQuality(transactionItem, amountOfItemsInTransaction);
            _characterService.CurrentCharacter.AcquireQuality(purchaseQuality, valueOfTransaction);

            _sfxService.Play(_sfxService.SFXList.ShopPurchase);
        }

        public void PurchaseSfx()
        {
            _sfxService.Play(_sfxService.SFXList.ShopPurchase);
        }

        /// <summary>
        /// Buying refuses crew once crew is at or above quarters; otherwise it needs wealth of at
        /// least Cost × quantity, for example 60 for cost 20 and quantity 3. Selling refuses zero
        /// quantity and needs enough unslotted stock.
        /// </summary>
        public bool CheckTransactionsValidity(bool buying, Quality purchaseQuality, Availability item, int quantity)
        {
            if (buying)
            {
                if (item.Quality == _wellKnownQualityProvider.Crew()
                    && _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew()) >= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()))
                {
                    return false;
                }
  
                return (ReturnCharactersWealthGivenPurchaseQuality(purchaseQuality) >= item.Cost * quantity);
            }
            else
            {
                if (quantity == 0)
                {
                    return false;
                }

                return (ReturnAvailibilityQuantityOnCharacter(item) >= quantity);
            }
        }


        public int ReturnCharactersWealthGivenPurchaseQuality(Quality purchaseQuality)
        {
            return _characterService.CurrentCharacter.GetEffectiveQualityLevel(purchaseQuality);
        }

        /// <summary>
        /// Slotted copies are subtracted so equipped items cannot be sold. Example: owning 3 with 1
        /// slotted leaves 2.
        /// </summary>
        public int ReturnAvailibilityQuantityOnCharacter(Availability availablity)
        {
            int total = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availablity.Quality);

            if (_equipmentService.IsSlotCategory(availablity.Quality.Category))
            {
                total -= _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(_characterService.CurrentCharacter, availablity.Quality.Id);
            }

            return total;
        }
    }
}
