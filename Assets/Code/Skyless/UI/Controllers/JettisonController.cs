/*
 * Runs a modal in which the player moves individual cargo units between a hold area and a jettison
 * area, then either commits or discards the result. OpenJettison saves the current back action,
 * builds one button per unit, and wires confirm, cancel and gamepad handling. Each click moves a
 * button between the two navigation lists, adjusts the per-quality counts in _holdItems and
 * rebuilds gamepad navigation. JettisonGoods writes the remaining counts back to the character,
 * tears the modal down and restores input. If no other panel is open and the hold is still over
 * capacity, it reopens the modal. The counts, both navigation lists, the subscriptions and the
 * saved back action are shared by all these steps.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using ModestTree;
using Newtonsoft.Json;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Jettison;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class JettisonController : Controller, IJettisonController
    {
        private readonly ICharacterService _characterService;
        private readonly IGameState _gameState;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IQualityRepository _qualityRepository;
        private readonly IPresenterFactory<IJettisonPresenter> _jettisonPresenterFactory;
        private readonly IPresenterFactory<IThingPossessionPresenter> _holdItemFactory;
        private readonly IUIRedrawService _redrawService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IControllerService _controllerService;

        /// <summary>
        /// Presenter for the modal that is open now. OpenJettison replaces it each time, and
        /// JettisonGoods or CancelJettison disposes of it.
        /// </summary>
        private IJettisonPresenter _jettisonPresenter;
        /// <summary>
        /// Maps a quality id to the number of units still in the hold. Transfers decrement and
        /// increment it, and its sum is shown as occupied hold. For example, {7: 3} becomes {7: 2}
        /// after one unit of quality 7 is moved to jettison.
        /// </summary>
        private Dictionary<int, int> _holdItems;
        /// <summary>
        /// Buttons in the order they sit in the hold area. RemapNavigation chains them left to
        /// right in this order.
        /// </summary>
        private List<IThingPossessionPresenter> _holdNavItems = new List<IThingPossessionPresenter>();
        private List<IThingPossessionPresenter> _jettisonNavItems = new List<IThingPossessionPresenter>();
        /// <summary>
        /// GamepadActive subscriptions made in OpenJettison, disposed of and replaced with a fresh
        /// list whenever the modal closes.
        /// </summary>
        private List<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Back action that was active before the modal took over the back button. It is restored
        /// and nulled on close, so a later open captures it again.
        /// </summary>
        private Action _previousBackAction;

        public JettisonController(ICharacterService characterService, IGameState gameState,
            IWellKnownQualityProvider wellKnownQualityProvider, IQualityRepository qualityRepository,
            IPresenterFactory<IJettisonPresenter> jettisonPresenterFactory, IPresenterFactory<IThingPossessionPresenter> holdItemFactory,
            IUIRedrawService redrawService, IRuntimeInputHandler runtimeInputHandler, IGamepadNavService gamepadNavService, IControllerService controllerService)
        {
            _characterService = characterService;
            _gameState = gameState;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _qualityRepository = qualityRepository;
            _jettisonPresenterFactory = jettisonPresenterFactory;
            _holdItemFactory = holdItemFactory;
            _redrawService = redrawService;
            _controllerService = controllerService;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
        }

        public void OpenJettison(int maxHold, int occupiedHold)
        {

            // Check if docked state before any other modals are triggered
            bool dockedState = _gameState.IsDocked.Value;
            // Captured only when nothing is saved, so this open does not overwrite an action that
            // is already stored.
            if (_previousBackAction == null)
            {
                _previousBackAction = _runtimeInputHandler.ReturnBackAction();
            }
            _holdNavItems = new List<IThingPossessionPresenter>();
            _jettisonNavItems = new List<IThingPossessionPresenter>();
            // SetValueAndForceNotify makes observers fire even if the flag was already true, as
            // happens when the modal is reopened.
            _gameState.InJettisonModal.SetValueAndForceNotify(true);
            _jettisonPresenter = _jettisonPresenterFactory.Create(Director.Modal, string.Empty);
            // The flag ends up true when docked, or when undocked and the cargo fits, and true
            // means cancelling is allowed. For example, undocked with max 10 and occupied 12
            // leaves it false, so the player must jettison.
            if (!dockedState && occupiedHold <= maxHold)
            {
                dockedState = true;
            }
            _jettisonPresenter.Initialise(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()), dockedState);
            BuildCargoList();
            if (dockedState)
            {
                // Cancel is wired only in the true branch. In the false branch the player can only
                // confirm.
                _jettisonPresenter.CancelJettison.Subscribe(x => BackFromJettison());
                _jettisonPresenter.ConfirmJettison.Subscribe(x => JettisonGoods());
                // The two filters together react to every change of GamepadActive.
                // ToggleJettisonButtons reads the current value itself.
                _disposables.Add(_gameState.GamepadActive.Where(x => x == true).Subscribe(y => ToggleJettisonButtons()));
                _disposables.Add(_gameState.GamepadActive.Where(x => x == false).Subscribe(y => ToggleJettisonButtons()));
                _runtimeInputHandler.SetBackAction(BackFromJettison);
            }
            else
            {
                _jettisonPresenter.ConfirmJettison.Subscribe(x => JettisonGoods());
                _disposables.Add(_gameState.GamepadActive.Where(x => x == true).Subscribe(y => ToggleJettisonButtons()));
                _disposables.Add(_gameState.GamepadActive.Where(x => x == false).Subscribe(y => ToggleJettisonButtons()));
                // The back button does nothing while the player is overloaded and undocked, so the
                // modal cannot be closed without jettisoning.
                _runtimeInputHandler.SetBackAction(DummyBackAction);
                
            }
            _runtimeInputHandler.SetSubmitAction(JettisonGoods);
            // For the gamepad, the first hold button is focused when there is one. An empty hold
            // leaves nothing selected.
            if (_holdNavItems.Count > 0)
            {
                _runtimeInputHandler.SetFirstSelected(_holdNavItems[0].Button.gameObject);
            }
            else
            {
                _runtimeInputHandler.DeselectObjects();
            }
            // Of the arguments that differ between opens, only dockedState varies. The other flags
            // are fixed.
            _gamepadNavService.CreateGamepadNavInfo(_jettisonPresenter.ButtonContainer, false, false, true, true, false, dockedState, true, false);
        }

        public void CloseForEngineProblems()
        {
            // Goes through the back path, so the saved back action is restored before the modal is
            // discarded without applying changes.
            BackFromJettison();
        }

        private void DummyBackAction()
        {
        }

        private void BackFromJettison()
        {
            // Restores the saved action once and then clears it, so the next OpenJettison captures
            // the action that is current at that time.
            if (_previousBackAction != null)
            {
                _runtimeInputHandler.SetBackAction(_previousBackAction);
                _previousBackAction = null;
            }
            else
            {
                _runtimeInputHandler.ClearBackAction();
            }
            CancelJettison();
        }

        /// <summary>
        /// Hides the on-screen Confirm and Cancel buttons while a gamepad is active and shows them
        /// otherwise. It returns early when the modal is closed.
        /// </summary>
        public void ToggleJettisonButtons()
        {
            if (!_gameState.InJettisonModal.Value)
            {
                return;
            }
            bool show = !_gameState.GamepadActive.Value;
            _jettisonPresenter.Confirm.gameObject.SetActive(show);
            _jettisonPresenter.Cancel.gameObject.SetActive(show);
            // Navigation must be rebuilt here, because RemapNavigation links to Cancel and Confirm
            // only when they are active.
            RemapNavigation();
        }
        
        public void ToggleGamepadNav()
        {
            bool inputMode = _gameState.GamepadActive.Value;
        }

        public void JettisonGoodsAtDock(PortBehaviour dockBehaviour)
        {
            JettisonGoods();
            // Undocks only when the cargo now fits. JettisonGoods may already have reopened the
            // modal for another round.
            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()) <= _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()))
            {
                dockBehaviour.Undock();
            }
        }

        public void JettisonGoods()
        {
            // Equipment counts are fetched again here, so the subtraction below uses the
            // character's current totals.
            var existingEquipment = ReturnUnslottedEquipment();
            foreach (PossessionPresentation pos in existingEquipment)
            {
                // FirstOrDefault on the dictionary yields a pair with Value 0 when the id is
                // missing, which leaves the level unchanged.
                var jettisoned = _holdItems.FirstOrDefault(x => x.Key == pos.Id);
                int diff = 0;
                // Owned units minus units kept in the hold gives the units jettisoned. For
                // example, 3 owned and 1 kept gives a Level of 2.
                diff = pos.Level - jettisoned.Value;
                pos.Level = diff;
            }
            // Entries that are not unslotted equipment, such as goods and contraband, are set
            // directly to the kept count. For example, 5 units with 2 moved to jettison results in
            // a level of 3.
            _holdItems.Where(x => existingEquipment.All(p => p.Id != x.Key)).ForEach(x => 
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_qualityRepository.Get(x.Key), x.Value);
            });
            existingEquipment.Where(x => _holdItems.ContainsKey(x.Id)).ForEach(x =>
            {
                // Equipment is reduced by the jettisoned amount worked out above, because its
                // entries count copies and are not a single level.
                _characterService.CurrentCharacter.AcquireQuality(_qualityRepository.Get(x.Id), x.Level * -1);
            });

            _jettisonPresenter.Dispose();
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
            _gameState.InJettisonModal.SetValueAndForceNotify(false);
            // Cleared so that a stale count cannot be applied if the modal closes again before
            // BuildCargoList runs.
            _holdItems.Clear();
            if (_previousBackAction != null)
            {
                _runtimeInputHandler.SetBackAction(_previousBackAction);
                _previousBackAction = null;
            }
            else
            {
                _runtimeInputHandler.ClearBackAction();
            }
            // The pause and the reopen are handled only when no other panel is open. Otherwise the
            // UI is redrawn to show the new cargo.
            if (Director.PanelsEmpty())
            {
                // Repeat the jettison modal if still too much cargo
                if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()) > _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()))
                {
                    // Reads max and occupied hold fresh from the character after the changes
                    // above, so any further round reflects what is left.
                    OpenJettison(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()), _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
                    _runtimeInputHandler.SetSubmitAction(JettisonGoods);
                }
                else
                {
                    // The game is unpaused only once the cargo fits and no other panel is open.
                    _gameState.GamePaused.SetValueAndForceNotify(false);
                    _runtimeInputHandler.ClearSubmitAction();
                }
            }
            else
            {
                _runtimeInputHandler.ClearSubmitAction();
                _redrawService.UiRedraw();
            }
        }

        /// <summary>
        /// Discards the changes. _holdItems is cleared without being applied to the character. The
        /// back action is not restored here, because BackFromJettison does that before calling in.
        /// </summary>
        public void CancelJettison()
        {
            _runtimeInputHandler.ClearSubmitAction();
            _jettisonPresenter.Dispose();
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
            _gameState.InJettisonModal.SetValueAndForceNotify(false);
            _holdItems.Clear();
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
            _runtimeInputHandler.ClearSubmitAction();
        }

        private List<PossessionPresentation> ReturnUnslottedEquipment()
        {
            var allEquipment = _redrawService.ReturnUnslottedEquipment();
            // Quantities are counted per associated quality id across the full list. For example,
            // three entries for quality 7 produce {7: 3}.
            var uniqueEquipment = allEquipment.Distinct().ToList();
            var trueQuantities = new Dictionary<int, int>();
            foreach (IEquipment item in uniqueEquipment)
            {
                var quantity = allEquipment.Count(x => x.AssociatedQuality.Id == item.AssociatedQuality.Id);
                trueQuantities.Add(item.AssociatedQuality.Id, quantity);
            }
            // The counts are turned into possession presentations whose Level is the number of
            // copies.
            return _characterService.CreatePossessionPresentationForUnslottedEquipment(trueQuantities);
        }

        private void BuildCargoList()
        {
            // Rebuilt on every open. The entries are added together with the buttons below.
            _holdItems = new Dictionary<int, int>();

            var presList = ReturnUnslottedEquipment();
            // Goods and Contraband possessions follow the equipment, so the hold lists equipment
            // first.
            presList.AddRange(_characterService.GetPossessionsForCategories(Category.Goods, Category.Contraband));

            IThingPossessionPresenter previousHoldPresenter = null;

            foreach (PossessionPresentation pos in presList)
            {
                _holdItems.Add(pos.Id, pos.Level);
                // Each unit gets its own button sharing the same presentation. A Level of 4
                // creates four buttons.
                for (int i = 0; i < pos.Level; i++)
                {
                    var holdItem = _holdItemFactory.Create(_jettisonPresenter.Hold, string.Empty);
                    holdItem.Init(pos, true, true);
                    // The click moves this unit to jettison. TransferToJettison then rebinds the
                    // click to move it back.
                    holdItem.SetButton(() =>
                    {
                        TransferToJettison(holdItem);
                    });
                    if (previousHoldPresenter != null)
                    {
                        // Buttons are chained left to right as they are created. RemapNavigation
                        // later rebuilds these links anyway.
                        _runtimeInputHandler.MapHorizontalNavigation(previousHoldPresenter.Button, holdItem.Button);
                    }
                    previousHoldPresenter = holdItem;
                    _holdNavItems.Add(previousHoldPresenter);
                }
            }
            // The starting occupied hold is the total of all unit counts.
            _jettisonPresenter.OccupiedHold = _holdItems.Sum(x => x.Value);
            RemapNavigation();
        }

        private void TransferToJettison(IThingPossessionPresenter item)
        {
            // Passing false keeps the button's local layout values, so the target container's
            // layout decides where it sits.
            item.Trans.SetParent(_jettisonPresenter.Jettison, false);
            item.SetButton(() =>
            {
                TransferToHold(item);
            });
            // The count is keyed by the possession id that was used when the button was built. It
            // only changes by one per click.
            _holdItems[item.Possession.Id]--;
            _jettisonPresenter.OccupiedHold = _holdItems.Sum(x => x.Value);

            // Not docked?
            if (!_gameState.IsDocked.Value)
            {
                // The character's current qualities are passed here, not the in-modal count, to
                // update whether cancelling is allowed.
                _jettisonPresenter.UpdateCanCancel(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()), _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
            }

            // Remap gamepad navigation
            // Where did it come from?
            int currentIndex = _holdNavItems.FindIndex(x => x == item);
            IThingPossessionPresenter selectedItem = _holdNavItems.Find(x => x == item);
            _holdNavItems.Remove(selectedItem);

            // Where is it going?
            _jettisonNavItems.Add(item);

            RemapNavigation();
            _runtimeInputHandler.DeselectObjects();
            if (_holdNavItems.Count > 0)
            {
                // Focus moves to the button before the one removed, or stays at index 0. For
                // example, removing index 3 focuses the new index 2.
                currentIndex = currentIndex == 0 ? 0 : currentIndex - 1;
                if (_holdNavItems[currentIndex] != null)
                {
                    _runtimeInputHandler.SetFirstSelected(_holdNavItems[currentIndex].Button.gameObject);
                }
                else
                {
                    _runtimeInputHandler.SetFirstSelected(_holdNavItems[0].Button.gameObject);
                }
            }
            else
            {
                // When the hold is now empty, focus goes to the last jettison button, which is the
                // one just moved.
                _runtimeInputHandler.SetFirstSelected(_jettisonNavItems[_jettisonNavItems.Count() - 1].Button.gameObject);
            }
        }

        private void TransferToHold(IThingPossessionPresenter item)
        {
            item.Trans.SetParent(_jettisonPresenter.Hold, false);
            item.SetButton(() =>
            {
                TransferToJettison(item);
            });
            // Undoes the decrement from TransferToJettison, so the occupied-hold sum rises by one.
            _holdItems[item.Possession.Id]++;
            _jettisonPresenter.OccupiedHold = _holdItems.Sum(x => x.Value);

            // Not docked?
            if (!_gameState.IsDocked.Value)
            {
                _jettisonPresenter.UpdateCanCancel(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()), _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
            }

            // Remap gamepad navigation
            // Where did it come from?
            int currentIndex = _jettisonNavItems.FindIndex(x => x.Possession.QualityId == item.Possession.QualityId);

            IThingPossessionPresenter selectedItem = _jettisonNavItems.Find(x => x == item);
            _jettisonNavItems.Remove(selectedItem);

            // Where is it going?
            _holdNavItems.Add(item);

            RemapNavigation();
            _runtimeInputHandler.DeselectObjects();
            if (_jettisonNavItems.Count > 0)
            {
                // The same step-back rule as TransferToJettison, applied to the jettison list.
                currentIndex = currentIndex == 0 ? 0 : currentIndex - 1;
                if (_jettisonNavItems[currentIndex] != null)
                {
                    _runtimeInputHandler.SetFirstSelected(_jettisonNavItems[currentIndex].Button.gameObject);
                }
                else
                {
                    _runtimeInputHandler.SetFirstSelected(_jettisonNavItems[0].Button.gameObject);
                }
            }
            else
            {
                // When the jettison list is now empty, focus goes to the last hold button, which
                // is the one just returned.
                _runtimeInputHandler.SetFirstSelected(_holdNavItems[_holdNavItems.Count() - 1].Button.gameObject);
            }
        }

        /// <summary>
        /// Rebuilds all gamepad links from scratch. Hold buttons form a horizontal chain, and each
        /// one points down to the first jettison button, or to a visible Cancel when jettison is
        /// empty. Jettison buttons form their own chain, point up to the first hold button, and
        /// point down to Confirm when it is visible.
        /// </summary>
        private void RemapNavigation()
        {
            IThingPossessionPresenter previousItem = null;
            foreach(var holder in _holdNavItems)
            {
                // Navigation is a struct, so each change is made on a copy and assigned back to
                // the button.
                Navigation holderNav = holder.Button.navigation;
                holderNav.selectOnDown = null;
                holderNav.selectOnUp = null;
                holderNav.selectOnLeft = null;
                holderNav.selectOnRight = null;
                holder.Button.navigation = holderNav;
                if (previousItem != null)
                {
                    _runtimeInputHandler.MapHorizontalNavigation(previousItem.Button, holder.Button);
                }
                else
                {
                    Navigation firstNav = holder.Button.navigation;
                    // Only the first button in each chain is set to explicit mode here. The others
                    // get theirs through MapHorizontalNavigation.
                    firstNav.mode = Navigation.Mode.Explicit;
                    holder.Button.navigation = firstNav;
                }
                if (_jettisonNavItems.Count > 0)
                {
                    Navigation holderBottomsNow = holder.Button.navigation;
                    holderBottomsNow.selectOnDown = _jettisonNavItems[0].Button;
                    holder.Button.navigation = holderBottomsNow;
                }
                else if (_jettisonPresenter.Cancel.gameObject.activeSelf)
                {
                    Navigation holderBottomsCancel = holder.Button.navigation;
                    holderBottomsCancel.selectOnDown = _jettisonPresenter.Cancel;
                    holder.Button.navigation = holderBottomsCancel;
                    Navigation cancelTopCancel = _jettisonPresenter.Cancel.navigation;
                    // Cancel points back up to the first hold button, so the gamepad can leave the
                    // buttons while jettison is empty.
                    cancelTopCancel.selectOnUp = _holdNavItems[0].Button;
                    _jettisonPresenter.Cancel.navigation = cancelTopCancel;

                    if (_jettisonNavItems.Count < 1)
                    {
                        Navigation confirmTopCancel = _jettisonPresenter.Confirm.navigation;
                        confirmTopCancel.selectOnUp = _holdNavItems[0].Button;
                        _jettisonPresenter.Confirm.navigation = confirmTopCancel;
                    }
                }
                previousItem = holder;
            }

            previousItem = null;
            foreach(var jettisoner in _jettisonNavItems)
            {
                Navigation jettisonNav = jettisoner.Button.navigation;
                jettisonNav.selectOnDown = null;
                jettisonNav.selectOnUp = null;
                jettisonNav.selectOnLeft = null;
                jettisonNav.selectOnRight = null;
                jettisoner.Button.navigation = jettisonNav;
                if (previousItem != null)
                {
                    _runtimeInputHandler.MapHorizontalNavigation(previousItem.Button, jettisoner.Button);
                }
                else
                {
                    Navigation firstNav = jettisoner.Button.navigation;
                    firstNav.mode = Navigation.Mode.Explicit;
                    jettisoner.Button.navigation = firstNav;
                }
                // Without hold buttons, the jettison buttons get no up link.
                if (_holdNavItems.Count > 0)
                {
                    Navigation jettisonersTop = jettisoner.Button.navigation;
                    jettisonersTop.selectOnUp = _holdNavItems[0].Button;
                    jettisoner.Button.navigation = jettisonersTop;
                }
                if (_jettisonPresenter.Confirm.gameObject.activeSelf)
                {
                    Navigation jettisonersBottomConfirm = jettisoner.Button.navigation;
                    jettisonersBottomConfirm.selectOnDown = _jettisonPresenter.Confirm;
                    jettisoner.Button.navigation = jettisonersBottomConfirm;
                    Navigation confirmTopJettison = _jettisonPresenter.Confirm.navigation;
                    // Confirm always points up to the first jettison button while jettison holds
                    // anything.
                    confirmTopJettison.selectOnUp = _jettisonNavItems[0].Button;
                    _jettisonPresenter.Confirm.navigation = confirmTopJettison;
                    if (_holdNavItems.Count < 1)
                    {
                        // When the hold is empty, Cancel also points up to the jettison row,
                        // because nothing is left above it.
                        Navigation cancelLast = _jettisonPresenter.Cancel.navigation;
                        cancelLast.selectOnUp = _jettisonNavItems[0].Button;
                        _jettisonPresenter.Cancel.navigation = cancelLast;
                    }
                }
                previousItem = jettisoner;
            }
        }
    }
}
