/*
 * The jettison screen: Initialise takes the hold amount and whether cancelling is allowed. Confirm
 * and cancel are exposed both as Buttons and as UniRx observables. UpdateCanCancel receives max
 * and occupied hold together.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable InconsistentNaming

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Jettison
{
    public interface IJettisonPresenter : IPresenter
    {
        int OccupiedHold { get; set; }
        RectTransform ButtonContainer { get; }
        IObservable<Unit> ConfirmJettison { get; }
        Button Confirm { get; set; }
        Button Cancel { get; set; }
        IObservable<Unit> CancelJettison { get; }
        void Initialise(int hold, bool allowCancel);
        RectTransform Hold { get; }
        RectTransform Jettison { get; }
        void UpdateCanCancel(int maxHold, int occupiedHold);
    }
}
