/*
 * Builds, refreshes and tears down the hold side panel, which shows the equipped locomotive
 * diagram, ship stats, accepted and locked prospect slots, and a six-column grid of unslotted
 * equipment followed by goods and contraband. Show creates the hold presenter and subscriptions,
 * and Hide reverses it. RedrawHold is the shared refresh: it recreates the dynamic presenters from
 * character qualities and rewires gamepad navigation. Equip, unequip, bank transfers and outside
 * redraw requests all route back into RedrawHold. The controller registers itself with the bank,
 * prospect, redraw and possessions services so they can call back into it, and _currentlyOpen
 * decides whether Hide or a redraw does anything.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Gamepad focus is driven by explicit Unity navigation links that are rebuilt on every redraw,
    /// because the slot buttons are destroyed and recreated each time.
    /// </summary>
    public class HoldController : RightHandPanelBaseController, IHoldController
    {
        private readonly IPresenterFactory<IHoldPresenter>         _holdFactory;
        private readonly IPresenterFactory<IProspectSlotPresenter> _prospectSlotFactory;
        private readonly IPresenterFactory<IGridLocoPresenter>     _locoPresenterFactory;
        private readonly IJettisonController                       _jettisonController;
        private readonly IGameState                                _gameState;
        private readonly IEquipmentService						   _equipmentService;
        private readonly ICharacterService                         _characterService;
        private readonly IBankService                              _bankService;
        private readonly IProspectsAndBargainsService              _prospectsAndBargainsService;
        private readonly IWellKnownQualityProvider                 _wellKnownQualityProvider;
        private readonly ISFXService                               _sfxService;
        private readonly IRuntimeInputHandler                      _runtimeInputHandler;
        private readonly IHUDController                            _hudController;
        private readonly IPossessionsController                    _possessionsController;
        private readonly IControllerService                        _controllerService;
        private readonly IPreferencesService                       _preferencesService;
        private readonly IUIRedrawService                          _redrawService;
        private readonly IConfiguration                            _configuration;

        /// <summary>
        /// Set true only at the end of Show and false only at the end of Hide, so it gates Hide,
        /// Toggle and RedrawHoldIfOpen.
        /// </summary>
        private bool                _currentlyOpen;
        private IHoldPresenter      _holdPresenter;
        private IGridLocoPresenter  _locoPresenter;
        private Button              _previousButton;
        private Button              _jettisonButton;
        private Button              _lastEquipmentItem;
        private Button              _firstProspect;

        /// <summary>
        /// Rebuilt on each redraw: existing presenters are destroyed and the list cleared before
        /// repopulating, so list position matches the grid index used for navigation.
        /// </summary>
        private List<IEquipmentSlotPresenter> _slots          = new List<IEquipmentSlotPresenter>();
        private List<IProspectSlotPresenter>  _prospects      = new List<IProspectSlotPresenter>();
        private List<HoldThingPresenter>      _holdSlots      = new List<HoldThingPresenter>();
        private ICharacterObservable          _characterObservable;

        private const string        DEFAULT_SHIP_DIAGRAM       = "defaultship";

        private bool                _listeningForSlot          = false;
        /// <summary>
        /// Guards the one-time binding of CloseIfOpen to ReturningToTitleScreen. CloseIfOpen resets
        /// it, so the next Show binds again.
        /// </summary>
        private bool _returnToTitleSetup;
        private IEquipmentSlotPresenter _itemToUnequip         = null;
        
        private ITooltip            _tooltip;
        private ITooltipHelper      _tooltipHelper;
        /// <summary>
        /// Chosen by RedrawHold: the first hold slot when any exist, otherwise the first ship stat.
        /// ActivatePanel hands it to the input handler.
        /// </summary>
        private GameObject _firstSelectable = null;
        /// <summary>
        /// Holds the subscriptions made in Show so that Hide, or a repeated Show, can dispose them.
        /// </summary>
        private List<System.IDisposable> _disposables;

        /// <summary>
        /// While true, the back action ends the equip in progress on the loco presenter instead of
        /// closing the panel.
        /// </summary>
        public bool TryingToEquip;

        public HoldController(IPresenterFactory<IHoldPresenter> holdFactory,
                              IPresenterFactory<IProspectSlotPresenter> prospectSlotFactory,
                              IPresenterFactory<IGridLocoPresenter> locoPresenterFactory,
                              IJettisonController jettisonController,
                              IGameState gameState,
                              IEquipmentService equipmentService,
                              ICharacterService characterService,
                              IBankService bankService,
                              IProspectsAndBargainsService prospectAndBargainsService,
                              IWellKnownQualityProvider wellKnownQualityProvider,
                              ISFXService sfxService,
                              IUIRedrawService redrawService,
                              IConfiguration configuration,
                              IRuntimeInputHandler runtimeInputHandler,
                              IControllerService controllerService,
                              IHUDController hudController,
                              ITooltip tooltip,
                              ITooltipHelper tooltipHelper,
                              IPossessionsController possessionsController,
                              IPreferencesService preferencesService,
                              ICharacterObservable characterObservable)
        {
            _characterObservable          = characterObservable;
            _preferencesService           = preferencesService;
            // Both values feed the base right-hand panel, which uses this tab index and header
            // text.
            tabIndex                      = 0;
            titleBarString                = "Inventory";
            _tooltip                      = tooltip;
            _tooltipHelper                = tooltipHelper;
            _holdFactory                  = holdFactory;
            _prospectSlotFactory          = prospectSlotFactory;
            _locoPresenterFactory         = locoPresenterFactory;
            _jettisonController           = jettisonController;
            _gameState                    = gameState;
            _equipmentService             = equipmentService;
            _characterService             = characterService;
            _bankService                  = bankService;
            _prospectsAndBargainsService  = prospectAndBargainsService;
            _wellKnownQualityProvider     = wellKnownQualityProvider;
            _sfxService                   = sfxService;
            _redrawService                = redrawService;
            _possessionsController        = possessionsController;
            // Registration happens before any panel exists, so the other services and controllers
            // can call back into this instance.
            possessionsController.InjectHold(this);
            _controllerService            = controllerService;
            _hudController                = hudController;
            _configuration                = configuration;
            _runtimeInputHandler          = runtimeInputHandler;
            _bankService.StoreHoldController(this);
            _redrawService.AssignHold(this);
            _prospectsAndBargainsService.StoreHoldController(this);
            _returnToTitleSetup = false;
        }

        /// <summary>
        /// Bound to the return-to-title event. It clears the binding flag so the next Show binds
        /// again, then closes only when the panel is showing.
        /// </summary>
        private void CloseIfOpen()
        {
            _returnToTitleSetup = false;
            if (_currentlyOpen) Hide();
        }

        /// <summary>
        /// Bindings are added only when Toggle has just opened the panel. Scout switches to
        /// possessions, UISubmit toggles the tooltip and Cruise opens jettison.
        /// </summary>
        public void ToggleAndActivate()
        {
            Toggle();
            if (_currentlyOpen)
            {
                ActivatePanel();
                _controllerService.BindActionToPanel(PanelType.Hold, Game.PlayerInput.ControlOption.Scout, SwitchToPossesions);
                _controllerService.BindActionToPanel(PanelType.Hold, Game.PlayerInput.ControlOption.UISubmit, _tooltip.ToggleTooltip);
                _controllerService.BindActionToPanel(PanelType.Hold, Game.PlayerInput.ControlOption.Cruise, OpenJettison);
            }
        }

        /// <summary>
        /// Registers ActivatePanel and DeactivatePanel as this panel's callbacks with the
        /// controller service, so it can re-activate the hold later.
        /// </summary>
        public void ActivatePanel()
        {
            _controllerService.StorePanel(PanelType.Hold, ActivatePanel, DeactivatePanel);

            // The Equals(null) test also catches a presenter whose Unity object has been destroyed
            // while the reference remains. The canvas is made interactable only in gamepad mode.
            if (_holdPresenter != null && ! _holdPresenter.Equals(null) && _gameState.GamepadActive.Value)
            {
                _holdPresenter.CanvasGroup.interactable = true;
            }

            // The value stays null until RedrawHold has run at least once.
            if (_firstSelectable != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelectable);
                _controllerService.StoreFirstSelectable(PanelType.Hold, _firstSelectable);
            }
            if (_gameState.GamepadActive.Value)
            {
                Director.UpateTips("Hold");
            }

            _runtimeInputHandler.SetBackAction(CancelEquipOrHide);
        }

        /// <summary>
        /// Mirrors ActivatePanel: interactability is switched off only in gamepad mode, while the
        /// tips reset and deselection always happen.
        /// </summary>
        public void DeactivatePanel()
        {
            if (_holdPresenter != null && ! _holdPresenter.Equals(null) && _gameState.GamepadActive.Value)
            {
                _holdPresenter.CanvasGroup.interactable = false;
            }
            Director.UpateTips("Default");
            _runtimeInputHandler.DeselectObjects();
        }

        /// <summary>
        /// When no live hold presenter exists, the request is passed to the possessions controller
        /// instead of removing the hold panel.
        /// </summary>
        public void RemoveAndDeactivatePanel()
        {
            if (_holdPresenter == null || _holdPresenter.Equals(null))
            {
                _possessionsController.RemoveAndDeactivatePanel();
                return;
            }
            _controllerService.DeactivateAndRemove(PanelType.Hold);
            Director.UpateTips("Default");
        }

        /// <summary>
        /// Same fallback as RemoveAndDeactivatePanel, but it uses the controller service's
        /// side-panel navigation variant of removal.
        /// </summary>
        public void RemoveAndDeactivatePanelForSidePanelNav()
        {
            if (_holdPresenter == null || _holdPresenter.Equals(null))
            {
                _possessionsController.RemoveAndDeactivatePanel();
                return;
            }

            _controllerService.DeactivateAndRemoveForSidePanelNav(PanelType.Hold);
            Director.UpateTips("Default");
        }

        /// <summary>
        /// Re-registers this controller with the bank and prospect services before every open or
        /// close.
        /// </summary>
        private void Toggle()
        {
            _bankService.StoreHoldController(this);
            _prospectsAndBargainsService.StoreHoldController(this);
            PresenterNullCheck();
            if (_currentlyOpen)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        private void PresenterNullCheck()
        {
        }

        public bool IsOpen()
        {
            return _currentlyOpen;
        }

        /// <summary>
        /// Show must create _locoPresenter before calling RedrawHold, because RedrawHold destroys
        /// the current loco presenter before creating a new one.
        /// </summary>
        private void Show()
        {
            if (_returnToTitleSetup == false)
            {
                _gameState.ReturningToTitleScreen.BindSingleTrigger(CloseIfOpen);
                _returnToTitleSetup = true;
            }

            // Subscriptions left over from an earlier Show are disposed before a fresh list
            // replaces them.
            if (_disposables != null && _disposables.Count > 0)
            {
                DisposeOfObserables();
            }
            _disposables = new List<System.IDisposable>();
            
            Director.HeaderExitButton.SetOnClick(() => { Hide(); });
            _rightHandPanelHeaderController.SetTab(this);
            
            // A new hold presenter is created on each Show under the Director's side panel, and
            // Hide destroys it.
            _holdPresenter = _holdFactory.Create(Director.SidePanel, string.Empty);
            
            var qpossession = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            _holdPresenter.Initialise(qpossession, _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()));
            // Keeps the sovereign count live while the panel is open. The subscription is disposed
            // in Hide.
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Sovereigns(), x => _holdPresenter.UpdateSovereigns(x.EffectiveLevel)));
            
            _holdPresenter.JettisonButton.SetOnClick(OpenJettison);
            _holdPresenter.SwitchButton.SetOnClick(SwitchToPossesions);
            _jettisonButton = _holdPresenter.JettisonButton;
            // Clears every explicit link on the jettison button so that only later wiring points
            // to or from it.
            SetupJettisonButton();

            _runtimeInputHandler.SetBackAction(CancelEquipOrHide);
            
            _locoPresenter = _locoPresenterFactory.Create(_holdPresenter.GetDiagramContainer());
            RedrawHold();
            _currentlyOpen = true;
            Director.StorePanel(_holdPresenter, PanelOrder.SidePanel);
            // The game is paused on every open. Hide unpauses only when the Director reports no
            // panels left.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _holdPresenter.SetToggleFunctions(Show, Hide);
        }

        /// <summary>
        /// Used as the panel's back action: the first press cancels an equip in progress and a
        /// later press closes the hold.
        /// </summary>
        public void CancelEquipOrHide()
        {
            if (TryingToEquip)
            {
                GetLocoPresenter().EndEquip();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// The hold is removed from the controller service and hidden before possessions opens, so
        /// the two panels are not both active.
        /// </summary>
        private void SwitchToPossesions()
        {
            _controllerService.DeactivateAndRemove(PanelType.Hold);
            Hide();
            _possessionsController.ToggleAndActivate();
        }

        /// <summary>
        /// Run order matters: the loco presenter is rebuilt first, because the prospect and
        /// hold-slot navigation both point left or up at its first slot.
        /// </summary>
        private void RedrawHold()
        {
            _bankService.RedrawBank();

			var holdQualityLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
			var equippedLoco = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
			//redraw locoPresenter
            
            _locoPresenter.Destroy();
			_locoPresenter = _locoPresenterFactory.Create(_holdPresenter.GetDiagramContainer());
            _locoPresenter.Setup(equippedLoco, this);

            _holdPresenter.UpdateName(equippedLoco);

			// get info for enhancements

			var quartersSlot = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());
			var maxHullLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
			var hullLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
			var crewLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
            _holdPresenter.SetEnhancements(quartersSlot, crewLevel, maxHullLevel, hullLevel);
            
            _holdPresenter.SetFuelEfficiency(_characterService.CurrentCharacter.FuelEfficiency);

			// occupied hold
			var heldLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold());
			_holdPresenter.SetOccupiedHold(heldLevel, holdQualityLevel);
            // occupied contraband container
            _holdPresenter.SetOccupiedContraband(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Contraband()),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.HiddenCompartments()));

            //redraw prospectslots
            _prospects.ForEach((x) => {x.Destroy(); });
			// Prospect presenters are destroyed and cleared before DisplayProspects adds new ones,
			// so the list contains only the current draw.
			_prospects.Clear();
			// display prospects
			DisplayProspects(_locoPresenter.GetSlots()[0].Button);

			//redraw holdSlots
			_holdSlots.ForEach(x => x.Destroy());
			// Clearing _holdSlots here keeps AddHoldSlot's index equal to the slot's position in
			// the list, which its index-minus-six vertical link relies on.
			_holdSlots.Clear();

			DisplayHoldSlots(holdQualityLevel, _locoPresenter.GetSlots()[0].Button);

			_hudController.UpdateForEnhancements();

            Selectable leftButton = _holdSlots.Count == 0 ? null : _holdSlots[0].Button;
            // The remap reads the first prospect slot and the first loco slot, so DisplayProspects
            // must have added at least one prospect slot before this call. An empty hold passes
            // null as the left button.
            _locoPresenter.RemapController(leftButton, _prospects[0].Button, _holdPresenter.ShipStats[0]);

            if (_holdSlots.Count > 0)
            {
                _firstSelectable = _holdSlots[0].gameObject;
            }
            else
            {
                _firstSelectable = _holdPresenter.ShipStats[0].gameObject;
            }

            // Pressing down from any ship stat moves focus to the first loco slot.
            foreach (Selectable item in _holdPresenter.ShipStats)
            {
                Navigation n = item.navigation;
                n.selectOnDown = _locoPresenter.GetSlots()[0].Button;
                item.navigation = n;
            }

            // Focus is forced only when the hold is the active panel in gamepad mode, so a
            // background redraw does not steal selection.
            if (_controllerService.IsActivePanel(PanelType.Hold) && _firstSelectable != null && _gameState.GamepadActive.Value)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(_firstSelectable);
                _runtimeInputHandler.SetBackAction(CancelEquipOrHide); 
            }
        }

        /// <summary>
        /// Prefers a Button found inside the slot's quality container and falls back to the slot's
        /// own button when none is found.
        /// </summary>
        private Button ReturnButtonForPresenter(IEquipmentSlotPresenter slotPres)
        {
            var button = slotPres.QualityContainer.GetComponentInChildren<Button>();
            return button ?? slotPres.Button;
        }

        /// <summary>
        /// Moves one unit from inventory to the bank, and only while the bank interface is open.
        /// For example, an item already banked at 2 becomes 3, and its inventory level drops by 1.
        /// </summary>
        private void ListenForBankTransfer(Quality item)
        {
            if (_gameState.BankInterfaceOpen == false) return;

            //move from inventory to bank
			if (_characterService.CurrentCharacter.BankedItems.ContainsKey(item))
			{
				_characterService.CurrentCharacter.BankedItems[item]++;
			}
			else
			{
				_characterService.CurrentCharacter.BankedItems.Add(item, 1);
			}
			_characterService.CurrentCharacter.AcquireQuality(item, -1);

			RedrawHold();
			_bankService.RedrawBank();
        }

        /// <summary>
        /// On success the hold is redrawn, and the equip sound plays unless the tutorial is being
        /// entered. On failure the result message is shown as a warning. The shop redraw and the
        /// flag reset happen in both cases.
        /// </summary>
        public void EquipItem(IEquipmentSlotPresenter slotPresenter, IEquipment equipment)
        {
			var result = _equipmentService.TryEquip(slotPresenter.Slot, equipment);
            if (result.IsSuccess)
            {
				RedrawHold();
                if (_gameState.EnteringTutorial == false) _sfxService.Play(_sfxService.SFXList.Equip);
            }
            else
            {
                Alerter.Basic("Warning!", result.Message);
            }
            _redrawService.UiRedrawShop();
            _gameState.RecentChangeToEquipment = false;
        }

        /// <summary>
        /// Same flow as EquipItem, using TryUnequip and the unequip sound.
        /// </summary>
        public void UnequipItem(IEquipmentSlotPresenter slotPresenter)
        {
            var result = _equipmentService.TryUnequip(slotPresenter.Slot);
            if (result.IsSuccess)
            {
				RedrawHold();
                if (_gameState.EnteringTutorial == false) _sfxService.Play(_sfxService.SFXList.Unequip);
            }
            else
            {
                Alerter.Basic("Warning!", result.Message);
            }
            _redrawService.UiRedrawShop();
            _gameState.RecentChangeToEquipment = false;
        }

        /// <summary>
        /// The service result is copied into a list before it is returned.
        /// </summary>
        public IList<IEquipment> ReturnUnslottedEquipment()
        {
            return _equipmentService.GetUnslottedEquipment(_characterService.CurrentCharacter).ToList();
        }

        /// <summary>
        /// One GameObject per grid row, cloned from the presenter's row prototype. It persists
        /// across redraws while the panel is open and is cleared in Hide.
        /// </summary>
        private List<GameObject> _rows;
        private HoldThingPresenter AddHoldSlot(int index, Selectable upperSelectable)
        {
            if (_rows == null)
            {
                _rows = new List<GameObject>();
            }

            var rowSize = 6;
            // Six slots per row, so for example index 7 goes to row 1, column 1.
            var row = index / rowSize;

            if (row >= _rows.Count) // bit of a redundant count, we could use a bool instead
            {
				// A new row is cloned beside the prototype under the same parent only when the
				// index first reaches a row that does not exist yet.
				_rows.Add(GameObject.Instantiate(_holdPresenter.GetRowPrototype(), _holdPresenter.GetRowPrototype().transform.parent));
				_rows[row].SetActive(true);
            }

			var pres = GameObject.Instantiate(_holdPresenter.GetThingPresenterPrototype(), _rows[row].transform);
            pres.gameObject.SetActive(true);
			_holdSlots.Add(pres);


			// Links each new slot horizontally to the slot added just before it, so wrapping from
			// a row's end to the next row's start is also linked.
			if (_holdSlots.Count > 1)
			{
                _runtimeInputHandler.MapHorizontalNavigation(_holdSlots[_holdSlots.Count - 2].Button,
					_holdSlots[_holdSlots.Count - 1].Button);
			}

			if (row > 0)
			{
                // Links the slot vertically to the one directly above it in the same column. For
                // example, index 8 links to index 2. Slots in row 0 link up to upperSelectable
                // instead.
                _runtimeInputHandler.MapVerticalNavigation(_holdSlots[index - 6].Button,
					_holdSlots[_holdSlots.Count - 1].Button);
			}
			else
			{
                _runtimeInputHandler.MapVerticalNavigation(upperSelectable,
					_holdSlots[_holdSlots.Count - 1].Button);
			}

			// Only slots that contain a LargerTextSetter get the preferences and game state
			// injected.
			var setter = pres.GetComponentInChildren<LargerTextSetter>();
			if (setter != null)
			{
				setter.ManualInject(_preferencesService, _gameState);
			}

			return pres;
        }


        /// <summary>
        /// Equipment and possessions share one running index, so goods continue the grid directly
        /// after the last unslotted equipment item.
        /// </summary>
        private void DisplayHoldSlots(int maxHold, Selectable upperSelectable)
        {
            _listeningForSlot = false;

            var contents = _characterService.GetPossessionsForCategories(Category.Goods, Category.Contraband);

            var unslotted = _equipmentService.GetUnslottedEquipment(_characterService.CurrentCharacter);
            
            // populate available equipment
            var index = 0;
            var first = true;
            var holdCounter = 0;
            _lastEquipmentItem = null;
            foreach (var equip in unslotted)
            {
                var newPresenter = AddHoldSlot(index, upperSelectable);

                index++;

                // Equipment slots show the associated quality with its count hidden. Equip is
                // assigned after Init so the slot can be equipped from.
                newPresenter.Init(
                    _characterService.GetQuality(equip.AssociatedQuality), // fake quality possession
                    hideCount: true,
                    jettison: false,
                    tooltip: _tooltip,
                    tooltipText: _tooltipHelper.GetTooltipDescription(equip.AssociatedQuality),
                    holdController: this,
                    gameState: _gameState);

                newPresenter.Equip = equip;
            }
            
            // populate rest of hold
            _previousButton = null;
            first = true;
            foreach (var possession in contents)
            {
                // Possessions with level zero or below get no slot.
                if (possession.Level <= 0) continue;

                var newPresenter = AddHoldSlot(index, upperSelectable);

                index++;

				newPresenter.Init(
                    possession,
                    hideCount: false,
                    jettison: false,
                    tooltip: _tooltip,
                    tooltipText: _tooltipHelper.GetTooltipDescription(possession),
                    holdController: this, gameState: _gameState);
            }


			// Ensures at least two rows exist even when the hold is empty or fits in one row. For
			// example, 3 items give one row plus one empty row, while 13 items give three rows and
			// nothing is added.
			if (_rows == null)
			{
				_rows = new List<GameObject>();
				_rows.Add(GameObject.Instantiate(_holdPresenter.GetRowPrototype(), _holdPresenter.GetRowPrototype().transform.parent));
				_rows[0].SetActive(true);
			}

            if (_rows.Count < 2)
            {
				_rows.Add(GameObject.Instantiate(_holdPresenter.GetRowPrototype(), _holdPresenter.GetRowPrototype().transform.parent));
				_rows[_rows.Count - 1].SetActive(true);
			}

            if (_holdSlots.Count > 0)
            {
                _firstSelectable = _holdSlots[0].gameObject;
            }
        }

		/// <summary>
		/// Chains hold buttons left to right through _previousButton. The first in the chain links
		/// left to the last equipment item and becomes the jettison button's down target, and every
		/// button points up at jettison.
		/// </summary>
		private void ExplicitHoldItemNavigation(bool first, IThingPossessionPresenter p)
		{
			var navigation = p.Button.navigation;
			navigation.mode = Navigation.Mode.Explicit;

            navigation.selectOnRight = null;
            navigation.selectOnLeft = null;
            navigation.selectOnDown = null;
            navigation.selectOnUp = _jettisonButton;
			
			if (!first && _previousButton != null)
			{
				navigation.selectOnLeft = _previousButton;
				p.Button.navigation = navigation;
				var prevNav = _previousButton.navigation;
				prevNav.selectOnRight = p.Button;
				_previousButton.navigation = prevNav;
			}
			else
			{
				if (_lastEquipmentItem != null)
				{
					var navCurrent = _lastEquipmentItem.navigation;
					navCurrent.selectOnRight = p.Button;
					_lastEquipmentItem.navigation = navCurrent;
					navigation.selectOnLeft = _lastEquipmentItem;
				}
				p.Button.navigation = navigation;
				var jNav = _jettisonButton.navigation;
				jNav.selectOnDown = p.Button;
				_jettisonButton.navigation = jNav;
			}
			_previousButton = p.Button;
		}

		/// <summary>
		/// Same chaining as the hold-item version. When an item starts a chain and lastItem is
		/// true, it is recorded as _lastEquipmentItem so goods can link back to it.
		/// </summary>
		private void ExplicitSlotItemNavigation(bool first, IEquipmentPresenter e, bool lastItem)
		{
            var navigation = e.Button.navigation;
            navigation.mode = Navigation.Mode.Explicit;
            navigation.selectOnRight = null;
            navigation.selectOnLeft = null;
            navigation.selectOnDown = null;
            navigation.selectOnUp = _jettisonButton;
            
            
            if (!first && _previousButton != null)
            {
                navigation.selectOnLeft = _previousButton;
                e.Button.navigation = navigation;
                var prevNav = _previousButton.navigation;
                prevNav.selectOnRight = e.Button;
                _previousButton.navigation = prevNav;
            }
            else
			{
                e.Button.navigation = navigation;
				if (lastItem) _lastEquipmentItem = e.Button;
                var jNav = _jettisonButton.navigation;
                jNav.selectOnDown = e.Button;
                _jettisonButton.navigation = jNav;
            }
            _previousButton = e.Button;
        }

		private void SetupJettisonButton()
		{
			var nav = _jettisonButton.navigation;
			nav.mode = Navigation.Mode.Explicit;
			nav.selectOnRight = null;
            nav.selectOnLeft = null;
            nav.selectOnDown = null;
			nav.selectOnUp = null;
			_jettisonButton.navigation = nav;
		}

		/// <summary>
		/// Draws accepted prospects that still have demand, then fills up to the configured
		/// allowance with locked slots.
		/// </summary>
		private void DisplayProspects(Selectable leftElement)
		{
            _firstProspect = null;

			Button firstProspect = null;
			// For example, an allowance of 3 with one active prospect gives one filled slot and
			// two locked slots. A zero or negative result adds no locked slots.
			int prospectsAvailableCount = _configuration.ProspectsAllowed - _characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted && x.DemandLeft > 0);
			
			// draw prospects
			foreach (var prospect in _characterService.CurrentCharacter.PlayerProspects.Where(x => x.Accepted && x.DemandLeft > 0))
			{
				var prospectSlot = _prospectSlotFactory.Create(_holdPresenter.GetProspectContainer());

                prospectSlot.Init(prospect.Prospect, RemovePropsect, prospect.DemandLeft);

                _prospects.Add(prospectSlot);
                if (_firstProspect == null)
                {
                    _firstProspect = prospectSlot.Button;
                }
			}

			// Draw locked prospect slots
			for (var i = 0; i < prospectsAvailableCount; i++)
			{
				var lockedSlot = _prospectSlotFactory.Create(_holdPresenter.GetProspectContainer());

				_prospects.Add(lockedSlot);
			}

			// Links the slots into a vertical chain with no wrap at either end, and each slot's
			// left link points to leftElement.
			for (var i = 0; i < _prospects.Count; i++)
			{
				var navigation = _prospects[i].Button.navigation;
                navigation.mode = Navigation.Mode.Explicit;
				if (i < _prospects.Count - 1)
				{
					navigation.selectOnDown = _prospects[i + 1].Button;	
				}
				if (i > 0)
				{
					navigation.selectOnUp = _prospects[i - 1].Button;
				}
                navigation.selectOnLeft = leftElement;
				_prospects[i].Button.navigation = navigation;
			}
		}

        /// <summary>
        /// Abandons the prospect, saves only while docked, and passes the first prospect button's
        /// object to the presenter to select.
        /// </summary>
        private void RemovePropsect(Prospect prospect)
        {
            _prospectsAndBargainsService.AbandonProspect(prospect);
            if (_gameState.IsDocked.Value) _characterService.Save(_gameState.IsMajorDock);
            if (_holdPresenter != null && _firstProspect != null)
            {
                _holdPresenter.StoreProspectToSelectGameObj(_firstProspect.gameObject);
            }
        }

        /// <summary>
        /// The guard makes repeated calls harmless. Teardown mirrors Show: deregister, clear the
        /// Director slot, dispose subscriptions, then destroy presenters.
        /// </summary>
        public void Hide()
        {
            if (!_currentlyOpen) return;

            _controllerService.DeactivateAndRemove(PanelType.Hold);
            Director.ClearPassedPanel(PanelOrder.SidePanel);
            DisposeOfObserables();
            _holdPresenter.Destroy();
			_prospects.Clear();
			_holdSlots.ForEach(x => x.Destroy());
			_holdSlots.Clear();
            _rows.Clear();
			
			_locoPresenter.Destroy();
			
			_currentlyOpen = false;
            // The game is unpaused only when no other Director panel remains open.
            if(Director.PanelsEmpty()) _gameState.GamePaused.SetValueAndForceNotify(false);
        }

        /// <summary>
        /// Skipped while the jettison modal is already open. Otherwise jettison gets the current
        /// maximum and occupied hold levels.
        /// </summary>
        private void OpenJettison()
        {
            if (_gameState.InJettisonModal.Value) return;
            
            _jettisonController.OpenJettison(
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
        }

        /// <summary>
        /// External callers use this to refresh the hold. Nothing is redrawn while the panel is
        /// closed.
        /// </summary>
        public void RedrawHoldIfOpen()
        {
            PresenterNullCheck();
            if (_currentlyOpen) RedrawHold();
        }

        public IGridLocoPresenter GetLocoPresenter()
        {
            return _locoPresenter;
        }

        /// <summary>
        /// Disposes every stored subscription, then replaces the list so later additions start from
        /// empty.
        /// </summary>
        private void DisposeOfObserables()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables = new List<System.IDisposable>();
        }
    }
}
