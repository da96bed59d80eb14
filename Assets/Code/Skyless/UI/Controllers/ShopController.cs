/*
 * Drives the in-port shop screen: it builds a buy list and a sell list of item rows from a Shop,
 * checks the player's selections against funds and hold space, and applies trades to the current
 * character. DisplayShop or RedrawShop fills the panel through the ShopPanel getter, which lazily
 * creates the presenter, pauses the game and binds gamepad actions. The rows call back into the
 * four BuyTo/SellFrom methods when InitiateTransaction runs ProcessExchange on them. Shared state
 * includes the current shop, the row lists, the first row of each list for gamepad focus, and a
 * list of subscriptions disposed on close. InitController must run before any shop is shown,
 * because it creates that subscription list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Shops;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class ShopController : Controller, IShopController
    {
        /// <summary>
        /// Pairs an availability with the row presenter built for it; IsBuy is true for rows in the
        /// buy list and false for rows in the sell list, so ShopPanelClicked can tell each row
        /// which list it belongs to.
        /// </summary>
        public class ShopItem
        {
            public Availability Availability { get; set; }
            public IAvailabilityPresenter Presenter { get; set; }
            public bool IsBuy { get; set; }
        }

        private readonly IShopService _shopService;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPresenterFactory<IShopPresenter> _shopFactory;
        private readonly IPresenterFactory<IAvailabilityPresenter> _availabilityFactory;
        private readonly ICharacterService _characterService;
        private readonly ICharacterObservable _characterObservable;
        private readonly IEquipmentService _equipmentService;

        private readonly IUIRedrawService _redrawService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;

        private readonly IGameState _gameState;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        private readonly IControllerService _controllerService;
        private readonly ITooltip _tooltip;
        private IShopPresenter _shopPanel;
        /// <summary>
        /// Buy rows first, then sell rows, in creation order. Equipped-item rows are kept apart so
        /// they never take part in validation, transactions or resets.
        /// </summary>
        private List<IAvailabilityPresenter> _allPresenters = new List<IAvailabilityPresenter>();
        /// <summary>
        /// Extra sell-side rows showing slotted equipment; they are only shown or hidden in
        /// ShopPanelClicked.
        /// </summary>
        private List<IAvailabilityPresenter> _equippedItemPresenters = new List<IAvailabilityPresenter>();
        /// <summary>
        /// Subscriptions made while the shop is open; it stays null until Init runs, so CreatePanel
        /// and RedrawShop need InitController to have been called first.
        /// </summary>
        private List<IDisposable> _disposable;
        private List<ShopItem> _shopItemCollections = new List<ShopItem>();
        /// <summary>
        /// Top row of the buy list and of the sell list, used as the gamepad entry point; each
        /// stays null when its list has no rows.
        /// </summary>
        private GameObject _firstBuyItem;
        private GameObject _firstSellItem;
        private IMenuButtonPresenter _footerButton;
        private Shop _currentShop;
        private GameObject _indexBtn;
        /// <summary>
        /// True between DisplayShop and DisposePresenter or ProcessIndexSwitching; RedrawShopIfOpen
        /// and UpdateStatsIfOpen do nothing while it is false.
        /// </summary>
        private bool _isOpen;

        public ShopController(
            IShopService shopService, 
            IPresenterFactory<IArtPanelPresenter> artworkFactory, 
            IPresenterFactory<IShopPresenter> shopFactory,
            IPresenterFactory<IAvailabilityPresenter> availabilityFactory,
            IGameState gameState, 
            ICharacterService characterService,
            ICharacterObservable characterObservable,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IHoldController holdController,
            IEquipmentService equipmentService,
            IUIRedrawService redrawService,
            IRuntimeInputHandler runtimeInputHandler,
            IGamepadNavService gamepadNavService,
            IControllerService controllerService,
            ITooltip tooltip)
        {
            _shopService = shopService;
            _artworkFactory = artworkFactory;
            _shopFactory = shopFactory;
            _availabilityFactory = availabilityFactory;
            _gameState = gameState;
            _characterService = characterService;
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _equipmentService = equipmentService;
            _redrawService = redrawService;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            _controllerService = controllerService;
            
            _tooltip = tooltip;
            
            // Registers this controller with the redraw service so that service can call back into
            // it.
            _redrawService.AssignShop(this);
        }
        
        /// <summary>
        /// Every read after ClearDown has nulled the field builds a new panel, so RedrawShop gets a
        /// fresh presenter each time it calls ClearPanel and then reads this property.
        /// </summary>
        public IShopPresenter ShopPanel
        {
            get
            {
                if (_shopPanel == null)
                {
                    CreatePanel();
                }

                return _shopPanel;
            }
        }
        
        public void InitController()
        {
            Init();
        }

        private void Init()
        {
            _shopItemCollections = new List<ShopItem>();

            _disposable = new List<IDisposable>();

            // The two callbacks pass true and false to TipsToggle, so changes to the gamepad state
            // show or hide the on-screen tips.
            _gameState.GamepadActive.BindTriggers(
                () =>
                {
                    TipsToggle(true);
                },
                () =>
                {
                    TipsToggle(false);
                });
        }

        /// <summary>
        /// Tips are hidden whenever the gamepad goes inactive, but shown only when the shop is also
        /// the active panel, so a gamepad switch while another panel has focus does not show shop
        /// tips.
        /// </summary>
        private void TipsToggle(bool gamepadActive)
        {
            if (_shopPanel != null)
            {
                if (!gamepadActive)
                {
                    _shopPanel.ShowTips(false);
                }

                if (gamepadActive && _controllerService.IsActivePanel(PanelType.Shop))
                {
                    _shopPanel.ShowTips(true);
                }
            }
        }

        /// <summary>
        /// Called by the controller service when the shop panel gains focus. The Equals(null) test
        /// also rejects a presenter that reports itself as null, as a destroyed Unity object does,
        /// and not only a null reference.
        /// </summary>
        private void Activate()
        {
            if (_shopPanel != null && !_shopPanel.Equals(null) && _gameState.GamepadActive.Value)
            {
                _shopPanel.ShowTips(true);
                _shopPanel.ShopCanvasGroup.interactable = true;
            }

            // With a gamepad, focus goes to the top row of whichever list is showing; with mouse
            // input any selection is cleared so no button stays highlighted.
            if (_shopPanel != null && _gameState.GamepadActive.Value)
            {
                if (_shopPanel.Buying && _firstBuyItem != null && _controllerService.IsActivePanel(PanelType.Shop))
                {
                    _runtimeInputHandler.SetFirstSelected(_firstBuyItem);
                }

                if (!_shopPanel.Buying && _firstSellItem != null && _controllerService.IsActivePanel(PanelType.Shop))
                {
                    _runtimeInputHandler.SetFirstSelected(_firstSellItem);
                }
            }
            else
            {
                _runtimeInputHandler.DeselectObjects();
            }

            // Whatever the input mode, the back action closes the shop.
            _runtimeInputHandler.SetBackAction(DisposePresenter);
        }

        /// <summary>
        /// Runs when another panel takes focus: tips are hidden and the panel stops taking input,
        /// but only while a gamepad is active.
        /// </summary>
        private void Deactivate()
        {
            if (_shopPanel != null && !_shopPanel.Equals(null) && _gameState.GamepadActive.Value)
            {
                _shopPanel.ShowTips(false);
                _shopPanel.ShopCanvasGroup.interactable = false;
            }
        }
        
        /// <summary>
        /// Creates the shop presenter, hooks its close button, pauses the game, and registers the
        /// shop with the controller service along with its gamepad bindings.
        /// </summary>
        private void CreatePanel()
        {
            // The factory is given the director's main panel as parent and an empty string as its
            // second argument.
            _shopPanel = _shopFactory.Create(Director.MainPanel, string.Empty);
            _shopPanel.SetToggleFunctions(Show, DisposePresenter);
            _shopPanel.OnCloseClick.Subscribe(x =>
            {
                DisposePresenter();
            });
            
            Director.StorePanel(_shopPanel, PanelOrder.MainPanel);
            // SetValueAndForceNotify notifies subscribers even if the game is already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            
            // Where(x => x) lets only a true value through, so the shop closes when a return to
            // the title screen starts and ignores the reset to false.
            _disposable.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y =>
            {
                DisposePresenter();
            }));

            
            // The panel is registered only once; Activate is then called directly because
            // registering alone does not run the activation callback here.
            if (!_controllerService.PanelCurrentlyStored(PanelType.Shop))
            {
                _controllerService.StorePanel(PanelType.Shop, Activate, Deactivate);
                Activate();
            }

            _controllerService.BindActionToPanel(PanelType.Shop, ControlOption.UITabLeft, ToggleBuySellPanels);
            _controllerService.BindActionToPanel(PanelType.Shop, ControlOption.UITabRight, ToggleDestination);
            _controllerService.BindActionToPanel(PanelType.Shop, ControlOption.UISubmit, _tooltip.ToggleTooltip);
            _controllerService.BindActionToPanel(PanelType.Shop, ControlOption.Cruise, ResetItems);
           
            // If the index controller's area list is expanded it is collapsed, and Scout is bound
            // to toggle it while the shop has focus.
            var indexController = _controllerService.ReturnIndexController();
            
            if(indexController != null && !indexController.Equals(null))
            {
                _controllerService.BindActionToPanel(PanelType.Shop, ControlOption.Scout, indexController.AreaListToggle);

                if (indexController.AreaListExpanded())
                {
                    indexController.AreaListToggle();
                }
            }

            // The same horizontal axis is bound twice: the positive direction raises the selected
            // row's quantity and the negative direction lowers it.
            _controllerService.BindAxisActionToPanel(PanelType.Shop, ControlOption.UINavigationHorizontal, true, () => { AlterQuantity(true); });
            _controllerService.BindAxisActionToPanel(PanelType.Shop, ControlOption.UINavigationHorizontal, false, () => { AlterQuantity(false); });
        }

        /// <summary>
        /// Changes the quantity on the currently selected row only; the current Buying flag tells
        /// the row which side of the trade to change.
        /// </summary>
        private void AlterQuantity(bool increase)
        {
            if (_shopPanel != null && _shopPanel.CurrentlySelected != null)
            {
                _shopPanel.CurrentlySelected.ControllerIncrement(increase, _shopPanel.Buying);   
            }
        }

        private void ToggleDestination()
        {
            if (_shopPanel != null)
            {
                _shopPanel.ToggleBuySellDestination();
            }
        }
        
        /// <summary>
        /// Drops references to the current panel and rows and clears the main panel slot, but keeps
        /// _isOpen and the subscriptions, so RedrawShop can rebuild in place.
        /// </summary>
        public void ClearPanel()
        {                        
            ClearDown();
            Director.ClearPassedPanel(PanelOrder.MainPanel);
        }
        
        /// <summary>
        /// Closes the shop. The order matters: the controller service panel is removed first, then
        /// state is cleared, subscriptions are disposed and the director slot is emptied, and the
        /// game is unpaused only if no other panels remain open.
        /// </summary>
        public void DisposePresenter()
        {
            _controllerService.DeactivateAndRemove(PanelType.Shop);
            
            _isOpen = false;
            
            ClearDown();
            _disposable.ForEach(x => x.Dispose());
            Director.ClearPassedPanel(PanelOrder.MainPanel);

            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }

        private void ClearDown()
        {
            _currentShop = null;
            _shopItemCollections = new List<ShopItem>();
            _shopPanel = null;
        }

        /// <summary>
        /// Closes shop state when the player switches index views; unlike DisposePresenter it
        /// leaves the controller registration, the director panel and the pause state alone, and it
        /// does nothing if the shop is not open.
        /// </summary>
        public void ProcessIndexSwitching()
        {
            if (!_isOpen) return;

            _isOpen = false;
            ClearDown();
            _disposable.ForEach(x => x.Dispose());
        }
        
        public void StoreIndexButton(GameObject indexBtn)
        {
            _indexBtn = indexBtn;
        }
        
        /// <summary>
        /// A second call while the shop is open only redraws it with the new shop, so
        /// MainPanelOpened and the back action are set only on the first open.
        /// </summary>
        public void DisplayShop(Shop shop)
        {
		    _redrawService.PortIndexOpened(false, true, false, false, false);
		    
            if (_isOpen)
            {
                RedrawShop(shop);
                return;
            }
            
            _isOpen = true;
            RedrawShop(shop);
         
            Director.MainPanelOpened(true);
            _runtimeInputHandler.SetBackAction(DisposePresenter);
        }

        /// <summary>
        /// Rebuilds the whole screen for a shop: clears the old panel, creates a new one through
        /// ShopPanel, then builds the buy rows, the sell rows and any equipped-item rows, and
        /// finally switches to the buy list.
        /// </summary>
        public void RedrawShop(Shop shop)
        {
            _firstBuyItem = null;
            _firstSellItem = null;
            var equippedItems = new Dictionary<Availability, int>();
            
            ClearPanel();
            
            _currentShop = shop;

            _allPresenters = new List<IAvailabilityPresenter>();

            // Passes the current Sovereigns, occupied hold and max hold levels, the buy and sell
            // tab callbacks, the validation and transaction callbacks, a bank flag that is true
            // only when BankStorage is above zero and the player is at a major dock, and the reset
            // callback.
            ShopPanel.Initialize(
                shop,
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
                () => { ShopPanelClicked(true); },
                () => { ShopPanelClicked(false); },
                ValidTransactionCheck,
                InitiateTransaction,
                (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.BankStorage()) > 0) && _gameState.IsMajorDock,
                ResetItems);

            _equippedItemPresenters = new List<IAvailabilityPresenter>();

            var first = true;
            IAvailabilityPresenter prior = null;

            // Only items with a positive Cost appear in the buy list, in the shop's own order.
            foreach (var availability in shop.Availabilities.Where(x=>x.Cost > 0))
            {
                var effectiveQuality = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.Quality);

                var quantityInBank = 0;

                if (_characterService.CurrentCharacter.BankedItems.ContainsKey(availability.Quality))
                {
                    quantityInBank = _characterService.CurrentCharacter.BankedItems[availability.Quality];
                }

                // Slotted equipment is not counted as owned; for example an effective level of 3
                // with 2 slotted shows 1.
                if (_equipmentService.IsSlotCategory(availability.Quality.Category))
                {
                    effectiveQuality -= _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(
                        _characterService.CurrentCharacter,
                        availability.Quality.Id);
                }

                var availabilityPresenter = _availabilityFactory.Create(ShopPanel.AvailabilitiesContainer, string.Empty);

                availabilityPresenter.Initialize(
                    availability,
                    true,
                    effectiveQuality, 
                    false,
                    quantityInBank,
                    _shopPanel,
                    BuyToBank, 
                    SellFromBank, 
                    BuyToHold, 
                    SellFromHold, 
                    false,
                    ControllerTransactionCall);
                
                // The subscription is kept in _disposable so closing the shop ends it.
                _disposable.Add(_characterObservable.ObserveQualityChange(availability.Quality,
                        x => { UpdateQuantityPlayerOwns(availability.Quality, x.EffectiveLevel, true); }
                    ));
                
                _shopItemCollections.Add(new ShopItem { Availability = availability, Presenter = availabilityPresenter, IsBuy = true});

                // The first row has explicit navigation with nothing above it. Each later row is
                // linked both ways with the row before it, which gives a vertical chain in which
                // the last row has no selectOnDown.
                if (first)
                {
                    var selectableNav = availabilityPresenter.ShopItemButton.navigation;
                    selectableNav.mode = Navigation.Mode.Explicit;
                    availabilityPresenter.ShopItemButton.navigation = selectableNav;
                    first = false;
                    _firstBuyItem = availabilityPresenter.ShopItemButton.gameObject;
                }
                else if(prior != null)
                {
                    var priorNav = prior.ShopItemButton.navigation;
                    priorNav.selectOnDown = availabilityPresenter.ShopItemButton;
                    prior.ShopItemButton.navigation = priorNav;
                    
                    var selectableNav = availabilityPresenter.ShopItemButton.navigation;
                    selectableNav.mode = Navigation.Mode.Explicit;
                    selectableNav.selectOnUp = prior.ShopItemButton;
                    availabilityPresenter.ShopItemButton.navigation = selectableNav;
                }
                
                _allPresenters.Add(availabilityPresenter);
                
                prior = availabilityPresenter;
            }

            // Resets the chaining state so the sell list starts its own navigation chain, separate
            // from the buy rows.
            first = true;
            prior = null;

            IList<Availability> orderedAvailabilities = new List<Availability>();

            // The sell list puts items the player owns first, then the rest with a positive
            // SellPrice, each group in shop order; for example with A unowned and B owned, the
            // order is B then A.
            foreach (var availability in shop.Availabilities.Where(x => x.SellPrice > 0 && _characterService.CurrentCharacter.GetEffectiveQualityLevel(x.Quality) > 0))
            {
                orderedAvailabilities.Add(availability);
            }

            foreach (var availability in shop.Availabilities.Where(x => x.SellPrice > 0 && !orderedAvailabilities.Contains(x)))
            {
                orderedAvailabilities.Add(availability);
            }

            foreach (var availability in orderedAvailabilities)
            {
                var effectiveQuality = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availability.Quality);

                // The slotted count is taken off the sellable amount and also recorded so a
                // separate read-only row can show the equipped units.
                if (_equipmentService.IsSlotCategory(availability.Quality.Category))
                {
                    var currentlySlottedQuantity = _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(
                        _characterService.CurrentCharacter,
                        availability.Quality.Id);

                    effectiveQuality -= currentlySlottedQuantity;

                    if (currentlySlottedQuantity > 0)
                    {
                        equippedItems.Add(availability, currentlySlottedQuantity);
                    }
                }
                
                var quantityInBank = 0;

                if (_characterService.CurrentCharacter.BankedItems.ContainsKey(availability.Quality))
                {
                    quantityInBank = _characterService.CurrentCharacter.BankedItems[availability.Quality];
                }

                // Apart from the false buy flag and the recorded equipped units, each sell row is
                // built, subscribed and chained the same way as a buy row.
                var availabilityPresenter = _availabilityFactory.Create(ShopPanel.AvailabilitiesContainer, string.Empty);

                availabilityPresenter.Initialize(
                    availability,
                    false,
                    effectiveQuality, 
                    false,
                    quantityInBank,
                    _shopPanel,
                    BuyToBank, 
                    SellFromBank, 
                    BuyToHold, 
                    SellFromHold,
                    false,
                    ControllerTransactionCall);
                
                _disposable.Add(_characterObservable.ObserveQualityChange(availability.Quality,
                    x => { UpdateQuantityPlayerOwns(availability.Quality, x.EffectiveLevel, false); }
                ));
                
                _shopItemCollections.Add(new ShopItem { Availability = availability, Presenter = availabilityPresenter, IsBuy = false});

                if (first)
                {
                    var selectableNav = availabilityPresenter.ShopItemButton.navigation;
                    selectableNav.mode = Navigation.Mode.Explicit;
                    availabilityPresenter.ShopItemButton.navigation = selectableNav;
                    first = false;
                    _firstSellItem = availabilityPresenter.ShopItemButton.gameObject;
                }
                else if(prior != null)
                {
                    var priorNav = prior.ShopItemButton.navigation;
                    priorNav.selectOnDown = availabilityPresenter.ShopItemButton;
                    prior.ShopItemButton.navigation = priorNav;
                    
                    var selectableNav = availabilityPresenter.ShopItemButton.navigation;
                    selectableNav.mode = Navigation.Mode.Explicit;
                    selectableNav.selectOnUp = prior.ShopItemButton;
                    availabilityPresenter.ShopItemButton.navigation = selectableNav;
                }

                _allPresenters.Add(availabilityPresenter);
                
                prior = availabilityPresenter;
            }

            // Equipped rows go after all sell rows and are added only to _equippedItemPresenters,
            // not to _allPresenters.
            if (equippedItems.Count > 0)
            {
                equippedItems.ForEach(x => AppendEquippedItems(x.Key, x.Value));
            }

            DisplayShopArtwork(shop);

            // Every redraw opens on the buy list, which also sets gamepad focus and the stored
            // first selectable.
            ShopPanelClicked(true);
   
            // Hands the panel the buy and sell rows only, without equipped-item rows.
            ShopPanel.StorePanel(_allPresenters);
        }

        /// <summary>
        /// Builds a read-only row for equipped units: quantity is the slotted count, the bank
        /// amount is 0, and the true flag before the last callback marks it as an equipped entry.
        /// </summary>
        private void AppendEquippedItems(Availability avail, int quantity)
        {
            var availabilityPresenter = _availabilityFactory.Create(ShopPanel.AvailabilitiesContainer, string.Empty);

            availabilityPresenter.Initialize(
                avail,
                false,
                quantity,
                false,
                0,
                _shopPanel,
                BuyToBank, 
                SellFromBank, 
                BuyToHold, 
                SellFromHold,
                true,
                ControllerTransactionCall);
            
            _equippedItemPresenters.Add(availabilityPresenter);
        }

        /// <summary>
        /// The gamepad submit path validates before trading, so an empty, unfunded or over-capacity
        /// selection does nothing.
        /// </summary>
        private void ControllerTransactionCall()
        {
            if (_shopPanel != null && ValidTransactionCheck(_shopPanel.Buying))
            {
                InitiateTransaction();
            }
        }

        /// <summary>
        /// Applies every row in the current mode (buy or sell), then refreshes every row on both
        /// lists from the character's new levels, so the list not on screen also shows the new
        /// amounts.
        /// </summary>
        private void InitiateTransaction()
        {
            var itemTransferred = false;
            var itemInvolved = false;
            
            if (_allPresenters.Count > 0)
            {
                foreach (var availabilityPresenter in _allPresenters)
                {
                    if (availabilityPresenter.BuyItem == _shopPanel.Buying)
                    {
                        // Trades in these categories change hold contents, so only they trigger
                        // the wider hold redraw; the sound plays for any traded row.
                        if (availabilityPresenter.Availability.Quality.Category == Category.Goods ||
                            availabilityPresenter.Availability.Quality.Category == Category.Bridge ||
                            availabilityPresenter.Availability.Quality.Category == Category.Plating ||
                            availabilityPresenter.Availability.Quality.Category == Category.Auxiliary ||
                            availabilityPresenter.Availability.Quality.Category == Category.SmallWeapon ||
                            availabilityPresenter.Availability.Quality.Category == Category.LargeWeapon ||
                            availabilityPresenter.Availability.Quality.Category == Category.Scout)
                        {
                            itemTransferred = true;    
                        }
                     
                        itemInvolved = true;
                        availabilityPresenter.ProcessExchange();
                    }

                    // As when the rows were built, slotted units are taken off the displayed owned
                    // amount and the bank amount defaults to 0 when nothing is banked.
                    var effectiveQuality = _characterService.CurrentCharacter.GetEffectiveQualityLevel(availabilityPresenter.Availability.Quality);

                    if (_equipmentService.IsSlotCategory(availabilityPresenter.Availability.Quality.Category))
                    {
                        effectiveQuality -= _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(
                            _characterService.CurrentCharacter,
                            availabilityPresenter.Availability.Quality.Id);
                    }

                    var quantityInBank = 0;

                    if (_characterService.CurrentCharacter.BankedItems.ContainsKey(
                        availabilityPresenter.Availability.Quality))
                    {
                        quantityInBank = _characterService.CurrentCharacter.BankedItems[
                            availabilityPresenter.Availability.Quality];
                    }

                    availabilityPresenter.ResetAndUpdate(effectiveQuality, quantityInBank);                    
                }

                // Stats refresh after all rows are processed, so the funds and hold figures
                // reflect the whole batch.
                UpdateStatsIfOpen();

                if(itemTransferred)
                {
                    UpdateHoldIfRequired();    
                }
                
                if (itemInvolved)
                {
                    _shopService.PurchaseSfx();
                }
            }
        }

        /// <summary>
        /// Adds the bought quantity to the bank entry, creating it if needed, then debits the
        /// currency by negating PriceOrCost.
        /// </summary>
        private void BuyToBank(Quality item, ShopTransactionData transactionData)
        {
            if (_characterService.CurrentCharacter.BankedItems.ContainsKey(item))
            {
                _characterService.CurrentCharacter.BankedItems[item] =
                    _characterService.CurrentCharacter.BankedItems[item] + transactionData.Quantity;
            }
            else
            {
                _characterService.CurrentCharacter.BankedItems.Add(item, transactionData.Quantity);
            }

            _characterService.CurrentCharacter.AcquireQuality(
                transactionData.CurrencyQuality,
                transactionData.PriceOrCost * -1);
        }

        /// <summary>
        /// Only an existing bank entry is decremented; the currency is credited either way.
        /// </summary>
        private void SellFromBank(Quality item, ShopTransactionData transactionData)
        {
            if (_characterService.CurrentCharacter.BankedItems.ContainsKey(item))
            {
                _characterService.CurrentCharacter.BankedItems[item] =
                    _characterService.CurrentCharacter.BankedItems[item] - transactionData.Quantity;
            }

            _characterService.CurrentCharacter.AcquireQuality(
                transactionData.CurrencyQuality,
                transactionData.PriceOrCost);
        }

        /// <summary>
        /// Adds the item to the character and then debits the cost in the transaction's currency.
        /// </summary>
        private void BuyToHold(Quality item, ShopTransactionData transactionData)
        {
            _characterService.CurrentCharacter.AcquireQuality(
                item,
                transactionData.Quantity);

            _characterService.CurrentCharacter.AcquireQuality(
                transactionData.CurrencyQuality,
                transactionData.PriceOrCost * -1);
        }

        /// <summary>
        /// Removes the sold quantity from the character and credits the sale price in the
        /// transaction's currency.
        /// </summary>
        private void SellFromHold(Quality item, ShopTransactionData transactionData)
        {
            _characterService.CurrentCharacter.AcquireQuality(
                item,
                transactionData.Quantity * -1);

            _characterService.CurrentCharacter.AcquireQuality(
                transactionData.CurrencyQuality,
                transactionData.PriceOrCost);
        }

        /// <summary>
        /// Totals the selected rows per currency and reports validity to the panel. Only the
        /// Sovereigns totals decide the result; other currencies are gathered but not checked.
        /// </summary>
        public bool ValidTransactionCheck(bool buy)
        {
            var validTransaction = true;

            var currenciesInvolved = new List<ShopTransactionData>();

            // Only rows in the requested mode with a quantity above zero count toward the totals.
            var availabilityPresenters = _allPresenters.Where(x => (buy ? x.BuyItem : !x.BuyItem) && x.ReturnQuantity() > 0);

            foreach (var availabilityPresenter in availabilityPresenters)
            {
                var transactionData = availabilityPresenter.ReturnTransactionData();
                
                // A repeated currency is merged into the first entry for that currency; for
                // example rows costing 40 for 2 units and 60 for 1 unit leave that entry at 100
                // and 3.
                if (currenciesInvolved.Any(x => x.CurrencyQuality == transactionData.CurrencyQuality))
                {
                    var storedCurrency = currenciesInvolved.FirstOrDefault(x =>
                        x.CurrencyQuality == transactionData.CurrencyQuality);

                    if (storedCurrency != null)
                    {
                        storedCurrency.PriceOrCost = storedCurrency.PriceOrCost + transactionData.PriceOrCost;
                        storedCurrency.Quantity = storedCurrency.Quantity + transactionData.Quantity;
                    }
                }
                else
                {
                    currenciesInvolved.Add(transactionData);
                }
            }

            if (buy)
            {
                var holdValid = true;
                var totalQuantityOfSeleventeen =
                    currenciesInvolved.Where(x => x.CurrencyQuality == _wellKnownQualityProvider.Sovereigns())
                        .Sum(x => x.Quantity);

                // Hold space is checked only when buying into the hold; buying into the bank skips
                // it. For example max 50 and occupied 45 leave 5, so 3 units pass and 6 fail.
                if (_shopPanel.ToHold)
                {
                    var maxHold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                        _wellKnownQualityProvider.MaxHold());

                    var holdOccupied = _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                        _wellKnownQualityProvider.OccupiedHold());

                    var holdSpace = maxHold - holdOccupied;

                    holdValid = holdSpace >= totalQuantityOfSeleventeen;
                }

                var totalCostOfSeleventeen =
                    currenciesInvolved.Where(x => x.CurrencyQuality == _wellKnownQualityProvider.Sovereigns())
                        .Sum(x => x.PriceOrCost);

                // Funding compares current Sovereigns with the total cost; with 100 owned and a
                // cost of 120, funded is false.
                var funded = _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                 _wellKnownQualityProvider.Sovereigns()) >= totalCostOfSeleventeen;

                _shopPanel.TransactionValidity(holdValid, funded, totalQuantityOfSeleventeen,
                    totalCostOfSeleventeen);

                // A zero total cost makes the buy invalid even when hold and funds pass, so
                // nothing selected cannot be bought.
                validTransaction = holdValid && funded && totalCostOfSeleventeen > 0;
            }
            else
            {
                var totalQuantityOfSev = currenciesInvolved.Where(x => x.CurrencyQuality == _wellKnownQualityProvider.Sovereigns())
                    .Sum(x => x.Quantity);

                var totalSevonsGiven = currenciesInvolved.Where(x => x.CurrencyQuality == _wellKnownQualityProvider.Sovereigns())
                    .Sum(x => x.PriceOrCost);

                // Selling cannot fail on hold or funds, so both flags go to the panel as true; the
                // sale is invalid only when it would earn nothing.
                _shopPanel.TransactionValidity(true, true, totalQuantityOfSev, totalSevonsGiven);

                if (totalSevonsGiven <= 0)
                {
                    validTransaction = false;
                }
            }

            return validTransaction;
        }

        public void RedrawShopIfOpen()
        {
            if (_currentShop != null && _isOpen)
            {
                RedrawShop(_currentShop);
            }
        }

        /// <summary>
        /// Clears every buy and sell row's pending selection, then refreshes the stats if the shop
        /// is open.
        /// </summary>
        public void ResetItems()
        {
            if (_allPresenters.Count > 0)
            {
                _allPresenters.ForEach(x => { x.ResetItem(); });
            }

            UpdateStatsIfOpen();
        }

        /// <summary>
        /// Pushes the same figures the panel got at Initialize, including the bank flag worked out
        /// the same way; it needs both a current shop and an open shop.
        /// </summary>
        public void UpdateStatsIfOpen()
        {
            if (_currentShop != null && _isOpen)
            {
                ShopPanel.UpdateStats(
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()),
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()),
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),                   
                    (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.BankStorage()) > 0) && _gameState.IsMajorDock);
            }
        }

        /// <summary>
        /// Falls back to the shop's ambient icon when Image is null or empty.
        /// </summary>
        private void DisplayShopArtwork(Shop shop)
        {
            if (string.IsNullOrEmpty(shop.Image))
            {
                Director.SetBackground(shop.GetAmbientShopIcon().GetIcon(IconSize.Ambient));
                return;
            }

            Director.SetBackground(shop.Image.GetIcon(IconSize.Ambient));
        }

        private void UpdateQuantityPlayerOwns(Quality qualityChanged, int newAmount, bool buying)
        {
            foreach (var item in _shopItemCollections)
            {
                if (item.Availability.Quality == qualityChanged && _equipmentService.IsSlotCategory(qualityChanged.Category))
                {
                    newAmount -= _equipmentService.CurrentlySlottedQuantityGivenCharacterAndId(
                        _characterService.CurrentCharacter,
                        qualityChanged.Id);
                }
            }
        }

        private void UpdateHoldIfRequired()
        {
            _redrawService.UiRedrawIgnoreShop();
        }
        
        /// <summary>
        /// Flips between the buy and sell lists; bound to UITabLeft in CreatePanel.
        /// </summary>
        private void ToggleBuySellPanels()
        {
            if (_shopPanel != null)
            {
                _shopPanel.SwitchBuyingSelling(!_shopPanel.Buying);     
            }
        }

        /// <summary>
        /// Switches every row to show the chosen list, shows equipped rows only on the sell side,
        /// scrolls to the top, and moves gamepad focus to the new list's top row.
        /// </summary>
        private void ShopPanelClicked(bool buyPanel)
        {
            // Clearing the selection first stops a button on the now-hidden list from staying
            // selected.
            if (_controllerService.IsActivePanel(PanelType.Shop))
            {
                _runtimeInputHandler.DeselectObjects();    
            }

            foreach (var shopItem in _shopItemCollections)
            {
                shopItem.Presenter.SetToBuy(buyPanel, shopItem.IsBuy);
            }

            if (!buyPanel && _equippedItemPresenters.Count > 0)
            {
                _equippedItemPresenters.ForEach(x => { x.SetToBuy(false, false); });
            }

            ShopPanel.ScrollRect.ScrollToTop();

            if (buyPanel)
            {
                if (_firstBuyItem != null)
                {
                    if (_gameState.GamepadActive.Value && _controllerService.IsActivePanel(PanelType.Shop))
                    {
                        _runtimeInputHandler.SetFirstSelected(_firstBuyItem);
                    }

                    // The first selectable is stored even without a gamepad, so the controller
                    // service has the right row when focus returns later.
                    _controllerService.StoreFirstSelectable(PanelType.Shop, _firstBuyItem);
                }
            }
            else
            {
                if (_firstSellItem != null)
                {
                    if (_gameState.GamepadActive.Value && _controllerService.IsActivePanel(PanelType.Shop))
                    {
                        _runtimeInputHandler.SetFirstSelected(_firstSellItem);    
                    }
                    
                    _controllerService.StoreFirstSelectable(PanelType.Shop, _firstSellItem);
                }
            }
        }

        /// <summary>
        /// Passed to the panel as its show toggle; with an empty body that toggle has no effect
        /// here.
        /// </summary>
        private void Show()
        {
            
        }

        private void Hide()
        {
            
        }
    }
}
