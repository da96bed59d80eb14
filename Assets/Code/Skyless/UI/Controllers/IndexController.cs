/*
 * Builds and maintains the port index panel shown while docked. DisplayIndex creates an area
 * interface presenter and fills it with buttons tagged by an order number: 0 for areas, 1 for the
 * bazaar, 2 for shops, 3 for the shipyard and 4 for the bank. Every created button is kept in
 * _buttons, which the later enable, visibility and navigation passes walk over. Subscriptions on
 * game state and character qualities, kept in _disposables, disable the buttons while the storylet
 * cannot change, refresh visibility when qualities change, and tear the panel down on a return to
 * the title screen. DisplayIndex only adds to _disposables; the two dispose methods release those
 * subscriptions and clear the button list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssocExtensions;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ILogger = Skyless.Assets.Code.Skyless.Utilities.Logging.ILogger;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class IndexController : Controller, IIndexController
    {
        private readonly ILogger _logger;

        private readonly IPresenterFactory<IIndexPresenter> _indexPresenterFactory;
        private readonly IPresenterFactory<IAreaInterfacePresenter> _areaInterfacePresenterFactory;
        private readonly ICharacterService _characterService;
        private readonly ISettingRepository _settingRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IGameState _gameState;
        private readonly IStoryletController _storyletController;
        private readonly IStoryletService _storyletService;
        private readonly IShopService _shopService;
        private readonly IShopController _shopController;
        private readonly IWellKnownSpriteProvider _spriteProvider;
        private readonly IShipyardController _shipyardController;
        private readonly IBankController _bankController;
        private readonly IBazaarController _bazaarController;
        private readonly ICharacterObservable _characterObservable;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IUIRedrawService _redrawService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IControllerService _controllerService;

        /// <summary>
        /// Created anew by each DisplayIndex and null before the first call, which is why
        /// AreaListExpanded, AreaListToggle and SelectionChange check it.
        /// </summary>
        private IAreaInterfacePresenter _areaInterfacePresenter;
        /// <summary>
        /// Buttons from the current DisplayIndex in creation order: area buttons first, then the
        /// bazaar, shops, shipyard and bank. The visibility methods find their buttons by Order,
        /// not by position.
        /// </summary>
        private List<IIndexItemPresenter> _buttons;

        /// <summary>
        /// First entry of the dock's area list. It is cleared at the start of DisplayIndex and set
        /// by DisplayAreas so the character can be placed there once every button exists.
        /// </summary>
        private Area _firstArea;

        /// <summary>
        /// Subscriptions opened by DisplayIndex. Either dispose method disposes them and swaps in a
        /// new list.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();

        public IndexController(ILogger logger,
            IPresenterFactory<IIndexPresenter> indexPresenterFactory,
            ICharacterService characterService, ISettingRepository settingRepository, IAreaRepository areaRepository,
            IGameState gameState, IStoryletController storyletController, IStoryletService storyletService,
            IShopService shopService, IShopController shopController, IWellKnownSpriteProvider spriteProvider,
            ICharacterObservable charactrObservable, IShipyardController shipyardController,
            IBankController bankController,
            IWellKnownQualityProvider wellKnownQualityProvider, IUIRedrawService redrawService,
            IBazaarController bazaarController, IRuntimeInputHandler runtimeInputHandler, 
            IPresenterFactory<IAreaInterfacePresenter> areaInterfacePresenterFactory, IControllerService controllerService)
        {
            _indexPresenterFactory = indexPresenterFactory;
            _areaInterfacePresenterFactory = areaInterfacePresenterFactory;
            _logger = logger;
            _characterService = characterService;
            _areaRepository = areaRepository;
            _gameState = gameState;
            _settingRepository = settingRepository;
            _storyletController = storyletController;
            _storyletService = storyletService;
            _shopService = shopService;
            _shopController = shopController;
            _spriteProvider = spriteProvider;
            _characterObservable = charactrObservable;
            _shipyardController = shipyardController;
            _bankController = bankController;
            _bazaarController = bazaarController;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _redrawService = redrawService;
            _runtimeInputHandler = runtimeInputHandler;
            _controllerService = controllerService;
        }


        public void DisplayIndex(PortBehaviour dock)
        {
            // Store Controller in case we burst.
            _controllerService.StoreIndexController(this);

            _firstArea = null;
            // An empty BazaarTitle falls back to the landmark name, so a landmark "Harbour" with
            // no title gives "Harbour Bazaar". Only an exact empty string is replaced.
            string bazName = dock.BazaarTitle == string.Empty ? dock.LandmarkName + " Bazaar" : dock.BazaarTitle;
            _bazaarController.SetBazaarText(bazName,
                dock.BazaarCopyText);
            // Must exist before DisplayAreas, DisplayBazaar, DisplayShops and DisplayBank, because
            // each of them adds its buttons through this presenter.
            _areaInterfacePresenter = _areaInterfacePresenterFactory.Create(Director.AreaInterfaceContainer, string.Empty);


            // The notification shows only while the character lacks the viewed-area-list quality
            // entirely. It is also suppressed at tutorial level 1 or above.
            bool showAreaNotification = !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.HasViewedAreaList());
            if(_characterService.CurrentCharacter.HasQualityAtLevelOrHigher(_wellKnownQualityProvider.InTutorial(), 1))
            {
                //The Notification for the Areas first step is on class 1 (not the answer!) of the Tutorial Storylet.
                showAreaNotification = false;
            }
            // MarkInterfaceAsViewed sets the viewed quality to 1, so the next DisplayIndex
            // computes false and the notification no longer appears.
            _areaInterfacePresenter.SetupButtons(showAreaNotification, MarkInterfaceAsViewed);//Pass in Stories Button Notification. Mark the ports first open.
            _areaInterfacePresenter.SetTitle(dock.LandmarkName);

            
            // Reset before DisplayAreas so that, when DisplayAreas picks the first button for the
            // input handler, only area buttons are in the list.
            _buttons = new List<IIndexItemPresenter>();
            DisplayAreas(dock.ListofAreas);
            

            DisplayBazaar(dock);
            // Platforms get shops only when the dock asks for them.
            if (!dock.IsPlatform || dock.ShowShopsOnPlatform)
                DisplayShops(dock.SettingId);
            // The bank needs both a non-platform dock and a major dock.
            if (!dock.IsPlatform && _gameState.IsMajorDock)
                DisplayBank();

            //Player cannot Change Area during
            _disposables.Add(_gameState.CannotChangeStorylet.Where(x => x).Subscribe(y => UpdateButtons(false)));
            // Paired with the subscription above. UpdateButtons writes its argument straight to
            // ButtonEnabled, so a true flag disables the buttons and a false flag enables them.
            _disposables.Add(_gameState.CannotChangeStorylet.Where(x => !x).Subscribe(y => UpdateButtons(true)));

            // Any quality change reruns the shop, shipyard and bank visibility checks and rebuilds
            // gamepad navigation.
            _disposables.Add(_characterObservable.WhenQualityLevelChange.Subscribe(UpdateIndexButtonVisibility));

            _storyletController.StoryletNotification.Hide();

            _shopController.InitController();
            _shipyardController.InitController();

            // Applies the current flag at once and, unlike UpdateButtons, without checking whether
            // the ship is docked.
            if (_gameState.CannotChangeStorylet.Value) _buttons.ForEach(x => { x.ButtonEnabled = false; });

            // Only a true value triggers the teardown.
            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => DisposeForTitleScreen()));

            // Runs the visibility and navigation pass once at open. FirstOrDefault gives null when
            // the character has no qualities.
            UpdateIndexButtonVisibility(_characterService.CurrentCharacter.QualitiesPossessedList.FirstOrDefault());
            //Hide Areas by Default
            _areaInterfacePresenter.SelectionChange(true);

            //Set the actual area of the port. Be at the port.
            if (_firstArea != null)
            {
                // Runs last because MoveToArea looks up the area's button in _buttons to hand it
                // to the storylet controller.
                MoveToArea(_firstArea);
            }
        }

        private void MarkInterfaceAsViewed()
        {
            // Sets the quality explicitly to level 1, which is enough for HasQualityAtAll to be
            // true on the next DisplayIndex.
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.HasViewedAreaList(),1);
        }

        public bool AreaListExpanded()
        {
            // Reports collapsed before any DisplayIndex has created a presenter.
            if (_areaInterfacePresenter == null) return false;
            return _areaInterfacePresenter.IsExpanded();
        }

        public void AreaListToggle()
        {
            // Toggling is ignored while the storylet cannot change.
            if (_gameState.CannotChangeStorylet.Value) return;

            // The Equals(null) test also catches a presenter object that reports itself equal to
            // null even though the reference is set.
            if (_areaInterfacePresenter == null || _areaInterfacePresenter.Equals(null))
            {
                return;
            }
            _areaInterfacePresenter.ListToggle();
        }

        public void SelectionChange(bool stories)
        {
            // Does nothing before the first DisplayIndex.
            if (_areaInterfacePresenter != null) _areaInterfacePresenter.SelectionChange(stories);
        }

        /// <summary>
        /// Update the buttons when we puase the game or disable
        /// </summary>
        /// <param name="disable"></param>
        private void UpdateButtons(bool disable)
        {
            // Outside a dock the buttons are left untouched.
            if (!_gameState.IsDocked.Value)
            {
                return;
            }

            foreach (var button in _buttons)
            {
                button.ButtonEnabled = disable;
            }
        }

        /// <summary>
        /// Refreshes Hidden on the shop, shipyard and bank buttons, then chains vertical navigation
        /// separately for story buttons and for the other buttons, skipping hidden ones. With
        /// visible A, hidden B and visible C, A's up points to the presenter's button and C is
        /// mapped below A.
        /// </summary>
        public void UpdateIndexButtonVisibility(CharacterQPossession characterQPossession)
        {
            UpdateShopVisibility(characterQPossession);
            UpdateShipyardVisibility(characterQPossession);
            UpdateBankVisibility(characterQPossession);

            // Holds the last visible button in the current chain; it is reset between the two
            // chains.
            Selectable prevButton = null;
            //Make Sure This is in there because the area list is reebooted. Everytime under different datatypes.
            foreach (IIndexItemPresenter p in _buttons.Where(x => x.StoryBtn))
            {
                if (prevButton == null && !p.Hidden)
                {
                    // Navigation is a struct, so it is copied, edited and assigned back to take
                    // effect.
                    Navigation navigation = p.Button.navigation;
                    navigation.mode = Navigation.Mode.Explicit;
                    // The first visible story button leads up to the presenter's story button, or
                    // to null if no presenter exists.
                    navigation.selectOnUp = _areaInterfacePresenter?.StoryButton;
                    p.Button.navigation = navigation;
                }
                else if (prevButton != null && !p.Hidden)
                {
                    // Links each later visible button to the previous visible one.
                    _runtimeInputHandler.MapVerticalNavigation(prevButton, p.Button);
                }

                if (!p.Hidden)
                {
                    prevButton = p.Button;
                }
            }

            prevButton = null;
            // Second chain covering the bazaar, shop, shipyard and bank buttons, whose first
            // visible entry leads up to the presenter's shop button.
            foreach (IIndexItemPresenter p in _buttons.Where(x => !x.StoryBtn))
            {
                if (prevButton == null && !p.Hidden)
                {
                    Navigation navigation = p.Button.navigation;
                    navigation.mode = Navigation.Mode.Explicit;
                    navigation.selectOnUp = _areaInterfacePresenter?.ShopButton;
                    p.Button.navigation = navigation;
                }
                else if (prevButton != null && !p.Hidden)
                {
                    _runtimeInputHandler.MapVerticalNavigation(prevButton, p.Button);
                }

                if (!p.Hidden)
                {
                    prevButton = p.Button;
                }
            }
        }

        public void UpdateShopVisibility(CharacterQPossession characterQPossession)
        {
            foreach (var button in _buttons)
            {
                // Order 2 marks ordinary shop buttons. They are hidden when the shop's required
                // qualities are not open for the current character.
                if (button.Order == 2)
                    button.Hidden = !button.Shop.QualitiesRequired.OpenFor(_characterService.CurrentCharacter);
            }
        }

        public void UpdateShipyardVisibility(CharacterQPossession characterQPossession)
        {
            foreach (var button in _buttons)
            {
                // Order 3 marks the shipyard button, which uses the same quality test as the
                // shops.
                if (button.Order == 3)
                    button.Hidden = !button.Shop.QualitiesRequired.OpenFor(_characterService.CurrentCharacter);
            }
        }

        public void UpdateBankVisibility(CharacterQPossession characterQPossession)
        {
            foreach (var button in _buttons)
            {
                // The bank stays hidden until the bank storage quality reaches level 1, matching
                // the rule in DisplayBank.
                if (button.Order == 4) //if is for the bank
                    button.Hidden = !_characterService.CurrentCharacter.HasQualityAtLevelOrHigher(
                        _wellKnownQualityProvider.BankStorage(), 1);
            }
        }

        /// <summary>
        /// Displays the shops on the Shops Tab
        /// </summary>
        /// <param name="settingId">Current Setting Id</param>
        private void DisplayShops(int settingId)
        {
            // Sorting by Ordering fixes the order in which shop buttons are added.
            var shops = _shopService.GetShopsGivenSetting(settingId).OrderBy(x => x.Ordering);
            
            Shop shipYard = null;
            bool hide = false;

            foreach (var shop in shops)
            {
                // Each non-shipyard shop gets its own button. Only the first shipyard in sort
                // order is kept, and its button is added after all the shops.
                if (!_shopService.IsShopAShipyard(shop))
                {
                    hide = !shop.QualitiesRequired.OpenFor(_characterService.CurrentCharacter);
                    var button = _areaInterfacePresenter.AddItem(2, shop.Name, () => StoreIndexAndDisplayShop(shop), hide, false);
                    button.Shop = shop;
                    button.ButtonIcon = _spriteProvider.Sovcereigns;
                    _buttons.Add(button);
                } else if(shipYard == null)
                    shipYard = shop;

            }
            
            // Settings with no shipyard add no order-3 button.
            if (shipYard == null) return;

            hide = !shipYard.QualitiesRequired.OpenFor(_characterService.CurrentCharacter);
            // The shipyard handler does not store the selected button, unlike the shop handler.
            var shipYardButton = _areaInterfacePresenter.AddItem(3, shipYard.Name, () => StoreIndexAndDisplayShipyard(shipYard), hide, false);
            shipYardButton.Shop = shipYard;
            shipYardButton.ButtonIcon = _spriteProvider.Sovcereigns;
            _buttons.Add(shipYardButton);

        }

        /// <summary>
        /// Store last index button then display shop content
        /// </summary>
        /// <param name="shop"></param>
        private void StoreIndexAndDisplayShop(Shop shop)
        {
            // The object selected at click time is handed to the shop controller before the shop
            // opens.
            _shopController.StoreIndexButton(EventSystem.current.currentSelectedGameObject);
            _shopController.DisplayShop(shop);
        }

        /// <summary>
        /// Display shipyard content
        /// </summary>
        /// <param name="shipYard"></param>
        private void StoreIndexAndDisplayShipyard(Shop shipYard)
        {
            // Opens the shipyard directly; no index button is recorded first.
            _shipyardController.DisplayShipyard(shipYard);
        }

        /// <summary>
        /// Display the areas within them manu
        /// </summary>
        /// <param name="areaIds">List of Area Ids</param>
        private void DisplayAreas(List<int> areaIds)
        {
            var areas = RetrieveAreas(areaIds);
            foreach (var area in areas)
            {
                if (_firstArea == null)
                {
                    _firstArea = area;
                }

                // The loop variable is copied into a local, and the lambda captures that copy.
                var area2 = area;
                bool hide = false;
                // Area buttons are always visible. They pass true as the last AddItem argument,
                // unlike the other buttons.
                var button = _areaInterfacePresenter.AddItem(0, area.Name, () => MoveToArea(area2), hide,true);
                button.Area = area;
                _buttons.Add(button);
            }
            
            // _buttons holds only area buttons here, so the input handler's left object is the
            // first area's button. With no areas nothing is set, but SetLeftSelected still runs.
            if (_buttons.Count > 0)
                _runtimeInputHandler.SetLeftObj(
                    _buttons.FirstOrDefault().Trans.gameObject);//Set the runtiem input handler


            //Set Area Left Buttons
            _runtimeInputHandler.SetLeftSelected();
        }

        /// <summary>
        /// Display the bazaar within the index
        /// </summary>
        /// <param name="dock">Landmark</param>
        private void DisplayBazaar(PortBehaviour dock)
        {
            // A platform without bazaar item tags gets no bazaar button; other docks always get
            // one.
            if (dock.IsPlatform && string.IsNullOrEmpty(dock.BazaarItemTags)) return;

            var button = _areaInterfacePresenter.AddItem(1, "Bazaar", () => _bazaarController.Toggle(), false, false);
            button.ButtonIcon = _spriteProvider.Bank;
            _buttons.Add(button);
        }

        private void DisplayBank()
        {
            bool hide = !_characterService.CurrentCharacter.HasQualityAtLevelOrHigher(
                _wellKnownQualityProvider.BankStorage(), 1);
            var button = _areaInterfacePresenter.AddItem(4, "Bank", () => _bankController.Toggle(), hide, false);
            button.ButtonIcon = _spriteProvider.Bank;
            _buttons.Add(button);
            
            // The bank controller receives this button's object even when the button starts
            // hidden.
            _bankController.StoreBankIndexButton(button.Button.gameObject);
        }

        /// <summary>
        /// Move to specific area selected
        /// </summary>
        /// <param name="area">Area moving to</param>
        private void MoveToArea(Area area)
        {
            //Set the current area if the area is properly set.
            if (_characterService.CurrentCharacter.AtEvent != null)
            {
                // An open event is left before moving, so the storylet list is rebuilt for the new
                // area.
                _storyletService.GoBackFromStorylet();
            }

            // Moving to the current area is skipped, but the storylet list and redraw below still
            // run.
            if (_characterService.CurrentCharacter.CurrentArea != area)
                _characterService.CurrentCharacter.MoveToArea(area);
            
            GameObject res = null;
            // If the area has no button, res stays null and null is stored. Duplicate area ids
            // give several buttons, and the first one is used.
            var areaToMoveTo = _buttons.FirstOrDefault(x => x.Area == area);
            if (areaToMoveTo != null)
                res = areaToMoveTo.Button.gameObject;

            _storyletController.AvailableStorylets();
            
            //Redraw the Port
            _redrawService.PortIndexOpened(true, false, false, false, false);
            // Records the area button, or null, with the storylet controller after the redraw.
            _storyletController.StoreIndexButton(res);
        }


        /// <summary>
        /// Used to dispose controller and get rid of it.
        /// </summary>
        public void DisposePresenter()
        {
            // Replacing rather than clearing the list leaves any other reference to the old list
            // intact.
            _buttons = new List<IIndexItemPresenter>();
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();

            // Same null-or-equal-to-null guard as in AreaListToggle before disposing.
            if (_areaInterfacePresenter != null && !_areaInterfacePresenter.Equals(null))
            {
                _areaInterfacePresenter.Dispose();
            }
            
            if (_storyletController != null && !_storyletController.Equals(null)) _storyletController.StoryletNotification.Show();
        }

        public void DisposeForTitleScreen()
        {
            _buttons = new List<IIndexItemPresenter>();
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();

            // Unlike DisposePresenter, this disposes the presenter whenever the ship is docked, or
            // otherwise when the presenter does not report itself equal to null.
            if ((_gameState.IsDocked.Value || !_areaInterfacePresenter.Equals(null)))
            {
                _areaInterfacePresenter.Dispose();
            }
            
            if (_storyletController != null && !_storyletController.Equals(null)) _storyletController.StoryletNotification.Show();
        }

        private List<Area> RetrieveAreas(List<int> areas)
        {
            // Makes one repository call per id and keeps the input order; duplicate ids give
            // duplicate areas and so duplicate buttons.
            return areas.Select(id => _areaRepository.Get(id)).ToList();
        }
    }
}
