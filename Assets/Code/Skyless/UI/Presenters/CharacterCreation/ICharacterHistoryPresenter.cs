/*
 * History step of character creation. Initialise takes an EventPresentation, a callback, title and
 * description text, the parent presenter and panel text. UpdateTitleAndDescription can replace the
 * text later.
 */
using System;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterHistoryPresenter : Interfaces.IPresenter
    {
        /// <summary>
        /// This callback is presenter first, then branch, then an int. The ambition and branch-list
        /// panels use branch-first callbacks instead.
        /// </summary>
        void Initialise(EventPresentation eventPresentation, Action<ICharacterChoicePresenter, BranchPresentation, int> onChooseBranch, string title, string description, ICharacterCreationPresenter creationPres, string panelDesc);
        int? BranchId { get; }
        void Random();
        void UpdateTitleAndDescription(string title, string description);
        void SetSelectedTwist(ICharacterChoicePresenter choicePres);
    }
}
