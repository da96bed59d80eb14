/*
 * An event preview, initialised with its presentation, a click Action and the owning story panel,
 * with a slide-in call and a button.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IEventPreviewPresenter : IPresenter
    {
        void Initialize(EventPreviewPresentation item, Action onClick, IStoryPanelPresenter storyletPanel);
        void SlideEventIn();
        Button Button { get; set; }
    }
}
