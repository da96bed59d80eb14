/*
 * Draws a bar whose width grows in equal steps of the background's starting width divided by
 * range, with text made of label, level, a slash and range. SetupIncrement must run first, since
 * it records the full size and the step that the Level setter uses.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic {
	public class FillBarPresenter : Presenter, IFillBarPresenter {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/FillBar";

		public Image BackgroundImage;
		public Text BarText;

		private int _currentOccupiedAmount;
		private float _maxWidth;
		private float _incrementUnit;
		private float _barWidth;
		private float _barHeight;
		private string _label;
		private int _level;
		private int _range;

		public void UpdateHoldText() {
			BarText.text = _label + _level + "/" + _range;
		}

		public void SetupIncrement(int range, int level, string label) {
			_maxWidth = BackgroundImage.rectTransform.sizeDelta.x;
			_barHeight = BackgroundImage.rectTransform.sizeDelta.y;
			_label = label;
			_range = range;
		
			// For example, a 200-wide background with range 4 gives steps of 50, so level 3 sets
			// the width to 150.
			_incrementUnit = _maxWidth / range;
			_currentOccupiedAmount = 0;
			Level = level;
			UpdateHoldText();
		}

		public int Level {
			set {
				_level = value;
				_barWidth = _incrementUnit * value;
				
				// Clamps the width between zero and the full width, while the text still shows the
				// unclamped level.
				if (_barWidth > _maxWidth) {
					_barWidth = _maxWidth;
				}
			
				if (_barWidth < 0.0f) {
					_barWidth = 0.0f;
				}
			
				BackgroundImage.rectTransform.sizeDelta = new Vector2(_barWidth, _barHeight);
			
			
				_currentOccupiedAmount = value;
			
				UpdateHoldText();
			}
		}
	}
}
