/*
 * Marker presenter type for prospects, adding nothing to IPresenter.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IProspectPresenter : IPresenter
    {
    }
}
