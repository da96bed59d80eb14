/*
 * Declares one call that applies twists to a given event presentation.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IStoryletTwistController : IController
    {
        void TwistStorylets(EventPresentation eventPresentation);
    }
}
