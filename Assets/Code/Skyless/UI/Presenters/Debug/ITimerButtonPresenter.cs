/*
 * Debug timer button. Like IDebugButtonPresenter, it has a Unit click stream, ButtonText and
 * SetInteractable, plus a second settable LevelText string.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;
using TMPro;
using UniRx;
using UnityEngine;
using Candlelight.UI;
using UnityEngine.Assertions;
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public interface ITimerButtonPresenter : Interfaces.IPresenter
    {
        IObservable<Unit> WhenClickButton { get; }
        string ButtonText { get; set; }
        string LevelText { get; set; } 
        void SetInteractable(bool interactable);
    }
}
