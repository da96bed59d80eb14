/*
 * Slider form field. Init takes a label, min, max, current value and a UnityAction<float> for
 * changes. UpdateSlider later takes a new max and value.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Assertions;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms
{
    public interface ISliderFieldPresenter : Interfaces.IPresenter
    {
        void Init(string label, float min, float max, float current, UnityAction<float> sliderChange);
        void UpdateSlider(float max, float preferenceValue);
        GameObject Slider { get; }
        Slider SliderProperty { get; set; }
    }
}
