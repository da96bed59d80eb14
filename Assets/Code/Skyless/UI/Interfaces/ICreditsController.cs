/*
 * Credits screen: show with an exit callback, hide, and a speed toggle.
 */
using System;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ICreditsController : IController
    {
        void Show(Action exitCallback);
        void Hide();
        void Speedup(bool fast);
    }
}
