/*
 * Officer possession entry. Init takes a PossessionPresentation, the OfficersController and a
 * storylet id. It exposes OfficerId, a click stream, two settable Buttons and AssignCheck, Assign
 * and Unassign calls.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities;
using Candlelight.UI;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using UnityEngine;
using UniRx;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public interface IOfficerPossessionPresenter : Interfaces.IPresenter
    {
        int OfficerId { get; }
        /// <summary>
        /// Unit stream, so a subscriber that needs the officer reads OfficerId from the same
        /// presenter.
        /// </summary>
        IObservable<Unit> WhenClicked { get; }
        void Init(PossessionPresentation presentation, OfficersController controller, int storyletId);
        void AssignCheck();
        void Assign();
        void Unassign();
        Button Button { get; set; }
        Button EquipButton { get; set; }
    }
}
