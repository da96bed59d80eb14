/*
 * Profile panel on the right-hand panel base, adding an if-open redraw.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IProfileController : IRightHandPanelBaseController, IController
    {
        void RedrawProfileIfOpen();
    }
}
