/*
 * Shows a modal that lists equipment slots whose qualities are being removed, each as a small icon
 * and a name, with one Close button. On opening it saves the input handler's current back action
 * and replaces it, so the Close button and the back input both go through ActionThenClose. That
 * call hands the caller the same slot list, clears the modal flag, closes the presenter and puts
 * the saved back action back. Calling Basic again while a modal is open overwrites the saved back
 * action and the stored list.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using System;
using System.Collections.Generic;
using Priderel.Core.DataInterfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class EquipmentMessageController : IEquipmentMessageController
    {
        private readonly IPresenterFactory<IEquipmentMessagePresenter> _messageFactory;
        private readonly IPresenterFactory<IRemovedEquipmentPresenter> _equipmentFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IQualityRepository _qualityRepository;
        private readonly IGameState _gameState;
        private readonly IUIDirector _director;

        private IEquipmentMessagePresenter _equipmentMessagePres;
        /// <summary>
        /// The list handed back to the callback on close; it is the caller's own list reference, as
        /// assigned in Basic.
        /// </summary>
        private List<Slot> _qualitiesToBeRemoved;
        /// <summary>
        /// Back action that was active before the modal opened; set back to null once it has been
        /// restored.
        /// </summary>
        private Action _previousBackAction;


        public EquipmentMessageController(IPresenterFactory<IEquipmentMessagePresenter> messageFactory, IPresenterFactory<IRemovedEquipmentPresenter> equipmentFactory,
            IPresenterFactory<IMenuButtonPresenter> buttonFactory, IQualityRepository qualityRepository, IGameState gameState, 
            IUIDirector director, IRuntimeInputHandler runtimeInputHandler)
        {
            _messageFactory = messageFactory;
            _equipmentFactory = equipmentFactory;
            _buttonFactory = buttonFactory;
            _qualityRepository = qualityRepository;
            _gameState = gameState;
            _director = director;
            _runtimeInputHandler = runtimeInputHandler;
        }

        public void Basic(string title, string message, Action<List<Slot>> callBack, List<Slot> qualityList)
        {
            // Capture the back action before SetBackAction below replaces it, so closing can
            // restore it.
            _previousBackAction = _runtimeInputHandler.ReturnBackAction();
            _qualitiesToBeRemoved = new List<Slot>();
            _qualitiesToBeRemoved = qualityList;
            var equipment = _messageFactory.Create(_director.Modal, string.Empty);
            equipment.Init(title, message);
            // One row per slot: the quality is looked up by EquipmentQualityId, so two slots give
            // two rows even if they share a quality.
            foreach (var vQ in qualityList)
            {
                var q = _qualityRepository.Get(vQ.EquipmentQualityId);
                _equipmentFactory.Create(equipment.EquipmentContainer(), string.Empty).Init(ImageHelper.GetIcon(q.Image, IconSize.Small), q.Name);
            }
            var b = _buttonFactory.Create(equipment.ButtonContainer(), string.Empty);
            b.ButtonText = "Close";
            b.WhenClickButton.Subscribe(x => { ActionThenClose(callBack, equipment); });
            // The back input closes the modal exactly as the Close button does, including running
            // the callback.
            _runtimeInputHandler.SetBackAction(() => { ActionThenClose(callBack, equipment); });
            // Navigation is a struct, so it is copied, changed and assigned back; mode None keeps
            // directional input from moving focus off the Close button.
            var n = b.Button.navigation;
            n.mode = Navigation.Mode.None;
            b.Button.navigation = n;
            _runtimeInputHandler.AlertBoxSelection(b.Button.gameObject);
            _gameState.InModal = true;
        }

        /// <summary>
        /// Runs the callback first, while InModal is still true, then clears the modal state and
        /// tears down the presenter.
        /// </summary>
        private void ActionThenClose(Action<List<Slot>> actionToExecute, IEquipmentMessagePresenter equipmentMessagePresenter)
        {
            actionToExecute.Invoke(_qualitiesToBeRemoved);
            _gameState.InModal = false;
            equipmentMessagePresenter.Close();
            _runtimeInputHandler.AlertBoxClosed();
            // Restores only if a back action was saved; nulling it stops a second close from
            // restoring it again.
            if (_previousBackAction != null)
            {
                _runtimeInputHandler.SetBackAction(_previousBackAction);
                _previousBackAction = null;
            }
        }
    }
}
