/*
 * Owns the header strip above the right-hand side panel and cycles between its tab controllers.
 * The constructor registers each tab in a dictionary keyed by its ID and gives each tab a
 * back-reference. Tabs call SetTab when they open, and arrow buttons or tab keys call ArrowKey.
 * index holds the current tab and drives the title and the exit button.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UniRx;
using UnityEngine;
using Zenject;

public class RightHandPanelHeaderController : Controller, IRightHandPanelHeaderController
{
    [Inject] private IPlayerInput _playerInput;
    [Inject] private IControllerService _controllerService;
    [Inject] private IGameState _gameState;
    
    private Dictionary<int, IRightHandPanelBaseController> panelControllers;
    private int index;
    public GameObject ControllerTipsObject;
    public Animator ControllerTipsAnimator;
    
    /// <summary>
    /// Arrow navigation wraps across IDs 0 to TABNUM-1.
    /// </summary>
    private readonly int TABNUM = 4;

    public RightHandPanelHeaderController(IHoldController holdController,
                                   IProfileController profileController,
                                   IJournalController journalController,
                                   IOfficersController officersController,
                                   IPossessionsController possessionsController)
    {
        // Dictionary.Add throws if two tabs report the same GetID, so IDs must be unique.
        panelControllers = new Dictionary<int, IRightHandPanelBaseController>();
        SetupTab(holdController);
        SetupTab(profileController);
        SetupTab(journalController);
        SetupTab(officersController);
        SetupTab(possessionsController);
    }

    private void SetupTab(IRightHandPanelBaseController rightHandPanelBaseController)
    {
        panelControllers.Add(rightHandPanelBaseController.GetID(), rightHandPanelBaseController);
        rightHandPanelBaseController.HeaderRegister(this);
    }

    /// <summary>
    /// Both the on-screen arrows and the UITabRight/UITabLeft inputs go through ArrowKey, so they
    /// share its guards.
    /// </summary>
    public void SetupButtons()
    {
        Director.GetHeaderArrowKey(true).SetOnClick( () => { ArrowKey(true); });
        Director.GetHeaderArrowKey(false).SetOnClick(() => { ArrowKey(false); });

        _playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UITabRight).Subscribe(y => ArrowKey(true));
        _playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UITabLeft).Subscribe(y => ArrowKey(false));
    }

    public void SetTab(IRightHandPanelBaseController rightHandPanelBaseController)
    {
        // Every tab except the opening one is hidden, keeping only one panel open.
        foreach (var controller in panelControllers)
        {
            if (controller.Value != rightHandPanelBaseController)
            {
                controller.Value.Hide();
            }
        }

        index = rightHandPanelBaseController.GetID();
        UpdateTitle();
        // The exit button reads index when clicked, so it always closes whichever tab is current
        // then.
        Director.HeaderExitButton.SetOnClick(() => {panelControllers[index].Hide();});
    }

    public void ArrowKey(bool right)
    {
        // Ignored when the side panel has no children, when a gamepad is in use but the side panel
        // lacks focus, or while a modal is up.
        if (Director.SidePanel.transform.childCount <= 0 || (!_controllerService.SidePanelActive() && _gameState.GamepadActive.Value) || _gameState.InModal)
        { return; }
        
        // With the side panel open but not focused, focus is first switched to it.
        if (!_controllerService.SidePanelActive() && _gameState.SidePanelOpen)
        {
            _controllerService.SwitchPanels();
        }

        panelControllers[index].RemoveAndDeactivatePanelForSidePanelNav();
        index += right == true ? 1 : -1;

        // Wraps around, for example index 0 moving left becomes 3 and index 3 moving right becomes
        // 4 and then 0.
        if (index < 0)
        { index = TABNUM - 1; }

        if (index >= TABNUM)
        { index = 0; }
        
        panelControllers[index].ToggleAndActivate();
        UpdateTitle();
    }
    
    private void UpdateTitle()
    {
        Director.HeaderTitleTextMesh.text = panelControllers[index].GetName();
    }
}
