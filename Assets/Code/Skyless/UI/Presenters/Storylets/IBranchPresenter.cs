/*
 * A storylet branch. Initialize binds a branch presentation, a click Action and the owning story
 * panel. ShowChallengeResult returns an IEnumerator, so it can run as a Unity coroutine. It takes
 * result messages, a compromised-success flag, a callback, and a finishClearingBranches Action
 * typed to receive the same branch list and selected index passed alongside it. The branch also
 * exposes selection, animators, its UI height and a removal mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IBranchPresenter : IPresenter
    {
        void Initialize(BranchPresentation item, Action onClick, IStoryPanelPresenter storyletPanel);
        int ReturnBranch();
        
        IEnumerator ShowChallengeResult(
            IEnumerable<IResultPresentation> messages,
            bool isCompromisedSuccess,
            Action callback,
            Action<IEnumerable<IBranchPresenter>, int> finishClearingBranches,
            IEnumerable<IBranchPresenter> branchesToRemove,
            int selectedBranchIndex);

        void SetSelected(bool isSelected);
        Button Button { get; set; }
        float UiHeight { get; }
        bool CurrentlySelected { get; }
        Animator Animator { get; }
        Animator BranchSlideInAnimator { get; }

        void DisplayRequirementModal();
        void SlideBranchIn();
        void RemoveHeightRestriction();
        void LoggedBranch();
        
        RectTransform ContainerRect { get; set; }

        bool MarkedForRemoval { get; set; }
    }
}
