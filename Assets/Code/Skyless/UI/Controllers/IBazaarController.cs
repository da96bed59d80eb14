/*
 * Declares the bazaar controller: initialisation, setting its title and copy text, toggling, an
 * if-open redraw, storing its index button and index switching.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IBazaarController : IController
    {
        void InitController();
        void SetBazaarText(string title, string copy);
        void Toggle();
        void RedrawBazaarIfOpen();
        void StoreBazaarIndexButton(GameObject bazButton);
        void ProcessIndexSwitching();
    }
}
