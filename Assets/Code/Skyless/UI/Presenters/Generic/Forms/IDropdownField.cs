/*
 * Dropdown form field with the same Init shape as ICyclerField: label, values, starting index and
 * an int change callback. It exposes both the GameObject and the Dropdown component.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public interface IDropdownField : Interfaces.IPresenter
    {
        void Init(string label, string[] values, int currentIndex, UnityAction<int> changeCallback);
        void UpdateValueIndex(int newIndex);
        GameObject Dropdown { get; }
        Dropdown DropwdownSelectable { get; set; }        
    }
}
