/*
 * Marker presenter type for dock buttons, declaring nothing beyond IPresenter.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IDockButtonPresenter : IPresenter
    {
    }
}
