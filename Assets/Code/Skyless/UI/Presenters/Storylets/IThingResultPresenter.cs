/*
 * A thing result, initialised from one QResultPresentation.
 */
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IThingResultPresenter : IPresenter
    {
        void Initialize(QResultPresentation resultPresentation);
    }
}
