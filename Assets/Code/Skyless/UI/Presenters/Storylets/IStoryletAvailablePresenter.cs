/*
 * The available-storylets panel, initialised with an Area and a no-events flag. It slides in a
 * given list of event previews.
 */
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IStoryletAvailablePresenter: IPanelPresenter
    {
        void Initialize(Area area, bool noEvents);
        void TriggerEventSlideIn(List<IEventPreviewPresenter> events);
    }
}
