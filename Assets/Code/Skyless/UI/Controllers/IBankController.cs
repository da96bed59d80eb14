/*
 * Declares the bank panel controller: toggling, a plain redraw and an if-open redraw, index
 * switching, and storing its port index button.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IBankController : IController
    {
        void Toggle();
        void RedrawBank();
        void ProcessIndexSwitching();
        void RedrawBankIfOpen();
        void StoreBankIndexButton(GameObject bankButton);
    }
}
