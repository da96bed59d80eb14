/*
 * Officers panel on the right-hand panel base, adding an if-open redraw.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IOfficersController : IRightHandPanelBaseController, IController
    {
        void RedrawOfficersIfOpen();
    }
}
