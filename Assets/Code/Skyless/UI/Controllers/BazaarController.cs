/*
 * Drives a port's bazaar screen. It builds a shops panel and a bazaar presenter, fills them with
 * header rows, prospect rows and bargain or delivery rows taken from the current character and the
 * prospects-and-bargains service, and handles the accept, buy, sell and quantity callbacks those
 * rows raise. Show is the central rebuild: Toggle, RedrawBazaarIfOpen and the panel's own toggle
 * reach it, and it ends by chaining gamepad navigation through RemapBazaar and storing a first
 * selectable with the controller service. The IsMajorDock flag picks the layout: major docks list
 * claimable prospects, other ports list smuggling prospects, pending deliveries and bargains.
 * Fields such as _bazaarPanel, _currentlyOpen and _disposable are shared by CreatePanel, Show,
 * Hide and DisposePresenter, which set and clear them in turn.
 */
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Core.QAssocExtensions;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.Interfaces;
using ModestTree;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Implements IBazaarController. The constructor registers it with the prospects-and-bargains
    /// service and the redraw service so they can call back into it, and Toggle registers it with
    /// the prospects-and-bargains service again before each open.
    /// </summary>
    public class BazaarController : Controller, IBazaarController
    {
        private readonly IPresenterFactory<IShopsPanelPresenter> _panelFactory;
        private readonly IPresenterFactory<IArtPanelPresenter> _artworkFactory;
        private readonly IPresenterFactory<IBazaarPresenter> _bazaarFactory;
        private readonly IPresenterFactory<IBazaarHeaderPresenter> _bazaarHeaderFactory;
        private readonly IPresenterFactory<IBazaarItemPresenter> _bazaarItemFactory;
        private readonly IPresenterFactory<IBazaarAvailabilityPresenter> _availabilityFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _declineButtonPresenterFactory;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IPresenterFactory<IStoryletEndPresenter> _storyletEndFactory;
        private readonly IStoryFormatter _formatter;
        private readonly IGameState _gameState;
        private readonly IConfiguration _config;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IUIRedrawService _redrawService;
        private readonly IPlayerInput _playerInput;
        private readonly ITooltip _tooltip;
        private readonly ICharacterObservable _charOb;
        /// <summary>
        /// Claimable prospect rows at a major dock. Show replaces this with a new empty list each
        /// time, and RemapBazaar removes a row from it when that prospect is accepted.
        /// </summary>
        private List<IBazaarItemPresenter> _prospects = new List<IBazaarItemPresenter>();
        /// <summary>
        /// Unaccepted smuggling prospect rows at other ports. Show fills this only when at least
        /// one such prospect belongs to the current setting.
        /// </summary>
        private List<IBazaarItemPresenter> _smugglingProspects = new List<IBazaarItemPresenter>();
        private readonly IProspectsAndBargainsService _prospectsAndBargainsService;
        private readonly ICharacterService _characterService;
        private readonly IControllerService _controllerService;
        /// <summary>
        /// Created by Show inside the panel's content object. Its Container is the parent of every
        /// header and row built afterwards.
        /// </summary>
        private IBazaarPresenter _bazaarPresenter;
        /// <summary>
        /// Backing field for the lazy BazaarPanel getter. DisposePresenter and ClearPanel set it to
        /// null, so the next read of BazaarPanel creates a new panel.
        /// </summary>
        private IShopsPanelPresenter _bazaarPanel;
        private List<IBazaarItemPresenter> _bazaarItems;
        /// <summary>
        /// Receives every header presenter Show creates. The list is created once in the
        /// constructor.
        /// </summary>
        private List<IBazaarHeaderPresenter> _headerItems;
        /// <summary>
        /// Set by Show and cleared by DisposePresenter and Hide. RedrawBazaarIfOpen and
        /// ProcessIndexSwitching act only while it is true.
        /// </summary>
        private bool _currentlyOpen;
        /// <summary>
        /// Title and description from SetBazaarText. Show hands them to both the panel and the
        /// bazaar presenter.
        /// </summary>
        private string _bazaarName;
        private string _bazaarCopy;
        private bool _switchingPanels;
        // This button is the link to open the BazaarPresenter. It needs to be passed to the runtimeHandler if the close button is used instead.
        private GameObject _selectBazaarIndexButton;
        /// <summary>
        /// The button gamepad focus lands on first. RemapBazaar sets it to the first row it chains,
        /// and Show passes it to the controller service at the end.
        /// </summary>
        private GameObject _firstSelectable;
        /// <summary>
        /// Subscription to occupied-hold changes. Only the non-major-dock branch of Show creates
        /// it, and it is released before a new one is made and in DisposePresenter and ClearPanel.
        /// </summary>
        private IDisposable _disposable;

        private IMenuButtonPresenter _declineButton;
        private IMenuButtonPresenter _acceptButton;
        /// <summary>
        /// Bargain rows and pending-delivery rows built by Show. The quantity, requirement-modal
        /// and hold-update handlers all search this list for the selected or affected row.
        /// </summary>
        private List<IBazaarAvailabilityPresenter> _bazaarAvailabilityPresenters;

        /// <summary>
        /// Stores the dependencies, then registers this controller with two services and binds
        /// TipsToggle to both edges of the GamepadActive trigger, so gamepad tips follow the active
        /// input device.
        /// </summary>
        public BazaarController(IPresenterFactory<IShopsPanelPresenter> panelFactory, IPresenterFactory<IBazaarPresenter> bazaarFactory, IStoryFormatter formatter,
            ICharacterService charService, IPresenterFactory<IBazaarItemPresenter> bazaarItemFactory, IProspectsAndBargainsService prospectsAndBargainsService,
            IPresenterFactory<IBazaarAvailabilityPresenter> availabilityFactory, IPresenterFactory<IMenuButtonPresenter> declineButtonPresenterFactory,
            IWellKnownQualityProvider wellKnownQualityProvider, IGameState gameState, IConfiguration config,
            IPresenterFactory<IArtPanelPresenter> artworkFactory, IPresenterFactory<IBazaarHeaderPresenter> bazaarHeaderFactory, IPresenterFactory<IStoryletEndPresenter> storyletEndFactory,
            IGamepadNavService gamepadNavService, IRuntimeInputHandler runtimeInputHandler, IUIRedrawService redrawService, IPlayerInput playerInput,
            IControllerService controllerService, ITooltip tooltip, ICharacterObservable charOb)
        {
            _panelFactory = panelFactory;
            _bazaarFactory = bazaarFactory;
            _bazaarItemFactory = bazaarItemFactory;
            _artworkFactory = artworkFactory;
            _formatter = formatter;
            _prospectsAndBargainsService = prospectsAndBargainsService;
            _characterService = charService;
            _availabilityFactory = availabilityFactory;
            _declineButtonPresenterFactory = declineButtonPresenterFactory;
            _bazaarHeaderFactory = bazaarHeaderFactory;
            _storyletEndFactory = storyletEndFactory;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _gameState = gameState;
            _config = config;
            _gamepadNavService = gamepadNavService;
            _runtimeInputHandler = runtimeInputHandler;
            _redrawService = redrawService;
            _playerInput = playerInput;
            _controllerService = controllerService;
            _tooltip = tooltip;
            _charOb = charOb;
            _prospectsAndBargainsService.StoreBazaarController(this);
            _headerItems = new List<IBazaarHeaderPresenter>();
            _switchingPanels = false;
            _redrawService.AssignBazaarController(this);
            _gameState.GamepadActive.BindTriggers(() => TipsToggle(true), () => TipsToggle(false));
        }

        /// <summary>
        /// An empty title falls back to "Bazaar". An empty copy is replaced by a stock paragraph
        /// chosen by IsMajorDock; otherwise a dock-specific sentence is appended to the supplied
        /// text. For example, copy "A busy quay." at a non-major port becomes "A busy quay. You may
        /// find bargains here, or fulfil prospects you have claimed."
        /// </summary>
        public void SetBazaarText(string title, string copy)
        {
            this._bazaarName = title == string.Empty ? "Bazaar" : title;
            if (copy == string.Empty)
            {
                this._bazaarCopy = _gameState.IsMajorDock
                    ? "Locomotive captains gather at the bazaar to trade goods and information. " +
                      "Here, you can acquire 'prospects': opportunities to sell a good at a distant port for an excellent price. " +
                      "Accept a prospect to claim it. Then source and deliver the goods."
                    : "Locomotive captains gather at the bazaar to trade goods and information. You may find bargains here, or fulfil prospects you have claimed.";
            }
            else
            {
                // The appended text starts with a space so it continues the caller's sentence
                // directly.
                this._bazaarCopy = copy + (_gameState.IsMajorDock
                    ? " " +
                      "Here, you can acquire 'prospects': opportunities to sell a good at a distant port for an excellent price. " +
                      "Accept a prospect to claim it, source the goods, and deliver them."
                    : " You may find bargains here, or fulfil prospects you have claimed.");
            }
        }

        /// <summary>
        /// The first read after _bazaarPanel is cleared runs CreatePanel. Any access to this
        /// property can therefore build and install a panel, pause the game and rebind the Bazaar
        /// controls.
        /// </summary>
        public IShopsPanelPresenter BazaarPanel
        {
            get
            {
                if (_bazaarPanel == null)
                {
                    CreatePanel();
                }
                return _bazaarPanel;
            }
        }

        /// <summary>
        /// Init has an empty body, so this call changes no state.
        /// </summary>
        public void InitController()
        {
            Init();
        }

        private void Init()
        {
        }

        /// <summary>
        /// Recomputes the lock on every row except the one just accepted, after AcceptProspect has
        /// marked it accepted. Smuggling rows lock when accepted prospects reach ProspectsAllowed
        /// or accepted smuggling prospects reach MaxSmugglingProspectsAvailableAtPort; ordinary
        /// rows use only the first limit. Because locked is assigned rather than combined, rows are
        /// unlocked while counts stay below the limits. Example: with ProspectsAllowed 4 and three
        /// accepted, accepting a fourth sets IsDisabled on all the others.
        /// </summary>
        private void UpdateProspectItems(int acceptedProspectId)
        {
            // After a prospect is accepted, I want to lock the other items in the bazaar.
            // Check if there are smuggling prospects to do this for
            if (_smugglingProspects.Count > 0)
            {
                // then check if the player has the max allowed to do this for
                bool locked = _characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted) >= _config.ProspectsAllowed ||
                              _characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted && x.SmugglingProspect == true) >=
                              _config.MaxSmugglingProspectsAvailableAtPort;

                // Then go do it
                _smugglingProspects.Where(x => x.ReturnBazaarItemId() != acceptedProspectId).ForEach(x => x.IsDisabled = locked);
            }
            // Runs separately from the smuggling block. At a non-major port Show leaves _prospects
            // empty, so this block is skipped there.
            if (_prospects.Count > 0)
            {
                // check if the player has the max allowed to do this for
                bool locked = _characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted) >= _config.ProspectsAllowed;

                // Then go do it
                _prospects.Where(x => x.ReturnBazaarItemId() != acceptedProspectId).ForEach(x => x.IsDisabled = locked);
            }
        }

        /// <summary>
        /// Creates the panel in the director's main slot, wires its toggle and close actions,
        /// pauses the game and binds the Bazaar controls. It is reached only through the
        /// BazaarPanel getter when _bazaarPanel is null.
        /// </summary>
        private void CreatePanel()
        {
            _bazaarPanel = _panelFactory.Create(Director.MainPanel, string.Empty);
            BazaarPanel.SetHasSecondary(true);
            // Show opens the bazaar and HideAndDipose closes it when the panel's own toggle is
            // used.
            _bazaarPanel.SetToggleFunctions(Show, HideAndDipose);
            // The close button goes straight to DisposePresenter, which empties the main slot and
            // removes the Bazaar registration.
            _bazaarPanel.CloseButton.onClick.AddListener(DisposePresenter);
            // install it into the main hub
            Director.StorePanel(_bazaarPanel, PanelOrder.MainPanel);
            // Forcing the notification fires subscribers even when GamePaused was already true.
            _gameState.GamePaused.SetValueAndForceNotify(true);

            // Store the bazaar panel in the panel controller so we can tell it to cleanup
            // Only do this once - so if the player is nagivating through a bazaar's indexes it doesn't reset the first index each time
            if (!_controllerService.PanelCurrentlyStored(PanelType.Bazaar))
            {
                // The controller service calls Activate and Deactivate as focus moves to or from
                // this panel. Activate also runs immediately so the first registration sets up
                // tips, the selectable and the back action.
                _controllerService.StorePanel(PanelType.Bazaar, Activate, Deactivate);
                Activate();
            }

            // These bindings are made on every panel creation, unlike the registration guarded
            // above. Submit toggles the tooltip and Cruise opens the requirement modal for the
            // selected row.
            _controllerService.BindActionToPanel(PanelType.Bazaar, ControlOption.UISubmit, _tooltip.ToggleTooltip);
            _controllerService.BindActionToPanel(PanelType.Bazaar, ControlOption.Cruise, DisplayQualityModal);

            IIndexController indexController = _controllerService.ReturnIndexController();
            // The Equals(null) test also rejects an implementation that reports itself equal to
            // null, as a destroyed Unity object does.
            if (indexController != null && !indexController.Equals(null))
            {
                // Scout toggles the index controller's area list while the bazaar has focus.
                _controllerService.BindActionToPanel(PanelType.Bazaar, ControlOption.Scout, indexController.AreaListToggle);

                // Close the area list if it was open
                if (indexController.AreaListExpanded())
                {
                    indexController.AreaListToggle();
                }
            }

            // Horizontal navigation is bound once per direction flag. The true binding raises and
            // the false binding lowers the quantity on the selected availability row.
            _controllerService.BindAxisActionToPanel(PanelType.Bazaar, ControlOption.UINavigationHorizontal, true, () => AlterQuantity(true));
            _controllerService.BindAxisActionToPanel(PanelType.Bazaar, ControlOption.UINavigationHorizontal, false, () => AlterQuantity(false));
        }

        /// <summary>
        /// Looks for a selected row in the ordinary prospect list, then in the smuggling list, and
        /// separately in the availability list. Each selected presenter found opens its own
        /// requirement modal.
        /// </summary>
        private void DisplayQualityModal()
        {
            IBazaarAvailabilityPresenter itemAvailabilityPres = _bazaarAvailabilityPresenters.FirstOrDefault(x => x.CurrentlySelected);
            IBazaarItemPresenter prospectItemAvailabilityPres = _prospects.FirstOrDefault(x => x.CurrentlySelected);

            if (prospectItemAvailabilityPres == null)
            {
                prospectItemAvailabilityPres = _smugglingProspects.FirstOrDefault(x => x.CurrentlySelected);
            }

            if (prospectItemAvailabilityPres != null)
            {
                prospectItemAvailabilityPres.DisplayRequirementModal();
            }

            if (itemAvailabilityPres != null)
            {
                itemAvailabilityPres.DisplayRequirementModal();
            }
        }


        /// <summary>
        /// Applies one gamepad step to the selected bargain or delivery row. Prospect rows have no
        /// quantity selector and are not searched, and nothing happens when no availability row is
        /// selected.
        /// </summary>
        private void AlterQuantity(bool increase)
        {
            IBazaarAvailabilityPresenter itemAvailabilityPres = _bazaarAvailabilityPresenters.FirstOrDefault(x => x.CurrentlySelected);

            if (itemAvailabilityPres != null)
            {
                itemAvailabilityPres.ControllerIncreaseDecreaseItem(increase);
            }
        }

        /// <summary>
        /// Stored so HideAndDipose can return focus to the index button that opened this bazaar.
        /// </summary>
        public void StoreBazaarIndexButton(GameObject bazButton)
        {
            _selectBazaarIndexButton = bazButton;
        }

        /// <summary>
        /// Releases the panel state: it empties the main slot, drops the panel reference, removes
        /// the Bazaar registration, ends the hold subscription, clears the back action and marks
        /// the bazaar closed.
        /// </summary>
        public void DisposePresenter()
        {
            Director.ClearPassedPanel(PanelOrder.MainPanel);
            _bazaarPanel = null;

            _controllerService.DeactivateAndRemove(PanelType.Bazaar);
            _disposable?.Dispose();
            _disposable = null;

            // The game is unpaused only when no other panel is still open.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }

            _switchingPanels = false;
            _runtimeInputHandler.ClearBackAction();

            _currentlyOpen = false;
        }

        /// <summary>
        /// Runs at the start of Show. Nulling _bazaarPanel before reading BazaarPanel makes the
        /// getter run CreatePanel, so each Show starts on a fresh panel with its contents cleared
        /// and the previous bazaar presenter disposed.
        /// </summary>
        public void ClearPanel()
        {
            Director.ClearPassedPanel(PanelOrder.MainPanel);
            _bazaarPanel = null;
            _bazaarPresenter?.Dispose();
            _disposable?.Dispose();
            _disposable = null;
            BazaarPanel.ClearContents();
        }

        /// <summary>
        /// Clears a stale open flag when the bazaar is no longer the active panel. Both branches
        /// then rebuild the bazaar through Show.
        /// </summary>
        public void Toggle()
        {
            _prospectsAndBargainsService.StoreBazaarController(this);
            if (_currentlyOpen && !_controllerService.IsActivePanel(PanelType.Bazaar))
            {
                _currentlyOpen = false;
            }

            if (_currentlyOpen)
            {
                Show();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Lets the services registered in the constructor refresh the bazaar after game state
        /// changes. It does nothing while the bazaar is closed.
        /// </summary>
        public void RedrawBazaarIfOpen()
        {
            if (_currentlyOpen)
            {
                Show();
            }
        }

        /// <summary>
        /// Uses the current area's image at ambient size as the director background.
        /// </summary>
        private void DisplayBazaarArtwork()
        {
            Director.SetBackground(ImageHelper.GetIcon(_characterService.CurrentCharacter.CurrentArea.ImageName,
                IconSize.Ambient));
        }

        /// <summary>
        /// Hides the bazaar on an index switch, but only after a presenter exists and while the
        /// open flag is set.
        /// </summary>
        public void ProcessIndexSwitching()
        {
            if (_bazaarPresenter != null && _currentlyOpen)
            {
                Hide();
            }
        }

        /// <summary>
        /// Called from the GamepadActive triggers. Tips are hidden whenever the gamepad goes
        /// inactive, but they are shown only while the Bazaar is the active panel, so a gamepad
        /// switch while another panel has focus leaves them hidden.
        /// </summary>
        private void TipsToggle(bool gamepadActive)
        {
            if (_bazaarPanel == null)
            {
                return;
            }
            if (!gamepadActive)
            {
                _bazaarPanel.ShowTips(false);
            }
            if (gamepadActive && _controllerService.IsActivePanel(PanelType.Bazaar))
            {
                _bazaarPanel.ShowTips(true);
            }
        }

        /// <summary>
        /// Without a live panel or an active gamepad, it only clears UI selection and returns, so
        /// neither tips nor the back action are set. Otherwise it shows tips, restores the Bazaar
        /// selectable and lets the back input close the bazaar.
        /// </summary>
        private void Activate()
        {
            if (_bazaarPanel == null || _bazaarPanel.Equals(null) || !_gameState.GamepadActive.Value)
            {
                _runtimeInputHandler.DeselectObjects();
                return;
            }

            _bazaarPanel.ShowTips(true);
            _controllerService.SetSelectableFor(PanelType.Bazaar);
            // Allows the player to hit escape to close
            _runtimeInputHandler.SetBackAction(HideAndDipose);
        }

        /// <summary>
        /// Only hides tips; the controller bindings stay registered.
        /// </summary>
        private void Deactivate()
        {
            if (_bazaarPanel != null && !_bazaarPanel.Equals(null) && _gameState.GamepadActive.Value)
            {
                _bazaarPanel.ShowTips(false);
            }
        }

        /// <summary>
        /// Rebuilds the whole bazaar. The row lists are replaced, the panel is recreated through
        /// ClearPanel, and the presenter is initialised with the text, sovereign count, days until
        /// refresh and dock flag. The dock flag then chooses which rows to build. Finally
        /// RemapBazaar chains navigation, the area art is shown and the first selectable is stored.
        /// </summary>
        private void Show()
        {
            _prospects = new List<IBazaarItemPresenter>();
            _smugglingProspects = new List<IBazaarItemPresenter>();
            _bazaarAvailabilityPresenters = new List<IBazaarAvailabilityPresenter>();

            _currentlyOpen = true;
            ClearPanel();
            _redrawService.PortIndexOpened(false, false, false, false, true);
            _bazaarPresenter = _bazaarFactory.Create(BazaarPanel.GetContent(), string.Empty);
            //Bazaar Presenter Container is the GameObject for _bazaaPresenter
            //BazaarPanel is the Presenter, GetContent is GameObject _bazaarPresenter Container
            var presenterString = _bazaarCopy;

            // At a major dock, a note about the prospect limit is appended once accepted prospects
            // reach ProspectsAllowed.
            bool isAuthorityhub = _gameState.IsMajorDock;
            if (isAuthorityhub)
            {
                if (_characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted) >=
                    _config.ProspectsAllowed)
                {
                    presenterString = _bazaarCopy +
                                      "\n\n<style=\"descriptive\">You can only have four Prospects at a time. Complete or abandon one from the Locomotive screen to free up a slot.</style>";
                }
            }
            // Check for Smugging Prospects
            if (_characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted && x.SmugglingProspect == true) >=
                _config.MaxSmugglingProspectsAvailableAtPort)
            {
                presenterString = _bazaarCopy +
                                  "\n\n<style=\"descriptive\">You can only have " + _config.MaxSmugglingProspectsAvailableAtPort +
                                  " Smuggling Prospects at a time. Complete or abandon one from the Locomotive screen to free up a slot.</style>";
            }

            // The panel and the presenter receive the same title and description.
            _bazaarPanel.Init(_bazaarName, presenterString);
            _bazaarPresenter.Initialize(_bazaarName, presenterString,
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                    _wellKnownQualityProvider.Sovereigns()),
                _prospectsAndBargainsService.DaysUntilRefresh(),
                isAuthorityhub);

            if (!isAuthorityhub)
            {
                // The smuggling header and rows appear only when the character has an unaccepted
                // smuggling prospect for the current setting.
                if (_characterService.CurrentCharacter.PlayerProspects.Count(x =>
                        x.Accepted == false && x.Setting == _characterService.CurrentCharacter.Setting && x.SmugglingProspect == true) >
                        0)
                {
                    IBazaarHeaderPresenter aprasisspromis = _bazaarHeaderFactory.Create(_bazaarPresenter.Container);
                    aprasisspromis.Initialize("Smuggling Prospects available");
                    _headerItems.Add(aprasisspromis);

                    foreach (ProspectDataModel p in _characterService.CurrentCharacter.PlayerProspects.Where(x =>
                                 x.Accepted == false && x.Setting == _characterService.CurrentCharacter.Setting &&
                                 x.SmugglingProspect == true))
                    {
                        IBazaarItemPresenter item = _bazaarItemFactory.Create(_bazaarPresenter.Container);
                        var pres = new ProspectPresentation(p.Prospect, _characterService.CurrentCharacter, _formatter,
                            p.DemandLeft);

                        // Rows are locked up front with the same two limits that
                        // UpdateProspectItems applies later, so a player whose slots are full sees
                        // them locked as soon as the bazaar opens.
                        if (_characterService.CurrentCharacter.PlayerProspects.Count(x =>
                                x.Accepted) >= _config.ProspectsAllowed || _characterService.CurrentCharacter.PlayerProspects.Count(x =>
                                x.Accepted && x.SmugglingProspect == true) >= _config.MaxSmugglingProspectsAvailableAtPort)
                        {
                            pres.IsLocked = true;
                        }

                        // AcceptProspect is the callback each row raises when its prospect is
                        // claimed.
                        item.Initialize(pres, null, _bazaarPresenter, true, false,
                            AcceptProspect);
                        _smugglingProspects.Add(item);
                    }
                }

                // A pending delivery is an accepted prospect with a destination set, demand left
                // above zero, and that destination equal to the current setting.
                IEnumerable<ProspectDataModel> prospectsUnderway = _characterService.CurrentCharacter.PlayerProspects.Where(x =>
                    x.Accepted == true && x.DestinationSetting != null && x.DemandLeft > 0);
                // The query is deferred, so Any and the loop below each evaluate it against the
                // prospect list as it stands.
                prospectsUnderway = prospectsUnderway.Where(x =>
                    x.DestinationSetting == _characterService.CurrentCharacter.Setting);

                if (prospectsUnderway.Any())
                {
                    IBazaarHeaderPresenter propspectsUnderway = _bazaarHeaderFactory.Create(_bazaarPresenter.Container);
                    propspectsUnderway.Initialize("Pending Prospects");
                    _headerItems.Add(propspectsUnderway);

                    foreach (ProspectDataModel p in prospectsUnderway)
                    {
                        var pres = new ProspectPresentation(p.Prospect, _characterService.CurrentCharacter, _formatter,
                            p.DemandLeft);

                        // Delivery rows share a list with bargain rows; RemapBazaar separates them
                        // again by their Prospect flag.
                        IBazaarAvailabilityPresenter availItemPres = DisplayProspectEnd(_bazaarPresenter, pres);
                        _bazaarAvailabilityPresenters.Add(availItemPres);
                    }
                }

                // The bargains header is added even when the port returns no bargains.
                IBazaarHeaderPresenter buyBargHeader = _bazaarHeaderFactory.Create(_bazaarPresenter.Container);
                buyBargHeader.Initialize("Bargains available");
                _headerItems.Add(buyBargHeader);
                foreach (Bargain b in _prospectsAndBargainsService.ReturnPortBargains())
                {
                    var pres = new BargainPresentation(b, _characterService.CurrentCharacter, _formatter);

                    IBazaarAvailabilityPresenter availItemPres = DisplayBargain(_bazaarPresenter, pres);
                    _bazaarAvailabilityPresenters.Add(availItemPres);
                }

                // Subscribe to observables now
                _disposable?.Dispose();
                _disposable = null;

                // Each change in occupied hold sends the new effective level, together with the
                // current maximum hold, to every availability row.
                _disposable = _charOb.ObserveQualityChange(_wellKnownQualityProvider.OccupiedHold(), (x => { UpdateBargainHoldStats(x.EffectiveLevel); }));
            }
            else
            {
                // At a major dock every unaccepted prospect in the current setting is listed,
                // smuggling or not, and each is locked once accepted prospects reach
                // ProspectsAllowed.
                IBazaarHeaderPresenter prospectsAvailable = _bazaarHeaderFactory.Create(_bazaarPresenter.Container);
                prospectsAvailable.Initialize("Prospects available");
                _headerItems.Add(prospectsAvailable);
                foreach (ProspectDataModel p in _characterService.CurrentCharacter.PlayerProspects.Where(x =>
                             x.Accepted == false && x.Setting == _characterService.CurrentCharacter.Setting))
                {
                    IBazaarItemPresenter item = _bazaarItemFactory.Create(_bazaarPresenter.Container);
                    var pres = new ProspectPresentation(p.Prospect, _characterService.CurrentCharacter, _formatter,
                        p.DemandLeft);

                    if (_characterService.CurrentCharacter.PlayerProspects.Count(x => x.Accepted) >= _config.ProspectsAllowed) {
                        pres.IsLocked = true;
                    }
                    item.Initialize(pres, null, _bazaarPresenter, true, false, AcceptProspect);
                    _prospects.Add(item);
                }
            }

            // Called with nothing to remove, to build the initial navigation chain.
            RemapBazaar(null, null);

            DisplayBazaarArtwork();

            // The gamepad hints for the panel's button row show left/right, select and back, but
            // not up/down.
            _gamepadNavService.CreateGamepadNavInfo(_bazaarPanel.GetButtonContainer(), updown: false, leftright: true, select: true, back: true);
            _runtimeInputHandler.SetBackAction(HideAndDipose);

            // If RemapBazaar found no rows, _firstSelectable still holds the value from an earlier
            // build, or null.
            _controllerService.StoreFirstSelectable(PanelType.Bazaar, _firstSelectable);
            _controllerService.SetFirstSelectable();
        }

        /// <summary>
        /// Sends occupied and maximum hold to every row in _bazaarAvailabilityPresenters, which
        /// holds both delivery and bargain rows. Nothing is sent when the list is empty.
        /// </summary>
        private void UpdateBargainHoldStats(int occupiedHold)
        {
            if (_bazaarAvailabilityPresenters.Count > 0)
            {
                int maxHold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());

                // Send details for the Bargains only
                _bazaarAvailabilityPresenters.ForEach(x => x.UpdateOccupiedHoldStats(occupiedHold, maxHold));
                
            }
        }

        /// <summary>
        /// Rebuilds explicit vertical gamepad navigation after a build or a removal. The first row
        /// found becomes _firstSelectable with explicit navigation mode, and each later row is
        /// mapped below the row before it. At other ports the chain runs through smuggling rows,
        /// then delivery rows, then bargain rows; at a major dock it covers only claimable
        /// prospects. A removed row is left out of the chain, so its successor links to the row
        /// above it.
        /// </summary>
        private void RemapBazaar(IBazaarItemPresenter itemToRemove, IBazaarAvailabilityPresenter availItemToRemove)
        {
            
            
            if (_gameState.IsMajorDock == false)
            {
                if (itemToRemove != null && !itemToRemove.Equals(null))
                {
                    _smugglingProspects.Remove(itemToRemove);
                }

                bool firstSelectable = true;
                IBazaarItemPresenter previousItemPresenter = null;
                IBazaarAvailabilityPresenter previousPresenter = null;
                foreach (IBazaarItemPresenter item in _smugglingProspects)
                {
                    if (firstSelectable == true)
                    {
                        _firstSelectable = item.Button.gameObject;
                        firstSelectable = false;
                        Navigation navigation = item.Button.navigation;
                        navigation.mode = Navigation.Mode.Explicit;
                        item.Button.navigation = navigation;
                    }
                    else
                    {
                        _runtimeInputHandler.MapVerticalNavigation(previousItemPresenter.Button, item.Button);
                    }

                    previousItemPresenter = item;
                }

                // Deliveries and bargains are split by the Prospect flag so all delivery rows come
                // before any bargain row in the chain.
                List<IBazaarAvailabilityPresenter> prospectPresenters =
                    _bazaarAvailabilityPresenters.Where(x => x.Prospect == true).ToList();
                List<IBazaarAvailabilityPresenter> bargainPresenters =
                    _bazaarAvailabilityPresenters.Where(x => x.Prospect == false).ToList();
                // Catch the item to remove
                // This was required because the object is not yet destroyed at this stage but must be ignored by mapping below
                if (availItemToRemove != null)
                {
                    // Removing from these local copies leaves _bazaarAvailabilityPresenters itself
                    // unchanged.
                    if (prospectPresenters.Contains(availItemToRemove))
                    {
                        prospectPresenters.Remove(availItemToRemove);
                    }

                    if (bargainPresenters.Contains(availItemToRemove))
                    {
                        bargainPresenters.Remove(availItemToRemove);
                    }
                }

                // When smuggling rows came first, the first delivery row links from the last
                // smuggling button, and previousItemPresenter is then cleared so later rows link
                // from the previous availability row.
                foreach (IBazaarAvailabilityPresenter item in prospectPresenters)
                {
                    if (firstSelectable == true)
                    {
                        _firstSelectable = item.SellProspRowBtn.gameObject;
                        firstSelectable = false;
                        Navigation navigation = item.SellProspRowBtn.navigation;
                        navigation.mode = Navigation.Mode.Explicit;
                        item.SellProspRowBtn.navigation = navigation;
                    }
                    else if (previousItemPresenter != null)
                    {
                        _runtimeInputHandler.MapVerticalNavigation(previousItemPresenter.Button,
                            item.SellProspRowBtn);
                        previousItemPresenter = null;
                    }
                    else
                    {
                        // The Prospect flag on the previous row picks its sell button for a
                        // delivery row or its buy button for a bargain row as the link source.
                        _runtimeInputHandler.MapVerticalNavigation(
                            previousPresenter.Prospect == true
                                ? previousPresenter.SellProspRowBtn
                                : previousPresenter.BuyBargRowBtn, item.SellProspRowBtn);
                    }

                    previousPresenter = item;
                }

                // Bargain rows continue the same chain. The first bargain links from the last
                // smuggling row only when there were no delivery rows; otherwise it links from the
                // last delivery row's sell button.
                foreach (IBazaarAvailabilityPresenter item in bargainPresenters)
                {
                    if (firstSelectable == true)
                    {
                        _firstSelectable = item.BuyBargRowBtn.gameObject;
                        firstSelectable = false;
                        Navigation navigation = item.BuyBargRowBtn.navigation;
                        navigation.mode = Navigation.Mode.Explicit;
                        item.BuyBargRowBtn.navigation = navigation;
                    }
                    else if (previousItemPresenter != null)
                    {
                        _runtimeInputHandler.MapVerticalNavigation(previousItemPresenter.Button,
                            item.BuyBargRowBtn);
                        previousItemPresenter = null;
                    }
                    else
                    {
                        _runtimeInputHandler.MapVerticalNavigation(
                            previousPresenter.Prospect == true
                                ? previousPresenter.SellProspRowBtn
                                : previousPresenter.BuyBargRowBtn, item.BuyBargRowBtn);
                    }

                    previousPresenter = item;
                }
            }
            else
            {
                // With no claimable prospects there is nothing to chain, and _firstSelectable is
                // left unchanged.
                if (_prospects.Count <= 0)
                {
                    return;
                }
                if (itemToRemove != null && !itemToRemove.Equals(null))
                {
                    _prospects.Remove(itemToRemove);
                }

                bool firstSelectable = true;
                IBazaarItemPresenter previousPresenter = null;
                foreach (IBazaarItemPresenter item in _prospects)
                {
                    if (firstSelectable == true)
                    {
                        _firstSelectable = item.Button.gameObject;
                        firstSelectable = false;
                        Navigation navigation = item.Button.navigation;
                        navigation.mode = Navigation.Mode.Explicit;
                        item.Button.navigation = navigation;
                    }
                    else
                    {
                        _runtimeInputHandler.MapVerticalNavigation(previousPresenter.Button, item.Button);
                    }

                    previousPresenter = item;
                }
            }

            // Focus is moved and stored only while the Bazaar is the active panel, so a rebuild
            // behind another panel does not take its selection.
            if (_firstSelectable != null && _controllerService.IsActivePanel(PanelType.Bazaar))
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelectable);
                _controllerService.StoreFirstSelectable(PanelType.Bazaar, _firstSelectable);
            }
        }

        /// <summary>
        /// Destroys the panel object and removes the Bazaar registration, but leaves _bazaarPanel
        /// and _disposable set; HideAndDipose follows with DisposePresenter to clear them.
        /// </summary>
        private void Hide()
        {
            _bazaarPanel.Destroy();
            _controllerService.DeactivateAndRemove(PanelType.Bazaar);
            _currentlyOpen = false;
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }

        /// <summary>
        /// Full close used by the back action and the panel's toggle: it hides the panel, then
        /// releases the remaining state.
        /// </summary>
        private void HideAndDipose()
        {
            Hide();
            DisposePresenter();

            // The bazaar index button was stored if you came in through a found bazaar. We need to pass it here in case the person closed via esc or the xbutton
            if (_selectBazaarIndexButton != null && _controllerService.IsActivePanel(PanelType.Bazaar))
            {
                _runtimeInputHandler.SetFirstSelected(_selectBazaarIndexButton);
            }
        }

        /// <summary>
        /// Passes the major-dock flag through to the character service's save.
        /// </summary>
        private void SaveCharacter()
        {
            _characterService.Save(_gameState.IsMajorDock);
        }

        #region Process Prospect

        /// <summary>
        /// If the character holds a prospect with this id, it is marked accepted, given the
        /// destination setting the service stores for that id, and its quality effects are applied.
        /// With no match those steps are skipped and the rest still runs: the hold view is redrawn,
        /// locks on the other rows are recomputed, the character is saved and the accepted row
        /// leaves the navigation chain.
        /// </summary>
        private void AcceptProspect(IBazaarPresenter pres, ProspectPresentation prospectPres,
            IBazaarItemPresenter item)
        {
            ProspectDataModel playerProspect =
                _characterService.CurrentCharacter.PlayerProspects.FirstOrDefault(x =>
                    x.Prospect.Id == prospectPres.Id);
            // if this prospect is in the port then it is ok
            if (playerProspect != null)
            {
                playerProspect.Accepted = true;
                playerProspect.DestinationSetting =
                    _prospectsAndBargainsService.ReturnProspect(prospectPres.Id).Setting;
                playerProspect.Prospect.QualitiesAffected.EnactQualityEffects(_characterService.CurrentCharacter);
            }

            _prospectsAndBargainsService.RedrawHoldIfOpen();

            UpdateProspectItems(prospectPres.Id);
            SaveCharacter();
            RemapBazaar(item, null);
        }

        #endregion

        /// <summary>
        /// Builds one bargain row after refreshing its stock from the service. The buy, increase
        /// and decrease callbacks capture this row and presentation, and the buy callback reads the
        /// row's quantity when it is clicked, not when the row is built.
        /// </summary>
        private IBazaarAvailabilityPresenter DisplayBargain(IBazaarPresenter pres, BargainPresentation bargainPres)
        {
            Bargain b = _prospectsAndBargainsService.ReturnBargain(bargainPres.Id);
            bargainPres.Stock = _prospectsAndBargainsService.ReturnBargainStock(bargainPres.Id);

            IBazaarAvailabilityPresenter availabilityPresenter =
                _availabilityFactory.Create(pres.Container);

            availabilityPresenter.InitBargain(bargainPres,
                ImageHelper.GetIcon(b.Offer.Image, IconSize.Small),
                () => PurchaseBargain(availabilityPresenter, bargainPres,
                    availabilityPresenter.ReturnBargainQuantity()),
                () => IncreaseBargainItem(availabilityPresenter, bargainPres),
                () => DecreaseBargainItem(availabilityPresenter, bargainPres),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider
                    .OccupiedHold()),
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider
                    .MaxHold()), b.Offer);

            // If the starting quantity already exceeds the stock, for example quantity 1 against
            // stock 0, the buy button starts disabled.
            if (availabilityPresenter.ReturnBargainQuantity() >
                _prospectsAndBargainsService.ReturnBargainStock(bargainPres.Id))
            {
                availabilityPresenter.SetBuySellButtonInteractability(false);
            }

            return availabilityPresenter;
        }


        /// <summary>
        /// Builds a delivery row for an accepted prospect. It passes the remaining demand from the
        /// service and how much of the requested quality the character holds; its sell callback
        /// reads the row's quantity at click time.
        /// </summary>
        private IBazaarAvailabilityPresenter DisplayProspectEnd(IBazaarPresenter pres, ProspectPresentation prospectPres)
        {
            Prospect p = _prospectsAndBargainsService.ReturnProspect(prospectPres.Id);
            int ProspectDemand = _prospectsAndBargainsService.ReturnProspectDemand(prospectPres.Id);
            int currentPlayerStock = _characterService.CurrentCharacter.GetEffectiveQualityLevel(p.Request);

            IBazaarAvailabilityPresenter prospectEnd =
                _availabilityFactory.Create(_bazaarPresenter.Container);

            prospectEnd.InitProspect(prospectPres,
                ImageHelper.GetIcon(p.Request.Image, IconSize.Small),
                ProspectDemand, currentPlayerStock,
                () => SellProspect(prospectEnd, prospectPres, prospectEnd.ReturnProspectQuantity()),
                () => IncreaseProspectItem(prospectEnd, prospectPres),
                () => DecreaseProspectItem(prospectEnd, prospectPres),
                p.Request);
            return prospectEnd;
        }

        #region Bargain

        /// <summary>
        /// Buys quantityBought units. A locked bargain returns at once, and an unaffordable total
        /// disables the button; for example price 10 × 3 = 30 against 25 sovereigns. Otherwise the
        /// service records the purchase, the row's stock is refreshed, the cost is deducted from
        /// sovereigns and the selector is clamped to the remaining stock.
        /// </summary>
        private void PurchaseBargain(IBazaarAvailabilityPresenter pres, BargainPresentation bargainPres,
            int quantityBought)
        {
            if (bargainPres.IsLocked)
            {
                return;
            }

            int sovereignStock =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            if (sovereignStock < bargainPres.Price * quantityBought)
            {
                pres.SetBuySellButtonInteractability(false);
                return;
            }

            _prospectsAndBargainsService.ProcessBargainPurchase(bargainPres.Id, quantityBought);
            bargainPres.Stock = _prospectsAndBargainsService.ReturnBargainStock(bargainPres.Id);
            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Sovereigns(),
                -(bargainPres.Price * quantityBought));

            // If the selected quantity now exceeds the stock, the negative difference is passed
            // on: quantity 5 with 2 left gives -3, leaving 2 selected. Otherwise 0 is passed.
            int qu = pres.ReturnBargainQuantity();
            int quantityToRemove = 0;
            if (qu > bargainPres.Stock)
            {
                quantityToRemove = qu - bargainPres.Stock;
                quantityToRemove = -quantityToRemove;
            }

            pres.AlterBargainQuantity(quantityToRemove, true, bargainPres.Price, sovereignStock);

            qu = pres.ReturnBargainQuantity();
            bool allowedToBuy = sovereignStock >= bargainPres.Price * qu;
            // An empty stock disables buying whatever the player can afford.
            if (bargainPres.Stock == 0)
            {
                allowedToBuy = false;
            }

            pres.SetBuySellButtonInteractability(allowedToBuy);
            pres.UpdateBargainQuantity(bargainPres.Stock);
            _bazaarPresenter.UpdateCurrency(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider
                .Sovereigns()));

            // After each completed purchase the wider UI is redrawn and the character saved.
            _redrawService.UiRedraw();
            SaveCharacter();
        }

        #endregion

        #region Prospect

        /// <summary>
        /// Delivers quantitySold units: it pays quantitySold × Payment in sovereigns, removes those
        /// units from the requested quality and lowers the service's demand. Selling 3 at a payment
        /// of 50 adds 150 sovereigns. A request larger than the goods held only refreshes the row
        /// and disables selling.
        /// </summary>
        private void SellProspect(IBazaarAvailabilityPresenter pres, ProspectPresentation prospectPres,
            int quantitySold)
        {
            if (prospectPres.IsLocked)
            {
                return;
            }

            Prospect prospect = _prospectsAndBargainsService.ReturnProspect(prospectPres.Id);
            int currentPlayerStock = _characterService.CurrentCharacter.GetEffectiveQualityLevel(prospect.Request);
            int currentDemand = _prospectsAndBargainsService.ReturnProspectDemand(prospectPres.Id);

            if (quantitySold > currentPlayerStock)
            {
                pres.UpdateProspectQuantity(prospectPres.Demand, currentPlayerStock);
                pres.SetBuySellButtonInteractability(false);
                return;
            }

            _characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Sovereigns(),
                quantitySold * prospectPres.Payment);
            _characterService.CurrentCharacter.AcquireQuality(prospect.Request, -quantitySold);

            currentPlayerStock = _characterService.CurrentCharacter.GetEffectiveQualityLevel(prospect.Request);
            // The row's Demand is the demand read before the sale minus the amount sold, while
            // currentDemand is read from the service again after AdjustProspectDemand.
            prospectPres.Demand = currentDemand - quantitySold;

            _prospectsAndBargainsService.AdjustProspectDemand(prospectPres.Id, quantitySold);
            currentDemand =
                _prospectsAndBargainsService.ReturnProspectDemand(prospectPres.Id);
            // Works out how far to shrink the selector. It goes back by quantitySold when demand
            // is met or no goods remain; otherwise by the excess of the amount sold over the stock
            // left, or by the gap when stock exceeds demand. Example: stock 8 and demand 4 after
            // selling 2 gives -4.
            int quantityToRemove = 0;
            int quantityAvaialable = pres.ReturnProspectQuantity();
            if (currentDemand == 0)
            {
                quantityToRemove = -quantitySold;
            }
            else if (currentPlayerStock > 0)
            {
                if (quantitySold > currentPlayerStock)
                {
                    quantityToRemove = -(quantitySold - currentPlayerStock);
                }
                else if (currentPlayerStock > currentDemand)
                {
                    quantityToRemove = -(currentPlayerStock - currentDemand);
                }
            }
            else
            {
                // catches cases where we've sold all the remaining stock
                quantityToRemove = -quantitySold;
            }

            pres.AlterProspectQuantity(quantityToRemove, true, prospectPres.Payment,
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns()));
            pres.UpdateProspectQuantity(currentDemand,
                currentPlayerStock);

            // Meeting all demand shows the completion messages and closes out the row.
            if (currentDemand == 0)
            {
                DisplayMessages(prospect, pres);
            }

            _bazaarPresenter.UpdateCurrency(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider
                .Sovereigns()));
            // With none of the requested goods left, the sell button is disabled.
            if (currentPlayerStock == 0)
            {
                pres.SetBuySellButtonInteractability(false);
            }

            _redrawService.UiRedraw();
            SaveCharacter();
        }

        /// <summary>
        /// Picks the first completion whose required qualities the character meets, applies its
        /// quality effects, and shows the resulting messages in a storylet-end presenter under the
        /// row's result container, using the completion's satisfaction message as text. The row is
        /// then marked complete and dropped from the gamepad chain.
        /// </summary>
        private void DisplayMessages(Prospect prospect, IBazaarAvailabilityPresenter itemPres)
        {
            ProspectCompletion completion =
                prospect.Completions.FirstOrDefault(x =>
                    x.QualitiesRequired.OpenFor(_characterService.CurrentCharacter));

            List<IResultPresentation> results = completion.QualitiesAffected
                .EnactQualityEffects(_characterService.CurrentCharacter).GetMessages().Select(m => m.GetPresentation(_formatter)).ToList();

            IStoryletEndPresenter storyletEnd = _storyletEndFactory.Create(itemPres.ResultContainer);
            // Forces full opacity and a 660-wide block with 20 left padding. A minHeight of -1
            // tells Unity's layout system to ignore that minimum.
            storyletEnd.CanvasGroup.alpha = 1;
            storyletEnd.Initialize(null, results);

            storyletEnd.HardSetDescription(completion.SatisfactionMessage);
            storyletEnd.LayoutElement.minHeight = -1;
            storyletEnd.LayoutElement.minWidth = 660;
            storyletEnd.LayoutElement.preferredWidth = 660;
            storyletEnd.LayoutGroup.padding.left = 20;
            storyletEnd.SetDescriptionMarginForBazaar();
            itemPres.CompleteProspect();
            RemapBazaar(null, itemPres);
        }

        #endregion

        #region QuantityLogic

        /// <summary>
        /// Adds one unless the quantity already equals the stock; with a null presentation the
        /// stock is 0, so nothing is added. Buying is then enabled only if sovereigns cover price ×
        /// new quantity. Example: price 20 and 50 sovereigns, going from 2 to 3 costs 60, so the
        /// quantity rises but the button is disabled.
        /// </summary>
        private void IncreaseBargainItem(IBazaarAvailabilityPresenter pres, BargainPresentation bargainPres)
        {
            int quantity = pres.ReturnBargainQuantity();
            int stock = 0;
            int price = 0;

            if (bargainPres != null)
            {
                stock = bargainPres.Stock;
                price = bargainPres.Price;
            }

            if (quantity >= stock)
            {
                return;
            }

            // Get the sovereign stock and then set the number
            int sovereigns =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            pres.AlterBargainQuantity(1, true, price, sovereigns);

            bool allowedToBuy = false;

            // Update the stock and set the number
            if (bargainPres != null)
            {
                allowedToBuy = sovereigns >= price * pres.ReturnBargainQuantity();
            }

            pres.SetBuySellButtonInteractability(allowedToBuy);
        }

        /// <summary>
        /// Adds one unless demand is used up, the next value would pass the row's capped quantity,
        /// or the quantity already equals demand. Selling is then allowed only while the quantity
        /// does not exceed the requested goods held. Example: demand 5 and 3 held, going from 3 to
        /// 4 is allowed by demand but disables the sell button.
        /// </summary>
        private void IncreaseProspectItem(IBazaarAvailabilityPresenter pres, ProspectPresentation prospectPres)
        {
            int quantity = pres.ReturnProspectQuantity();
            int demand = 0;
            int payment = 0;

            if (prospectPres != null)
            {
                if (prospectPres.Demand <= 0)
                {
                    return;
                }

                demand = prospectPres.Demand;
                payment = prospectPres.Payment;
            }

            // Then check the quantity does not exceed the capped quantity
            if (quantity + 1 > pres.ReturnProspectCappedQuantity())
            {
                return;
            }

            if (quantity >= demand)
            {
                return;
            }

            int sovereigns =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            pres.AlterProspectQuantity(1, true, payment, sovereigns);
            quantity = pres.ReturnProspectQuantity();

            bool allowedToSell = false;
            if (prospectPres != null && quantity <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_prospectsAndBargainsService.ReturnProspect(prospectPres.Id).Request))
            {
                allowedToSell = true;
            }

            pres.SetBuySellButtonInteractability(allowedToSell);
        }

        /// <summary>
        /// Removes one while the quantity is positive. Buying stays enabled only when the new
        /// quantity is affordable, within stock and above zero, so reaching 0 disables the button.
        /// </summary>
        private void DecreaseBargainItem(IBazaarAvailabilityPresenter pres, BargainPresentation bargainPres)
        {
            int quantity = pres.ReturnBargainQuantity();
            int stock = 0;
            int price = 0;

            if (quantity <= 0)
            {
                return;
            }

            if (bargainPres != null)
            {
                stock = bargainPres.Stock;
                price = bargainPres.Price;
            }

            // Get the sovereign stock and then set the number
            int sovereigns =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            pres.AlterBargainQuantity(-1, true, price, sovereigns);
            quantity = pres.ReturnBargainQuantity();

            bool allowedToBuy = false;

            // Update the stock and set the number
            if (bargainPres != null)
            {
                allowedToBuy = sovereigns >= price * quantity;
            }

            if (quantity > stock)
            {
                allowedToBuy = false;
            }

            if (quantity == 0)
            {
                allowedToBuy = false;
            }

            pres.SetBuySellButtonInteractability(allowedToBuy);
        }

        /// <summary>
        /// Removes one while both the quantity and demand are positive. Selling stays enabled only
        /// when the new quantity is within the goods held, within demand and above zero.
        /// </summary>
        private void DecreaseProspectItem(IBazaarAvailabilityPresenter pres, ProspectPresentation prospectPres)
        {
            int quantity = pres.ReturnProspectQuantity();
            int demand = 0;
            int payment = 0;

            if (quantity <= 0)
            {
                return;
            }

            if (prospectPres != null)
            {
                if (prospectPres.Demand <= 0)
                {
                    return;
                }

                demand = prospectPres.Demand;
                payment = prospectPres.Payment;
            }

            int sovereigns =
                _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Sovereigns());
            pres.AlterProspectQuantity(-1, true, payment, sovereigns);
            quantity = pres.ReturnProspectQuantity();

            bool allowedToSell = false;

            // Update the stock and set the number
            if (prospectPres != null && quantity <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_prospectsAndBargainsService.ReturnProspect(prospectPres.Id).Request))
            {
                allowedToSell = true;
            }

            if (quantity > demand)
            {
                allowedToSell = false;
            }

            if (quantity == 0)
            {
                allowedToSell = false;
            }

            // Writes the new quantity to the Unity console on each decrease.
            Debug.Log("Quant: " + quantity);
            pres.SetBuySellButtonInteractability(allowedToSell);
        }

        #endregion QuantityLogic
    }
}
