/*
 * A challenge view, initialised from one ChallengePresentation.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IChallengePresenter : IPresenter
    {
        void Initialize(ChallengePresentation challenge);
    }
}
