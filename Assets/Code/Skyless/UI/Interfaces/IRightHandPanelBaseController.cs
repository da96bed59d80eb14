/*
 * Controller contract for a right-hand panel: its name and id, toggling, removing and hiding it,
 * and registering its header controller.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IRightHandPanelBaseController : IController
    {
        string GetName();
        int GetID();
        void ToggleAndActivate();
        void RemoveAndDeactivatePanel();
        void RemoveAndDeactivatePanelForSidePanelNav();
        void HeaderRegister(RightHandPanelHeaderController controller);
        void Hide();
    }
}
