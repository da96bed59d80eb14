/*
 * Shows and removes a single dock button in world space, placed above a given dock.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers{

    public class DockingUIController : Controller, IDockingUIController
    {
        private readonly IPresenterFactory<IDockButtonPresenter> _dockButtonPresenterFactory;
 
        private IDockButtonPresenter _dockButton;

        public DockingUIController(IPresenterFactory<IDockButtonPresenter> dockButtonPresenterFactory)
        {
            _dockButtonPresenterFactory = dockButtonPresenterFactory;
        }

        public void DisplayDockingButton(GameObject dock)
        {
            // Each call creates a new button and overwrites the stored one, so only the latest
            // button can be removed.
            _dockButton = _dockButtonPresenterFactory.Create(Director.World);
            // Places the button 300 units above the dock's centre at z 1, keeping the dock's x.
            _dockButton.Trans.position = new Vector3(dock.transform.position.x, dock.transform.position.y + 300, 1);
        }

        public void RemoveDockingButton()
        {
            _dockButton.Destroy();
            // Clearing the field means a second call without a new display throws on null.
            _dockButton = null;
        }
    }
}
