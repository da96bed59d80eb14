/*
 * Value cycler form field. Init takes a label, the value strings, a starting index and a
 * UnityAction<int> change callback. UpdateValueIndex and SetIndexByValue set the value by index or
 * by string, and the right and left Buttons are exposed.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Assertions;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public interface ICyclerField : Interfaces.IPresenter
    {
        void Init(string label, string[] values, int currentIndex, UnityAction<int> changeCallback);
        void UpdateValueIndex(int newIndex);
        void SetIndexByValue(string value);
        string ReturnTitle();
        Button RightSelectedObject { get;}
        Button LeftSelectedObject {get;}
    }
}
