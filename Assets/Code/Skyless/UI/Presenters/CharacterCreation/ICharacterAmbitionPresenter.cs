/*
 * Ambition step of character creation. Initialise receives an EventPresentation, a callback typed
 * on a branch plus its ICharacterChoicePresenter, and the parent creation presenter.
 * SetSelectedAmbition and Random are the selection entry points.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterAmbitionPresenter : Interfaces.IPresenter
    {
        void Initialise(EventPresentation ambitionEvent, Action<BranchPresentation, ICharacterChoicePresenter> onClick, ICharacterCreationPresenter creationPres);
        void SetSelectedAmbition(ICharacterChoicePresenter choicePres);
        /// <summary>
        /// Nullable int, so callers check HasValue before treating it as a branch id.
        /// </summary>
        int? BranchId { get; }
        void Random();
    }
}
