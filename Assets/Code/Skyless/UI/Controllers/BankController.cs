/*
 * Builds and tears down the bank panel, which shows the character's hold and the banked items as
 * two four-column grids and moves one unit at a time between them. Toggle opens the panel through
 * Show, registers it with the controller service and calls Activate; Hide and
 * ProcessIndexSwitching tear it down. RedrawBank rebuilds both slot lists from character data,
 * wires explicit gamepad navigation inside each grid and across the gap between them, and picks
 * the button to select first. BankTransfer and RemoveItem record which slot was used before the
 * data changes, and the next redraw reads and clears that record to put the selection back near
 * the same place.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Bank;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Hands itself to the bank service and the redraw service in its constructor, so both hold a
    /// reference to this controller from creation onward.
    /// </summary>
    public class BankController : Controller, IBankController
    {
        private readonly IPresenterFactory<IBankPresenter> _bankFactory;
        private IPresenterFactory<IThingPossessionPresenter> _bankItemFactory;
        private readonly IPresenterFactory<ISlotPresenter> _slotFactory;
        private readonly IPresenterFactory<IEquipmentPresenter> _equipmentPresenterFactory;
        private IPresenterFactory<IThingPossessionPresenter> _holdItemFactory;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPreferencesService _preferencesService;
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ISFXService _sfxService;
        private readonly IBankService _bankService;
        private readonly IUIRedrawService _redrawService;
        private IBankPresenter _bankPresenter;
        private readonly IJettisonController _jettisonController;
        private readonly IEquipmentService _equipmentService;
        private readonly IStoryFormatter _storyFormatter;
        private readonly IQualityRepository _qualityRepository;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly ITooltip _tooltip;
        private readonly ITooltipHelper _tooltipHelper;
        private readonly IAchievementService _achievementService;
        private readonly IControllerService _controllerService;
        /// <summary>
        /// Rebuilt from scratch on every RedrawBank, so an index into either list is only valid
        /// until the next redraw; slot i sits at row i / 4, column i % 4.
        /// </summary>
        private List<BankThingPresenter> _bankSlots = new List<BankThingPresenter>();
        private List<BankThingPresenter> _holdSlots = new List<BankThingPresenter>();
        /// <summary>
        /// Tracks whether this controller's panel is up; kept in step with
        /// _gameState.BankInterfaceOpen by Toggle, Hide and ProcessIndexSwitching, and only this
        /// flag gates RedrawBankIfOpen.
        /// </summary>
        private bool _isOpen;
        private IArtPanelPresenter _artPanel;
        private GameObject _selectBankIndexButton;
        /// <summary>
        /// Button handed to the controller service and the input handler when the panel activates;
        /// RedrawBank sets it to a real slot whenever either grid has one, otherwise it keeps its
        /// earlier value.
        /// </summary>
        private GameObject _firstSelectable;
        /// <summary>
        /// The four selection-memory fields are written by BankTransfer and RemoveItem and read
        /// once by the next RedrawBank, which resets them after restoring the selection; Hide also
        /// resets them so a new opening starts fresh.
        /// </summary>
        private int _previousHoldItem;
        private bool _bankWasSelected;
        private bool _holdWasSelected;
        private int _previousBankItem;
        /// <summary>
        /// Makes Show bind CloseIfOpen to the return-to-title trigger only once per cycle;
        /// CloseIfOpen clears it again so the next Show re-binds.
        /// </summary>
        private bool _returnToTitleSetup;

        public BankController(IPresenterFactory<IBankPresenter> bankFactory,
            IPresenterFactory<IThingPossessionPresenter> bankItemFactory,
            IPresenterFactory<ISlotPresenter> slotFactory,
            IPresenterFactory<IEquipmentPresenter> equipmentPresenterFactory,
            IPresenterFactory<IThingPossessionPresenter> holdItemFactory,
            IGameState gameState,
            ICharacterService characterService,
            IWellKnownQualityProvider wellKnownQualityProvider,
            IBankService bankService,
            IStoryFormatter storyFormatter,
            ISFXService sfxService,
            IUIRedrawService redrawService,
            IJettisonController jettisonController,
            IEquipmentService equipmentService,
            IQualityRepository qualityRepository,
            IRuntimeInputHandler runtimeInputHandler,
            IGamepadNavService gamepadNavService,
            ITooltip tooltip,
            ITooltipHelper tooltipHelper,
            IPreferencesService preferencesService,
            IControllerService controllerService,
            IAchievementService achievementService)
        {
            _preferencesService = preferencesService;
            _tooltip = tooltip;
            _tooltipHelper = tooltipHelper;
            _bankFactory = bankFactory;
            _bankItemFactory = bankItemFactory;
            _slotFactory = slotFactory;
            _equipmentPresenterFactory = equipmentPresenterFactory;
            _holdItemFactory = holdItemFactory;
            _gameState = gameState;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _bankService = bankService;
            _storyFormatter = storyFormatter;
            _sfxService = sfxService;
            _redrawService = redrawService;
            _jettisonController = jettisonController;
            _equipmentService = equipmentService;
            _qualityRepository = qualityRepository;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            _controllerService = controllerService;
            _achievementService = achievementService;
            // Registering in the constructor as well as in Toggle means the bank service has this
            // controller before the panel is first opened.
            _bankService.StoreBankController(this);
            _redrawService.AssignBankController(this);
            _isOpen = false;
            _returnToTitleSetup = false;
        }

        /// <summary>
        /// Runs from the single trigger bound in Show, so the panel is hidden when the game returns
        /// to the title screen while the bank is open.
        /// </summary>
        private void CloseIfOpen()
        {
            _returnToTitleSetup = false;
            if (_gameState.BankInterfaceOpen)
            {
                Hide();
            }
        }

        private void TipsToggle(bool gamepadActive)
        {
            if (_bankPresenter != null)
            {
                if (!gamepadActive)
                {
                    _bankPresenter.ShowTips(false);
                }

                if (gamepadActive)
                {
                    if (_controllerService.IsActivePanel(PanelType.Bank))
                    {
                        _bankPresenter.ShowTips(true);
                    }
                }
            }
        }

        /// <summary>
        /// Called through the controller service when the bank panel becomes the active panel. With
        /// a gamepad it shows tips and makes the canvas interactive, then gives the input handler
        /// the stored first button, or clears selection when there is none or no gamepad. It
        /// finishes by pointing the back action at Hide.
        /// </summary>
        private void Activate()
        {
            // Equals(null) is tested besides the reference check, so an instance that reports
            // itself equal to null, as destroyed Unity objects do, is not touched.
            if (_bankPresenter != null && !_bankPresenter.Equals(null))
            {
                if (_gameState.GamepadActive.Value)
                {
                    _bankPresenter.ShowTips(true);
                    _bankPresenter.BankCanvasGroup.interactable = true;
                }
            }

            if (_firstSelectable != null)
            {
                _controllerService.StoreFirstSelectable(PanelType.Bank, _firstSelectable);
            }

            if (_bankPresenter != null && _gameState.GamepadActive.Value && _firstSelectable != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelectable);
            }
            else
            {
                _runtimeInputHandler.DeselectObjects();
            }

            _runtimeInputHandler.SetBackAction(Hide);
        }

        /// <summary>
        /// Counterpart of Activate for when another panel takes focus: with a gamepad the tips are
        /// hidden and the canvas stops taking input, but the presenter stays alive.
        /// </summary>
        private void Deactivate()
        {
            if (_bankPresenter != null && !_bankPresenter.Equals(null))
            {
                if (_gameState.GamepadActive.Value)
                {
                    _bankPresenter.ShowTips(false);
                    _bankPresenter.BankCanvasGroup.interactable = false;
                }
            }
        }

        /// <summary>
        /// Opening when the bank is already open only redraws it, so repeated calls never stack a
        /// second panel.
        /// </summary>
        public void Toggle()
        {
            _bankService.StoreBankController(this);
            if (_gameState.BankInterfaceOpen)
            {
                RedrawBankIfOpen();
            }
            else
            {
                _isOpen = true;
                Show();
                // Show must run first so the presenter and _firstSelectable exist before the panel
                // is registered and activated.
                _controllerService.StorePanel(PanelType.Bank, Activate, Deactivate);
                Activate();
                // While the bank is the active panel, the submit control toggles the tooltip.
                _controllerService.BindActionToPanel(PanelType.Bank, ControlOption.UISubmit, _tooltip.ToggleTooltip);
                var indexController = _controllerService.ReturnIndexController();
                // When an index controller exists, the scout control is bound to its area list
                // toggle and that toggle is called once as the bank opens.
                if (indexController != null && !indexController.Equals(null))
                {
                    _controllerService.BindActionToPanel(PanelType.Bank, ControlOption.Scout,
                        indexController.AreaListToggle);
                    indexController.AreaListToggle();
                }
            }
        }

        /// <summary>
        /// Builds a fresh presenter in the main panel slot after clearing whatever was there, then
        /// fills it and pauses the game. It is also passed to the presenter as its show function.
        /// </summary>
        private void Show()
        {
            if (!_returnToTitleSetup)
            {
                _gameState.ReturningToTitleScreen.BindSingleTrigger(CloseIfOpen);
                _returnToTitleSetup = true;
            }

            Director.ClearPassedPanel(PanelOrder.MainPanel);
            // Tells the redraw service that an index panel is open, using the fourth flag.
            _redrawService.PortIndexOpened(false, false, false, true);
            _bankPresenter = _bankFactory.Create(Director.MainPanel);
            _bankPresenter.SetToggleFunctions(Show, Hide);
            Director.StorePanel(_bankPresenter, PanelOrder.MainPanel);
            var description =
                "Hallidges prides itself on constancy, discretion, and lavishly obsequious service. Items stored here can be withdrawn at any major port. \n \n";
            _bankPresenter.Initialise("Hallidges Bank", description);
            _bankPresenter.CloseButton.SetOnClick(Hide);
            // RedrawBank needs _bankPresenter, so it can only run after the presenter is created
            // and initialised.
            RedrawBank();
            _gameState.BankInterfaceOpen = true;
            // SetValueAndForceNotify makes listeners hear the pause even if the game was already
            // paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _runtimeInputHandler.SetBackAction(Hide);
            DetermineFirstSelectable(true);
        }

        private void DetermineFirstSelectable(bool prioritiseHoldItems)
        {
        }

        /// <summary>
        /// Resets the selection memory, removes the panel from the controller service, destroys the
        /// presenter and empties both slot lists. Unpausing waits until the Director holds no other
        /// panels, so closing the bank over another open panel keeps the game paused.
        /// </summary>
        private void Hide()
        {
            _previousBankItem = 0;
            _previousHoldItem = 0;
            _bankWasSelected = false;
            _holdWasSelected = false;
            _controllerService.DeactivateAndRemove(PanelType.Bank);

            Director.ClearPassedPanel(PanelOrder.MainPanel);

            _bankPresenter.Destroy();
            _holdSlots.Clear();
            _bankSlots.Clear();
            _gameState.BankInterfaceOpen = false;
            _isOpen = false;
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }

        /// <summary>
        /// Tears the bank down when another index panel takes over. Unlike Hide, it does not clear
        /// the Director's main panel, reset the selection memory or change the pause state, and it
        /// only acts when the bank is open.
        /// </summary>
        public void ProcessIndexSwitching()
        {
            if (!_gameState.BankInterfaceOpen)
                return;

            _controllerService.DeactivateAndRemove(PanelType.Bank);

            _bankPresenter.Destroy();
            _bankSlots.Clear();
            _gameState.BankInterfaceOpen = false;
            _isOpen = false;
        }

        public void StoreBankIndexButton(GameObject bazButton)
        {
            _selectBankIndexButton = bazButton;
        }

        /// <summary>
        /// Safe to call from outside at any time: while the panel is closed there is no presenter
        /// to draw into, so nothing happens.
        /// </summary>
        public void RedrawBankIfOpen()
        {
            if (_isOpen)
            {
                RedrawBank();
            }
        }

        /// <summary>
        /// Needs a live _bankPresenter. Effective max and occupied hold feed the capacity display,
        /// both grids are emptied and refilled, and navigation is wired inside each grid. The first
        /// button is then chosen, hold before bank, and overridden when a transfer was just made,
        /// and finally the edge buttons of each grid are linked across to the other grid.
        /// </summary>
        public void RedrawBank()
        {
            _bankSlots.Clear();
            int effectiveMaxHold =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider
                    .MaxHold());
            _bankPresenter.SetOccupiedHold(
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider
                    .OccupiedHold()), effectiveMaxHold);
            _holdSlots.Clear();
            // Both containers are cleared before refilling so cells from the previous draw do not
            // remain beside the new ones.
            _bankPresenter.GetBankContainer().Clear();
            _bankPresenter.GetHoldContainer().Clear();
            DisplayHoldSlots(effectiveMaxHold);
            DisplayBankSlots(effectiveMaxHold);
            ControllerMapping(_holdSlots);
            ControllerMapping(_bankSlots);

            var bankItemCount = _bankSlots.Count;
            var holdItemCount = _holdSlots.Count;

            // Default choice: the first hold slot if the hold has any, otherwise the first bank
            // slot. The input handler is told only while the main panel is active, but
            // _firstSelectable is always updated.
            if (_holdSlots.Count >= 1)
            {
                if (_controllerService.MainPanelActive())
                {
                    _runtimeInputHandler.SetFirstSelected(_holdSlots[0].UseButton.gameObject);
                }

                _firstSelectable = _holdSlots[0].UseButton.gameObject;
            }
            else if (_bankSlots.Count >= 1)
            {
                if (_controllerService.MainPanelActive())
                {
                    _runtimeInputHandler.SetFirstSelected(_bankSlots[0].UseButton.gameObject);
                }

                _firstSelectable = _bankSlots[0].UseButton.gameObject;
            }

            // Restores the selection after a withdrawal. Example: with 5 bank slots and
            // _previousBankItem 2, slot 2 is chosen; if the withdrawal left 3 slots and the index
            // was 4, the last slot (index 2) is chosen.
            if (_bankWasSelected && bankItemCount > 0)
            {
                if (bankItemCount > 1)
                {
                    if (_bankWasSelected && _bankSlots.Count - 1 >= _previousBankItem)
                    {
                        if (_controllerService.MainPanelActive())
                        {
                            _runtimeInputHandler.SetFirstSelected(_bankSlots[_previousBankItem].UseButton.gameObject);
                        }

                        _firstSelectable = _bankSlots[_previousBankItem].UseButton.gameObject;
                        _previousBankItem = 0;
                        _bankWasSelected = false;
                    }
                    else
                    {
                        if (_controllerService.MainPanelActive())
                        {
                            _runtimeInputHandler.SetFirstSelected(_bankSlots[_bankSlots.Count - 1].UseButton.gameObject);
                        }

                        _firstSelectable = _bankSlots[_bankSlots.Count - 1].UseButton.gameObject;
                        _previousBankItem = 0;
                        _bankWasSelected = false;
                    }
                }
                else
                {
                    if (_controllerService.MainPanelActive())
                    {
                        _runtimeInputHandler.SetFirstSelected(_bankSlots[0].UseButton.gameObject);
                    }

                    _firstSelectable = _bankSlots[0].UseButton.gameObject;
                }
            }

            // Runs after the bank branch, so if both flags are set the hold choice is the one
            // kept.
            if (_holdWasSelected && holdItemCount > 0)
            {
                if (holdItemCount > 1)
                {
                    if (_holdWasSelected && _holdSlots.Count - 1 >= _previousHoldItem)
                    {
                        if (_controllerService.MainPanelActive())
                        {
                            _runtimeInputHandler.SetFirstSelected(_holdSlots[_previousHoldItem].UseButton.gameObject);
                        }

                        _firstSelectable = _holdSlots[_previousHoldItem].UseButton.gameObject;
                        _previousHoldItem = 0;
                        _holdWasSelected = false;
                    }
                    else
                    {
                        if (_controllerService.MainPanelActive())
                        {
                            _runtimeInputHandler.SetFirstSelected(_holdSlots[_holdSlots.Count - 1].UseButton.gameObject);
                        }

                        _firstSelectable = _holdSlots[_holdSlots.Count - 1].UseButton.gameObject;
                        _previousHoldItem = 0;
                        _holdWasSelected = false;
                    }
                }
                else
                {
                    if (_controllerService.MainPanelActive())
                    {
                        _runtimeInputHandler.SetFirstSelected(_holdSlots[0].UseButton.gameObject);
                    }

                    _firstSelectable = _holdSlots[0].UseButton.gameObject;
                }
            }

            //Fills the blank navigation of the holdslots
            for (var i = 0; i < _holdSlots.Count; i++)
            {
                if (_holdSlots[i].UseButton.navigation.selectOnRight == null)
                {
                    var other = FindInRow(true, i, _bankSlots);
                    if (other != null)
                    {
                        var nav = _holdSlots[i].UseButton.navigation;
                        nav.selectOnRight = other.UseButton;
                        _holdSlots[i].UseButton.navigation = nav;
                    }
                }
            }

            //Fills the blank navigation of the bankSlots
            for (var i = 0; i < _bankSlots.Count; i++)
            {
                if (_bankSlots[i].UseButton.navigation.selectOnLeft == null)
                {
                    var other = FindInRow(false, i, _holdSlots);
                    if (other != null)
                    {
                        var nav = _bankSlots[i].UseButton.navigation;
                        nav.selectOnLeft = other.UseButton;
                        _bankSlots[i].UseButton.navigation = nav;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the button in the other grid on the same row as index, or null if that grid is
        /// empty. The row is moved up until it exists; left picks that row's first button,
        /// otherwise its last existing one. Example: index 9 with 6 buttons gives row 2, then row
        /// 1; left returns buttons[4], right tries 7 and then 6, landing on buttons[5].
        /// </summary>
        private BankThingPresenter FindInRow(bool left, int index, List<BankThingPresenter> buttons)
        {
            if (buttons.Count == 0)
                return null;

            var row = index / 4;
            while (row * 4 >= buttons.Count) row--;
            if (left)
            {
                return buttons[row * 4];
            }

            var outputIndex = row * 4 + 3;
            while (outputIndex >= buttons.Count) outputIndex--;
            return buttons[outputIndex];
        }

        /// <summary>
        /// Links each button to its neighbour on the left and the one four places above through the
        /// input handler, giving a four-column grid. Example: i = 5 is row 1, column 1, so it is
        /// linked to 4 horizontally and to 1 vertically.
        /// </summary>
        private void ControllerMapping(List<BankThingPresenter> buttons)
        {
            // A single button has no neighbours to link, so its navigation is written back as
            // explicit with no targets.
            if (buttons.Count == 1)
            {
                var nav = buttons[0].UseButton.navigation;
                nav.mode = Navigation.Mode.Explicit;
                buttons[0].UseButton.navigation = nav;
            }

            for (int i = 0; i < buttons.Count; i++)
            {
                var row = (int) Math.Floor((double) (i / 4));
                var column = i % 4;
                var nav = buttons[i].UseButton.navigation;
                nav.mode = Navigation.Mode.Explicit;
                if (column > 0)
                {
                    _runtimeInputHandler.MapHorizontalNavigation(buttons[i - 1].UseButton, buttons[i].UseButton);
                }

                if (row > 0)
                {
                    _runtimeInputHandler.MapVerticalNavigation(buttons[i - 4].UseButton, buttons[i].UseButton);
                }
            }
        }

        /// <summary>
        /// Fills the hold grid with unslotted equipment first, one cell per quality with its count,
        /// then goods and contraband, and adds each cell to _holdSlots in that same order.
        /// </summary>
        private void DisplayHoldSlots(int maxHold)
        {
            var holdItems =
                _characterService.GetPossessionsForCategories(Category.Goods, Category.Contraband);
            var unslottedEquipment =
                _equipmentService.GetUnslottedEquipment(_characterService.CurrentCharacter);
            int itemCount = 0;

            // Counts unslotted equipment per quality. Example: three unslotted items sharing one
            // quality become one cell with a count of 3.
            var aggregatedEquipment = new Dictionary<Quality, int>();
            foreach (var equipment in unslottedEquipment)
            {
                if (!aggregatedEquipment.ContainsKey(equipment.AssociatedQuality))
                {
                    aggregatedEquipment.Add(equipment.AssociatedQuality, 0);
                }

                aggregatedEquipment[equipment.AssociatedQuality]++;
            }

            foreach (var agg in aggregatedEquipment)
            {
                var display = _bankPresenter.GetHoldContainer().AddCell();
                var thingPresenter = display.GetComponent<BankThingPresenter>();
                thingPresenter.Init(_characterService.GetQuality(agg.Key), false, false, _tooltip,
                    _tooltipHelper.GetTooltipDescription(agg.Key), this, agg.Key, false, agg.Value);
                // Cells are created at runtime, so a LargerTextSetter inside one gets the
                // preferences service and game state passed in here.
                var textSetter = thingPresenter.GetComponentInChildren<LargerTextSetter>();

                if (textSetter != null)
                {
                    textSetter.ManualInject(_preferencesService, _gameState);
                }

                _holdSlots.Add(thingPresenter);
                itemCount++;
            }

            foreach (var item in holdItems)
            {
                // Possessions at level zero or below get no cell.
                if (item.Level <= 0) continue;
                var display = _bankPresenter.GetHoldContainer().AddCell();
                var thingPresenter = display.GetComponent<BankThingPresenter>();
                thingPresenter.Init(item, false, false, _tooltip,
                    _tooltipHelper.GetTooltipDescription(item), this,
                    _qualityRepository.Get(item.Id), false);
                var textSetter = thingPresenter.GetComponentInChildren<LargerTextSetter>();

                if (textSetter != null)
                {
                    textSetter.ManualInject(_preferencesService, _gameState);
                }

                _holdSlots.Add(thingPresenter);
                itemCount++;
            }

            // Called with 4, the same column count that ControllerMapping and FindInRow assume.
            _bankPresenter.GetHoldContainer().FillRowsTo(4);
        }

        /// <summary>
        /// Banks one unit of item. The slot index is recorded before any change, so the next redraw
        /// can reselect near it. If the bank is closed, only that record is updated. Otherwise the
        /// banked count goes up by one, or a new entry starts at 1, and the hold loses one unit.
        /// </summary>
        public void BankTransfer(Quality item)
        {
            _previousHoldItem = _holdSlots.FindIndex((x) => x.Quality == item);
            _holdWasSelected = true;
            if (!_gameState.BankInterfaceOpen)
            {
                return;
            }

            if (_characterService.CurrentCharacter.BankedItems.ContainsKey(item))
            {
                _characterService.CurrentCharacter.BankedItems[item]++;
            }
            else
            {
                _characterService.CurrentCharacter.BankedItems.Add(item, 1);
            }

            _characterService.CurrentCharacter.AcquireQuality(item, -1);
            // This path refreshes the UI through the redraw service rather than calling RedrawBank
            // directly.
            _redrawService.UiRedraw();
            DetermineFirstSelectable(true);
        }

        /// <summary>
        /// Adds one bank cell per banked quality with a positive count. Entries at zero or below
        /// are collected and removed after the loop, because removing from a Dictionary while
        /// enumerating it throws InvalidOperationException.
        /// </summary>
        private void DisplayBankSlots(int maxHold)
        {
            var itemsToRemove = new List<Quality>();

            foreach (var pair in _characterService.CurrentCharacter.BankedItems)
            {
                // Each banked count is wrapped as a possession at that level, so the cell and
                // tooltip can present it like a held item.
                var itemPresentation =
                    new PossessionPresentation(new BaseQPossession()
                        {AssociatedQuality = pair.Key, Level = pair.Value}, _characterService.CurrentCharacter,
                        _storyFormatter);
                if (pair.Value <= 0)
                {
                    itemsToRemove.Add(pair.Key);
                    continue;
                }

                var display = _bankPresenter.GetBankContainer().AddCell();
                var thingPresenter = display.GetComponent<BankThingPresenter>();
                thingPresenter.Init(itemPresentation, false, false, _tooltip,
                    _tooltipHelper.GetTooltipDescription(itemPresentation), this, pair.Key, true);
                _bankSlots.Add(thingPresenter);
            }

            if (itemsToRemove.Count > 0)
            {
                itemsToRemove.ForEach((x) => _characterService.CurrentCharacter.BankedItems.Remove(x));
            }

            _bankPresenter.GetBankContainer().FillRowsTo(4);
        }

        /// <summary>
        /// Withdraws one unit of itemToRemove, which must already be a key in BankedItems or the
        /// indexer throws KeyNotFoundException. The entry is dropped at zero, the bank service
        /// moves the unit into the hold, and the bank is redrawn at once, using the recorded slot
        /// index to restore the selection.
        /// </summary>
        public void RemoveItem(Quality itemToRemove)
        {
            _previousBankItem = _bankSlots.FindIndex((x) => x.Quality == itemToRemove);
            _bankWasSelected = true;
            _characterService.CurrentCharacter.BankedItems[itemToRemove]--;
            if (_characterService.CurrentCharacter.BankedItems[itemToRemove] <= 0)
            {
                _characterService.CurrentCharacter.BankedItems.Remove(itemToRemove);
            }

            _bankService.TransferItemToHold(itemToRemove, _characterService.CurrentCharacter, _achievementService);
            RedrawBank();
            DetermineFirstSelectable(false);
        }

        /// <summary>
        /// Opens the jettison dialog with the effective max and occupied hold, unless a jettison
        /// modal is already showing.
        /// </summary>
        private void OpenJettison()
        {
            if (!_gameState.InJettisonModal.Value)
            {
                _jettisonController.OpenJettison(
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider
                        .MaxHold()),
                    _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider
                        .OccupiedHold()));
            }
        }
    }
}
