/*
 * Animates a three-layer fill bar by tweening the widths of three images with DOTween. The up bar
 * moves at once and the down bar after a one-second delay, while the main bar moves at once on a
 * drop but after the delay on a rise. Start reads the full width and height from the up bar, so
 * SetValue takes fill amounts as fractions of that width. Each SetValue kills any running tweens
 * before starting new ones, so a new value replaces the previous animation.
 */
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic {
	public class DynamicBarPresenter : Presenter {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/DynamicBar";

		public Image MainBar;
		public Image DownBar;
		public Image UpBar;
	
		/// <summary>
		/// Changes smaller than this in either direction snap all bars instead of animating; with
		/// 0.05, going from 0.50 to 0.53 snaps.
		/// </summary>
		public float DeltaThreshold;

		private float _fillAmount;
		public float testFillAmount;

		private float _lastFillAmount;
	
		private float _maxWidth;
		private float _barHeight;

		private Sequence _mainBarSequence;
		private Sequence _downBarSequence;
		private Tweener _upTween;

		private const float _DELAY = 1.0f;
		private const float _MAINSPEED = .5f;
		private const float _DOWNSPEED = .6f;
		private const float _UPSPEED = .2f;

		private void Start() {
			_maxWidth = UpBar.rectTransform.sizeDelta.x;
			_barHeight = UpBar.rectTransform.sizeDelta.y;
		}

		public void Initialise(Color main, Color up, Color down) {
			MainBar.color = main;
			UpBar.color = up;
			DownBar.color = down;
		}

		public void SetValue(float newFillAmount) {
			if (newFillAmount == _fillAmount) {
				return;
			}
			if (newFillAmount - _fillAmount < DeltaThreshold && newFillAmount - _fillAmount > -DeltaThreshold) { // change is too small, snap to value
				_upTween?.Kill();
				SafeSequenceKill(_downBarSequence);
				SafeSequenceKill(_mainBarSequence);
			
				UpBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta = DownBar.rectTransform.sizeDelta = new Vector2(_maxWidth * newFillAmount, _barHeight);

				_fillAmount = newFillAmount;
				return;
			}
		
			_upTween?.Kill();
			// If the up bar lags behind the main bar, it is first brought up to it, so its tween
			// starts from at least the main bar's width.
			if (UpBar.rectTransform.sizeDelta.x < MainBar.rectTransform.sizeDelta.x) {
				UpBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
			}
		
			_upTween = UpBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _UPSPEED).SetEase(Ease.InSine);

		
			SafeSequenceKill(_downBarSequence);
			if (DownBar.rectTransform.sizeDelta.x < MainBar.rectTransform.sizeDelta.x) {
				DownBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
			}
		
			_downBarSequence = DOTween.Sequence();
			_downBarSequence.AppendInterval(_DELAY);
			_downBarSequence.Append(DownBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _DOWNSPEED).SetEase(Ease.InSine));
		
		
			SafeSequenceKill(_mainBarSequence);
			_mainBarSequence = DOTween.Sequence();
			// This comparison runs before _fillAmount is overwritten on the next line. Rising from
			// 0.4 to 0.8 waits _DELAY, while falling starts the main bar at once.
			_mainBarSequence.AppendInterval(newFillAmount > _fillAmount ? _DELAY : 0.0f);
			_fillAmount = newFillAmount;
			_mainBarSequence.Append(MainBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _MAINSPEED).SetEase(Ease.InSine));
		
		}
	
		/// <summary>
		/// Kill is called only on an existing sequence, because both sequences are null until the
		/// first animated SetValue.
		/// </summary>
		private void SafeSequenceKill(Sequence seq) {
			if (seq != null) {
				seq.Kill();
			}
		}
	
	}
}
