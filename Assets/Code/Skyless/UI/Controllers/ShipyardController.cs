/*
 * Shows a shop's shipyard in the main panel as one trade row per ship the player does not already
 * own, and handles swapping locomotives with a naming step afterwards. DisplayShipyard pauses the
 * game, records the shop and calls RedrawShipyard. RedrawShipyard destroys and rebuilds the
 * shipyard presenter and its rows, links them for gamepad navigation and registers Activate and
 * Deactivate with the controller service. A row's trade action calls ChangeLocomotive, which
 * settles the cost, switches the locomotive and opens a naming modal. ApplyLocomotiveName then
 * stores the name, redraws and saves. The fields _currentShipyard, _currentlyOpen and
 * _shipyardPres hold the open state, and DisposePresenter and ClearDown reset it.
 */
using System;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class ShipyardController : Controller, IShipyardController
    {
        private readonly IShopService _shopService;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPresenterFactory<IShipyardPresenter> _shipFactory;
        private readonly IPresenterFactory<IShipAvailabilityPresenter> _shipAvailabilityFactory;
        private readonly IPresenterFactory<IMainPanelScrollPanelPresenter> _panelFactory;
        private readonly IPresenterFactory<ILocomotiveRenamingPresenter> _renamingPresenterFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IPresenterFactory<IEquipmentSlotPresenter> _equipmentSlotPresenterFactory;
        private readonly IPlayerShipService _playerShipService;
        private readonly ICharacterUpdateHandler _characterUpdateHandler;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterService _characterService;
        private readonly ILocomotiveService _locoService;
        private readonly IGameState _gameState;
        private readonly IUIRedrawService _redrawService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IPreferencesService _preferencesService;
        private readonly IControllerService _controllerService;
        /// <summary>
        /// The naming modal created by ChangeLocomotive. ApplyLocomotiveName and RandomName read
        /// it, so they depend on that call having run first.
        /// </summary>
        private ILocomotiveRenamingPresenter _locoNamingPres;
        /// <summary>
        /// The shop on display. While it is null, RedrawShipyard does nothing, and ClearDown sets
        /// it back to null.
        /// </summary>
        private Shop _currentShipyard;
        /// <summary>
        /// Replaced on every redraw after the previous instance is destroyed.
        /// </summary>
        private IShipyardPresenter _shipyardPres;
        /// <summary>
        /// Set by DisplayShipyard and cleared on close. It guards CheckIfShouldClose so the close
        /// steps run only once per opening.
        /// </summary>
        private bool _currentlyOpen;
        private Button _randomButton;
        /// <summary>
        /// The index button supplied by StoreIndexButton. Gamepad selection returns to it when the
        /// shipyard is torn down.
        /// </summary>
        private GameObject _indexBtn;
        /// <summary>
        /// The trade button of the first row built, which Activate selects again when a gamepad is
        /// in use.
        /// </summary>
        private GameObject _firstSelectable;

    public ShipyardController(IShopService shopService,
        IPresenterFactory<IArtPanelPresenter> artworkFactory,
        IPresenterFactory<IShipyardPresenter> shipFactory,
        IGameState gameState,
        IPresenterFactory<IMainPanelScrollPanelPresenter> scrollPanelPresenter,
        IPresenterFactory<IShipAvailabilityPresenter> shipAvailabilityFactory,
        IPresenterFactory<ILocomotiveRenamingPresenter> renamingPresenterFactory,
        IPresenterFactory<IMenuButtonPresenter> buttonFactory,
        ICharacterService characterService,
        IWellKnownQualityProvider wellKnownQualityProvider,
        ILocomotiveService locoService,
        IPresenterFactory<IEquipmentSlotPresenter> equipmentSlotPresenterFactory,
        IPlayerShipService playerShipService,
        IUIRedrawService redrawService,
        IRuntimeInputHandler runtimeInputHandler,
        ICharacterUpdateHandler characterUpdateHandler,
        IPreferencesService preferencesService,
        IControllerService controllerService
    )
        {
            _preferencesService = preferencesService;
            _shopService = shopService;
            _artworkFactory = artworkFactory;
            _shipFactory = shipFactory;
            _gameState = gameState;
            _panelFactory = scrollPanelPresenter;
            _shipAvailabilityFactory = shipAvailabilityFactory;
            _renamingPresenterFactory = renamingPresenterFactory;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _buttonFactory = buttonFactory;
            _locoService = locoService;
            _equipmentSlotPresenterFactory = equipmentSlotPresenterFactory;
            _playerShipService = playerShipService;
            _redrawService = redrawService;
            // Hands this controller to the redraw service, which lets that service refer back to
            // it, for example through RedrawShipyardIfOpen.
            _redrawService.AssignShipyardController(this);
            _runtimeInputHandler = runtimeInputHandler;
            _controllerService = controllerService;
            _characterUpdateHandler = characterUpdateHandler;
        }

        public void ClearPanel()
        {
            Director.ClearPassedPanel(PanelOrder.MainPanel);
        }


        public void DisposePresenter()
        {
            // The close steps run in this order: clear the flag, empty the main panel, destroy the
            // presenter and move selection to the index button, then remove the shipyard from the
            // controller service. The game is unpaused only if the Director has no panels left, so
            // any other open panel keeps it paused.
            _currentlyOpen = false;
            Director.ClearPassedPanel(PanelOrder.MainPanel);
            ClearDown();
            _controllerService.DeactivateAndRemove(PanelType.Shipyard);
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }

        private void ClearDown()
        {
            // Forgetting the shop makes RedrawShipyardIfOpen and RedrawShipyard no-ops until
            // DisplayShipyard runs again.
            _currentShipyard = null;
            _shipyardPres.Destroy();
            if (_indexBtn != null)
            {
                _runtimeInputHandler.SetFirstSelected(_indexBtn);
            }
        }

        /// <summary>
        /// A lighter close than DisposePresenter. It destroys the presenter but leaves the main
        /// panel, the controller-service registration and the pause state alone. It does nothing if
        /// the shipyard is not open.
        /// </summary>
        public void ProcessIndexSwitching()
        {
            if (!_currentlyOpen) return;
            ClearDown();
            _currentlyOpen = false;
        }

        public void InitController()
        {
            Init();
        }

        /// <summary>
        /// This method is empty; InitController reaches nothing else.
        /// </summary>
        private void Init()
        {
        }


        public void StoreIndexButton(GameObject indexBtn)
        {
            _indexBtn = indexBtn;
        }

        /// <summary>
        /// Tips are hidden whenever the gamepad is inactive. They are shown only when the gamepad
        /// is active and the shipyard is the active panel.
        /// </summary>
        private void TipsToggle(bool gamepadActive)
        {
            if (_shipyardPres != null)
            {
                if (!gamepadActive) _shipyardPres.ShowTips(false);
                if (gamepadActive && _controllerService.IsActivePanel(PanelType.Shipyard))
                    _shipyardPres.ShowTips(true);
            }
        }

        private void Activate()
        {
            // Equals(null) is tested as well as != null because a destroyed Unity object compares
            // equal to null while its reference is still set.
            if (_shipyardPres != null 
                && !_shipyardPres.Equals(null) 
                && _gameState.GamepadActive.Value)
            {
                _shipyardPres.ShowTips(true);
                _shipyardPres.ShipyardCanvasGroup.interactable = true;
            }

            // With a gamepad, selection goes to the first trade button if one has been recorded.
            // Without a presenter, or without a gamepad, every selection is cleared.
            if (_shipyardPres != null && _gameState.GamepadActive.Value)
            {
                if (_firstSelectable != null)
                {
                    _runtimeInputHandler.SetFirstSelected(_firstSelectable);
                }
            }
            else
            {
                _runtimeInputHandler.DeselectObjects();
            }

            // The back action is set again on each activation, so back always closes the shipyard
            // while it is the active panel.
            _runtimeInputHandler.SetBackAction(CheckIfShouldClose);
        }

        /// <summary>
        /// The counterpart of the first block of Activate: it hides tips and makes the canvas
        /// non-interactable, but only with a gamepad. It leaves selection and the back action
        /// unchanged.
        /// </summary>
        private void Deactivate()
        {
            if (_shipyardPres != null && !_shipyardPres.Equals(null) && _gameState.GamepadActive.Value)
            {
                _shipyardPres.ShowTips(false);
                _shipyardPres.ShipyardCanvasGroup.interactable = false;
            }
        }


        public void DisplayShipyard(Shop shop)
        {
            _redrawService.PortIndexOpened(false, false, true, false, false);
            // If a shipyard is already open, it is disposed first, so calling this method twice
            // does not stack presenters.
            CheckIfShouldClose();
            // Pausing has to come after the close step, because DisposePresenter may unpause when
            // the Director's panels are empty.
            _gameState.GamePaused.SetValueAndForceNotify(true);

            // The flag and the shop must be set before RedrawShipyard, which returns early when
            // the shop is null.
            _currentlyOpen = true;
            _currentShipyard = shop;
            ClearPanel();
            Director.SetImages(
                ImageHelper.GetIcon(string.Empty, IconSize.Ambient),
                ImageHelper.GetIcon("locomotive", IconSize.Normal));
            RedrawShipyard();
            // Back is set to close the shipyard. Activate sets the same action again later.
            _runtimeInputHandler.SetBackAction(CheckIfShouldClose);
        }

        /// <summary>
        /// Calling this twice is harmless, because DisposePresenter already clears the flag and the
        /// second call skips the body.
        /// </summary>
        private void CheckIfShouldClose()
        {
            if (_currentlyOpen)
            {
                DisposePresenter();
                _currentlyOpen = false;
            }
        }


        /// <summary>
        /// Compares one slot category between the offered ship and the current one by quality id.
        /// For example, 3 small-weapon slots on the new ship and 2 on the old one give the label
        /// "x3" and the difference ReturnTradeDifference(2, 3).
        /// </summary>
        public void SetupSlots(IShipAvailabilityPresenter shipAvailabilityPresenter, Category cat, int newship,
            int oldship)
        {
            var newCount = _playerShipService.ReturnSlotCategoryCount(newship, cat);
            var oldCount = _playerShipService.ReturnSlotCategoryCount(oldship, cat);
            shipAvailabilityPresenter.SetupSlot(
                cat,
                "x" + newCount,
                _locoService.ReturnTradeDifference(oldCount,
                    newCount), _preferencesService, _gameState);
        }

        /// <summary>
        /// Both the shop and the open flag are required, so a shop left over from a
        /// ProcessIndexSwitching close is not redrawn.
        /// </summary>
        public void RedrawShipyardIfOpen()
        {
            if (_currentShipyard != null && _currentlyOpen)
            {
                RedrawShipyard();
            }
        }


        /// <summary>
        /// Rebuilds everything from scratch. It is used on first display, after a rename and by the
        /// redraw service.
        /// </summary>
        public void RedrawShipyard()
        {
            if (_currentShipyard == null)
            {
                return;
            }

            if (_shipyardPres != null)
            {
                _shipyardPres.Destroy();
            }

            _shipyardPres = _shipFactory.Create(Director.MainPanel, string.Empty);
            // The presenter receives the shop and the character's current effective Sovereigns
            // level.
            _shipyardPres.Initialize(_currentShipyard,
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()));
            _shipyardPres.SetToggleFunctions(Show, DisposePresenter);
            _shipyardPres.CloseButton.SetOnClick(DisposePresenter);
            Director.StorePanel(_shipyardPres, PanelOrder.MainPanel);
            // The current locomotive's value acts as trade-in credit against each ship's cost.
            var currentTrain = _locoService.ReturnLocoQuality();
            var currentTrainValue = _shopService.ReturnCurrentTrainsValue(currentTrain);
            var shipyardShops = _shopService.ReturnShipsInShop(_currentShipyard);
            bool firstShip = true;
            IShipAvailabilityPresenter last = null;
            var slotPresList = new System.Collections.Generic.List<IShipAvailabilityPresenter>();
            // The player's own locomotive is left out. If it is the shop's only ship, no rows are
            // built and _firstSelectable keeps its earlier value.
            foreach (var ship in shipyardShops.Where(x => x.Quality != currentTrain))
            {
                var shipTradeStats = _shopService.ReturnShipTradeStats(ship.Quality, currentTrain);
                var currentTradeStats = _shopService.ReturnShipTradeStats(currentTrain, null);
                var shipAvailabilityPresenter = _shipAvailabilityFactory.Create(_shipyardPres.ContentRoot, string.Empty);
                // canBuy holds when the purchase-quality level plus the trade-in value minus the
                // cost is at least 0. With a value of 400, a cost of 1000 and a level of 700, the
                // result is 700 - 600 = 100, so the ship can be bought. At a level of 500 it is
                // -100, so it cannot.
                var playerBalance = currentTrainValue - ship.Cost;
                var canBuy = _characterService.CurrentCharacter.GetEffectiveQualityLevel(ship.PurchaseQuality) +
                             playerBalance >=
                             0;
                shipAvailabilityPresenter.Initialize(ship, canBuy, ChangeLocomotive,
                    currentTradeStats, shipTradeStats,
                    _locoService.ReturnTradeDifference(ship.Cost, currentTrainValue), currentTrainValue);
                shipAvailabilityPresenter.ShipImage.sprite = _playerShipService.ReturnShipBlueprint(ship.Quality.Id);
                // The first row's trade button is set to explicit navigation and becomes the first
                // selectable. It is selected at once if the shipyard is active, and it is stored
                // with the controller service.
                if (firstShip)
                {
                    var nav = shipAvailabilityPresenter.TradeButton.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    shipAvailabilityPresenter.TradeButton.navigation = nav;
                    firstShip = false;
                    _firstSelectable = shipAvailabilityPresenter.TradeButton.gameObject;
                    if (_controllerService.IsActivePanel(PanelType.Shipyard))
                    {
                        _runtimeInputHandler.SetFirstSelected(shipAvailabilityPresenter.TradeButton.gameObject);
                    }

                    _controllerService.StoreFirstSelectable(PanelType.Shipyard, _firstSelectable);
                }
                else
                {
                    // Each later row is linked vertically to the previous one. last is assigned at
                    // the end of every pass, so it is set here.
                    _runtimeInputHandler.MapVerticalNavigation(last.TradeButton, shipAvailabilityPresenter.TradeButton);
                }

                // Every row compares the same five slot categories against the current locomotive.
                SetupSlots(shipAvailabilityPresenter, Category.SmallWeapon, ship.Quality.Id,
                    currentTrain.Id);
                SetupSlots(shipAvailabilityPresenter, Category.LargeWeapon, ship.Quality.Id,
                    currentTrain.Id);
                SetupSlots(shipAvailabilityPresenter, Category.Plating, ship.Quality.Id,
                    currentTrain.Id);
                SetupSlots(shipAvailabilityPresenter, Category.Bridge, ship.Quality.Id,
                    currentTrain.Id);
                SetupSlots(shipAvailabilityPresenter, Category.Auxiliary, ship.Quality.Id,
                    currentTrain.Id);
                last = shipAvailabilityPresenter;
                slotPresList.Add(shipAvailabilityPresenter);
            }
            
            _shipyardPres.StorePanel(slotPresList);
            // Activate and Deactivate are registered on every redraw, so the controller service
            // uses the current presenter.
            _controllerService.StorePanel(PanelType.Shipyard, Activate, Deactivate);
            var indexController = _controllerService.ReturnIndexController();
            // When an index controller exists, Scout is bound to its area-list toggle, and that
            // toggle is called once right away.
            if (indexController != null && !indexController.Equals(null))
            {
                _controllerService.BindActionToPanel(PanelType.Shipyard, ControlOption.Scout, indexController.AreaListToggle);
                indexController.AreaListToggle();
            }

            // Activates immediately if the shipyard is already the active panel, because no
            // activation event would follow.
            if (_controllerService.IsActivePanel(PanelType.Shipyard))
            {
                Activate();
            }
        }

        /// <summary>
        /// Credits the sale price in Sovereigns and debits the cost in the ship's purchase quality.
        /// For example, selling for 400 and buying for 1000 in Sovereigns nets -600. The locomotive
        /// is then switched and a naming modal opens.
        /// </summary>
        private void ChangeLocomotive(Quality newLoco, ShipAvailabilityPresenter pres, int sellPrice,
            Availability availability)
        {
            _gameState.ChangingLocomotives = true;
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Sovereigns(), sellPrice);
            _characterService.CurrentCharacter.AcquireQuality(availability.PurchaseQuality, -availability.Cost);


            _locoService.SwitchLocomotive(newLoco);


            _locoNamingPres = _renamingPresenterFactory.Create(Director.Modal, string.Empty);
            // RandomName and ApplyLocomotiveName are passed to the modal and are also bound to the
            // two buttons created below.
            _locoNamingPres.Initialise("Name your locomotive", string.Empty, ApplyLocomotiveName, RandomName);

            _gameState.ShipRenameInterfaceOpen = true;

            var buttonPres = _buttonFactory.Create(_locoNamingPres.ButtonContainer, string.Empty);
            buttonPres.WhenClickButton.Subscribe(x => RandomName());
            buttonPres.ButtonText = "Random name";
            var confirmButtonPres = _buttonFactory.Create(_locoNamingPres.ButtonContainer, string.Empty);
            confirmButtonPres.WhenClickButton.Subscribe(x => ApplyLocomotiveName());
            confirmButtonPres.ButtonText = "Confirm";
            _locoNamingPres.SetupConfirmButton(confirmButtonPres);
            // Navigation: the input goes down to Random, Random and Confirm go up to the input,
            // and Random and Confirm are linked horizontally. Random starts selected.
            var nav = buttonPres.Button.navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnUp = _locoNamingPres.Input;
            buttonPres.Button.navigation = nav;
            _runtimeInputHandler.MapHorizontalNavigation(buttonPres.Button, confirmButtonPres.Button);
            var navigation = _locoNamingPres.Input.navigation;
            navigation.mode = Navigation.Mode.Explicit;
            navigation.selectOnDown = buttonPres.Button;
            _locoNamingPres.Input.navigation = navigation;
            var confirmNav = confirmButtonPres.Button.navigation;
            confirmNav.selectOnUp = _locoNamingPres.Input;
            confirmButtonPres.Button.navigation = confirmNav;
            _randomButton = buttonPres.Button;
            _runtimeInputHandler.SetFirstSelected(buttonPres.Button.gameObject);
        }

        /// <summary>
        /// Writes the input text as the name of the possession equipped under the CurrentLocomotive
        /// quality. The modal is then destroyed, the hold and weapons refreshed, and the list
        /// redrawn so the new locomotive drops out. Finally the character is saved with the
        /// IsMajorDock flag and the rename flag is cleared.
        /// </summary>
        private void ApplyLocomotiveName()
        {
            _characterService.CurrentCharacter.QualitiesPossessedDictionary()[
                _wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.Name =
                _locoNamingPres.Input.text;
            _locoNamingPres.Destroy();
            _locoService.UpdateHold();
            _locoService.EnsureWeaponsAreEquipped();
            RedrawShipyard();
            _characterService.Save(_gameState.IsMajorDock);
            _gameState.ShipRenameInterfaceOpen = false;
        }

        private void RandomName()
        {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Length - 1 can be picked.
            var name = LocomotiveConstants.StartingNames[Random.Range(0, LocomotiveConstants.StartingNames.Length)];
            _locoNamingPres.Input.text = name;
        }

        /// <summary>
        /// Passed to SetToggleFunctions as the show action, and it does nothing.
        /// </summary>
        private void Show()
        {
        }
    }
}
