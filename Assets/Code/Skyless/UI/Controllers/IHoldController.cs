/*
 * Declares the hold panel controller on the right-hand panel base, adding an open check, an
 * if-open redraw and the list of unslotted equipment.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IHoldController : IRightHandPanelBaseController, IController
    {
        bool IsOpen();
        void RedrawHoldIfOpen();
        IList<IEquipment> ReturnUnslottedEquipment();
    }
}
