/*
 * Contract for panel-based input routing keyed by PanelType. Panels register activate and
 * deactivate callbacks, a first selectable GameObject and actions per ControlOption. It
 * distinguishes a main and a side panel and tells active apart from open. InitControllerService
 * supplies the storylet controller, hold controller and tutorial service.
 */
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IControllerService
    {
        void InitControllerService(IStoryletController storyController, IHoldController holdController,
            ITutorialService tutorialService);

        void StorePanel(PanelType type, Action activate, Action deactivate);

        void StoryletBackAction(Action backAction);
        void ClearStoryletBackAction();

        void StoreFirstSelectable(PanelType type, GameObject firstSelectable);
        void SetFirstSelectable();
        void SetSelectableFor(PanelType type);

        void ActivateOnClick(bool mainPanel);

        void BindActionToPanel(PanelType type, ControlOption option, Action action);
        /// <summary>
        /// The positive flag lets one axis ControlOption carry two separate actions, one per
        /// direction.
        /// </summary>
        void BindAxisActionToPanel(PanelType type, ControlOption option, bool positive, Action action);

        void UiNavRight(bool positive);
        void UiScroll(bool positive);

        void SwitchPanels();
        void DeactivateAndRemove(PanelType type);

        bool MainPanelActive();
        bool SidePanelActive();
        bool MainPanelOpen();
        bool SidePanelOpen();

        bool IsActivePanel(PanelType type);
        bool PanelCurrentlyStored(PanelType type);

        void OptionPressed(ControlOption optionPressed);

        void StoreIndexController(IIndexController indexController);

        IIndexController ReturnIndexController();

        /// <summary>
        /// A removal entry point for side-panel navigation, alongside the general
        /// DeactivateAndRemove.
        /// </summary>
        void DeactivateAndRemoveForSidePanelNav(PanelType type);
    }
}
