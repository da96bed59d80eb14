/*
 * Contract for runtime UI input handling. Collaborators arrive through the Store and Assign
 * methods and through SetupBinding, which takes an IPlayerInput and an IUIDirector. The contract
 * also wires Unity UI Selectable navigation and tracks a selected GameObject with left, bottom and
 * right targets. It also keeps back, submit and select Action callbacks. The interface fixes no
 * call order, so when each stored collaborator must be present is up to the implementation.
 */
using Rewired.Integration.UnityUI;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{

	public interface IRuntimeInputHandler
    {
        void StoreControlPresenter(IControlsPresenter pres);
        void StorePopupContorller(ITutorialPopupController controller);
        void StoreControllerService(IControllerService controllerService);
        void SetupBinding(IPlayerInput playerInput, IUIDirector director);
        void AssignRewiredInputModule(RewiredStandaloneInputModule module);
        void AllGamepadsUnassigned();
        void CallBack();
        void MapVerticalNavigation(Selectable topSelectable, Selectable bottomSelectable);
        void MapHorizontalNavigation(Selectable leftSelectable, Selectable rightSelectable);
        /// <summary>
        /// Eight arguments in a fixed order: the top Button, Slider, Dropdown and Toggle first,
        /// then the bottom four of the same kinds.
        /// </summary>
        void MapAllVerticalNavigation(Button topButton, Slider topSlider, Dropdown topDropdown,
            Toggle topToggle, Button bottomButton, Slider bottomSlider, Dropdown bottomDropdown,
            Toggle bottomToggle);

        void SetFirstSelected(GameObject gObj);
        void SetSelected(GameObject gObj);
        void AlertBoxSelection(GameObject gObj);
        void AlertBoxClosed();
        void SetLeftSelected();
        void SetBottomSelected();
        void SetRightSelected();
        void SetLeftObj(GameObject gObj);
        void SetBottomObj(GameObject gObj);
        void SetRightObj(GameObject gObj);
        /// <summary>
        /// Back and submit each have Set and Clear calls taking plain Action delegates.
        /// ReturnBackAction is the only getter, so only the back action can be read out again.
        /// </summary>
        void SetBackAction(Action back);
        Action ReturnBackAction();
        void SetSubmitAction(Action submit);
        void ClearBackAction();
        void ClearSubmitAction();
        void DeselectObjects();
        void SetSelectAction(Action select);
        void ClearFooterSelection();
        void DeactivateGamepad();
        void ActivateGamepad();
        void HardDeselect();
        void ForceControlReset();
        void SetPriorToNull();
    }

}
