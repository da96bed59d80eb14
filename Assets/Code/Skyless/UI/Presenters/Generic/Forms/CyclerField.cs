/*
 * Cycles through a fixed list of strings with left and right arrow buttons, showing the current
 * entry in a label and reporting each new index to a callback. Init must run before any other
 * method, as it stores the list and wires the buttons. Both arrows wrap around the ends, and with
 * an empty list they do nothing.
 */
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Candlelight.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms {

	public class CyclerField : Presenter, ICyclerField {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/Forms/CyclerField";

		[Inject] private IRuntimeInputHandler _runtimeInputHandler;
		
		public HyperText Label;
		public Button LeftArrow;
		public Button RightArrow;

		private string[] _values;
		private int _valueIndex;
		private UnityAction<int> _action;

		Button ICyclerField.LeftSelectedObject => LeftArrow;
		Button ICyclerField.RightSelectedObject => RightArrow;

		public void Init(string label, string[] values, int currentIndex, UnityAction<int> changeCallback) {
			_action = changeCallback;
			_valueIndex = currentIndex;
			_values = values;

			// An empty list shows a fixed message instead of indexing the array; otherwise
			// currentIndex must lie within the list.
			Label.text = _values.Length > 0 ? _values[_valueIndex] : "No Controllers Detected";

			// Removing old listeners first keeps a repeated Init from running each handler more
			// than once per click.
			LeftArrow.onClick.RemoveAllListeners();
			RightArrow.onClick.RemoveAllListeners();

			LeftArrow.onClick.AddListener(() => { ButtonLeft(); });
			RightArrow.onClick.AddListener(() => { ButtonRight(); });
		}

		private void ButtonRight() {
			if (_values.Length == 0) {
				return;
			}
			// Wraps past the last entry: with three values, index 2 goes to 0.
			int next = _valueIndex + 1;
			if (next > _values.Length - 1) {
				next = 0;
			}

			_valueIndex = next;
			// The callback receives the new index before the label is redrawn.
			_action?.Invoke(_valueIndex);
			UpdateLabel();
		}

		private void ButtonLeft() {
			if (_values.Length == 0) {
				return;
			}
			// Wraps before the first entry: with three values, index 0 goes to 2.
			int next = _valueIndex;
			if (_valueIndex > 0) {
				next -= 1;
			} else {
				next = _values.Length - 1;
			}

			_valueIndex = next;
			_action?.Invoke(_valueIndex);
			UpdateLabel();
		}

		public string ReturnTitle() {
			return _values[_valueIndex];
		}

		/// <summary>
		/// Sets the index without invoking the callback, unlike the arrow buttons.
		/// </summary>
		public void UpdateValueIndex(int newIndex) {
			_valueIndex = newIndex;
			UpdateLabel();
		}

		/// <summary>
		/// Selects the first matching entry; a value not in the list leaves the index unchanged.
		/// </summary>
		public void SetIndexByValue(string value) {
			int i = 0;
			foreach (string label in _values) {
				if (label == value) {
					UpdateValueIndex(i);
					return;
				}

				i++;
			}
		}

		private void UpdateLabel() {
			Label.text = _values[_valueIndex];
		}
	}
}
