/*
 * Toggle form field. Init takes a label, the starting bool and a UnityAction<bool> callback.
 * SetToggle sets the value from code, and ToggleSelectable exposes the Unity Toggle.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Assertions;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public interface IToggleField : Interfaces.IPresenter
    {
        void Init(string label, bool initialValue, UnityAction<bool> changeCallback);
        void SetToggle(bool turnOn);
        Toggle ToggleSelectable { get; set; }
    }
}
