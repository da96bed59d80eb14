/*
 * A journal objective, set up from a single possession presentation.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Journal
{
    public interface IObjectivePresenter : IPresenter
    {
        void Init(PossessionPresentation presentation);
    }
}
