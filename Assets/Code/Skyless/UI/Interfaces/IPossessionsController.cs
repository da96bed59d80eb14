/*
 * Possessions panel on the right-hand panel base, with an if-open redraw.
 */
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Possessions;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPossessionsController : IRightHandPanelBaseController,IController
    {
        void RedrawPossessionsIfOpen();
        /// <summary>
        /// Takes the concrete HoldController rather than IHoldController.
        /// </summary>
        void InjectHold(HoldController holdController);
    }
}
