/*
 * The storylet twist view builds branch presenters from branch presentations. It can delete all
 * but one of them and can unhide its continue button.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IStoryletTwistPresenter : IPresenter
    {
        void Initialize(EventPresentation eventPresentation);
        IBranchPresenter CreateBranch(BranchPresentation item);
        Transform FetchContentTransform();
        void DeleteAllExcept(IBranchPresenter except);
        void UnhideContinueButton();
    }
}
