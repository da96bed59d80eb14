/*
 * The storylet-in view. Initialize takes the event presentation, StorePanel receives the scroll
 * rect and branch presenters, and TriggerBranchesSlideIn handles a given list. It also keeps
 * settable floats for removed and selected branch heights, a layout-update flag, and its own
 * height.
 */
using System.Collections.Generic;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IStoryletInPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation);
        RectTransform BranchContainer { get; }
        void StorePanel(ChromelessScrollRect scrollRect, List<IBranchPresenter> items);
        void TriggerBranchesSlideIn(List<IBranchPresenter> branches);
        bool ForceLayoutUpdate { get; set; }
        void LogStoryletIn();
        float HeightOfRemovedBranches { get; set; }
        float HeightOfSelectedBranch { get; set; }
        float ReturnHeight();
        RectTransform DescriptionRect { get; set; }

    }
}
