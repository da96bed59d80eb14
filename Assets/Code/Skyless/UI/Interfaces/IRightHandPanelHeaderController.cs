/*
 * Controller contract for a right-hand panel header that sets up its buttons.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IRightHandPanelHeaderController : IController
    {
        void SetupButtons();
    }
}
