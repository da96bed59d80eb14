/*
 * Wraps a Unity slider with a label that shows its value as a percentage of the maximum, and
 * passes each change to a caller's callback. Init sets the range and value before adding
 * listeners, so the initial value is not reported. UpdateSlider changes the maximum and reports
 * the resulting value through the stored callback.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms {
	public class SliderFieldPresenter : Presenter, ISliderFieldPresenter {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/Forms/SliderField";

		public TextMeshProUGUI Label;
		public Slider Slider;

		private UnityAction<float> changeAction;
		private string _baseText;
		
		GameObject ISliderFieldPresenter.Slider => Slider.gameObject;

		Slider ISliderFieldPresenter.SliderProperty {
			get => Slider;
			set => Slider = value;
		}
		
		public void Init(string label, float min, float max, float current, UnityAction<float> sliderChange) {
			_baseText = label;
			Slider.minValue = min;
			Slider.maxValue = max;
			Slider.value = current;
			UpdateLabel(current);
			Slider.onValueChanged.AddListener(UpdateLabel);
			Slider.onValueChanged.AddListener(sliderChange);
			changeAction = sliderChange;
		}

		public void UpdateSlider(float max, float preferenceValue) {
			// A value above the new maximum is pulled down to it; otherwise the saved preference
			// value is applied under the new maximum.
			if (Slider.value > max) {
				Slider.value = max;
			} else {
				Slider.maxValue = max;
				Slider.value = preferenceValue;
			}
			
			Slider.maxValue = max;
			UpdateLabel(Slider.value);
			changeAction(Slider.value);
		}

		private void UpdateLabel(float val) {
			// For example, base text Volume with value 3 of maximum 4 gives Volume (75%):.
			Label.text = _baseText + " (" + Mathf.RoundToInt(((val / Slider.maxValue) * 100.0f)) + "%):";
		}
	}
}
