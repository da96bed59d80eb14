/*
 * The locomotive renaming dialog. Initialise passes the title, the description, and two Actions
 * for completion and random naming. RandomName then receives a name string, and the confirm button
 * is supplied as an IMenuButtonPresenter.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using TMPro;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public interface ILocomotiveRenamingPresenter : IPresenter
    {
        void Initialise(string title, string description, Action onComplete, Action randomName);
        void RandomName(string locoName);
        void SetupConfirmButton(IMenuButtonPresenter confirmBtn);
        void InputTextChange();
        RectTransform ButtonContainer { get; }
        TMP_InputField Input { get; }
    }
}
