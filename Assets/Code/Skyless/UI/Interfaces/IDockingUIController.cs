/*
 * Shows a docking button for a given dock GameObject, and removes it.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IDockingUIController : IController
    {
        void DisplayDockingButton(GameObject dock);
        void RemoveDockingButton();
    }
}
