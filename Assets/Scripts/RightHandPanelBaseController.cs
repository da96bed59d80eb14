/*
 * Base for each right-hand side-panel tab: holds the tab's title and numeric ID for the header
 * controller, and keeps a back-reference to that header once it registers. The panel actions here
 * only log a message; ProfileController declares its own members with the same names.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

public class RightHandPanelBaseController : Controller, IRightHandPanelBaseController
{
    /// <summary>
    /// Used by the header controller as this tab's dictionary key and arrow-key position.
    /// </summary>
    protected int tabIndex;
    /// <summary>
    /// Null until HeaderRegister runs; derived Show code such as ProfileController's SetTab call
    /// needs it set.
    /// </summary>
    protected RightHandPanelHeaderController _rightHandPanelHeaderController;
    protected string titleBarString = "BLANK";
    
    public string GetName()
    { return titleBarString; }

    public int GetID()
    { return tabIndex; }
    
    public void ToggleAndActivate()
    {
        Debug.Log("Not Implemented");
    }

    public void ActivatePanel()
    {
        Debug.Log("Not Implemented");
    }
    
    public void DeactivatePanel()
    {
        Debug.Log("Not Implemented");
    }

    public void RemoveAndDeactivatePanel()
    {
       Debug.Log("Not Implemented");
    }
    
    public void RemoveAndDeactivatePanelForSidePanelNav()
    {
        Debug.Log("Not Implemented");
    }

    /// <summary>
    /// Called by the header controller during tab setup so the tab can later report itself as
    /// current.
    /// </summary>
    public void HeaderRegister(RightHandPanelHeaderController controller)
    { _rightHandPanelHeaderController = controller; }

    public void Hide()
    {
        Debug.Log("Not Implemented");
    }
}
