/*
 * Options menu, shown with an exit callback and hidden.
 */
using System;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IOptionsMenuController : IController
    {
        void Show(Action exitCallback);
        void Hide();
    }
}
