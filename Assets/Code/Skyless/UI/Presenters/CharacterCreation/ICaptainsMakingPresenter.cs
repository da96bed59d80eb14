/*
 * Character-creation panel for a list of branch choices. Init links it to the owning
 * ICharacterCreationPresenter along with a description string. AddChoice is called per
 * BranchPresentation with a callback that receives a branch and an ICharacterChoicePresenter.
 * SetSelectedBranch, Random and SetFirstBranch are the selection entry points, and BranchId reads
 * the result back.
 */
using System;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICaptainsMakingPresenter : Interfaces.IPresenter
    {
        void Init(ICharacterCreationPresenter creationPresenter, string panelDescription);
        /// <summary>
        /// Nullable, so consumers must handle the no-value case before using it as an id.
        /// </summary>
        int? BranchId { get; }
        void AddChoice(BranchPresentation branch, Action<BranchPresentation, ICharacterChoicePresenter> branchSelected);
        void SetupChoiceNav(Button randomBtn);
        void SetSelectedBranch(ICharacterChoicePresenter branchPres);
        void Random();
        void SetFirstBranch();
    }
}
