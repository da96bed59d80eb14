/*
 * The end-game result view, initialised with the event presentation and the result messages shown
 * with it.
 */
using System.Collections.Generic;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
  public interface IEndGameResultPresenter : IPresenter
  {
    void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages);
  }
}
