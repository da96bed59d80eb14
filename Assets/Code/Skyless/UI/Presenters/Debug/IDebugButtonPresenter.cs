/*
 * Debug-menu button. WhenClickButton is a Unit stream of clicks, ButtonText reads or writes the
 * label, and SetInteractable switches input on or off.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UnityEngine.UI;
using TMPro;
using UniRx;
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public interface IDebugButtonPresenter : Interfaces.IPresenter
    {
        IObservable<Unit> WhenClickButton { get; }
        string ButtonText { get; set; }
        void SetInteractable(bool interactable);
    }
}
