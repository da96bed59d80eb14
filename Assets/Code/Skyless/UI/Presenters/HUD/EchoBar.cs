/*
 * Animates a three-layer HUD bar by tweening image widths with DOTween instead of using
 * fillAmount. Awake takes the UpBar's full width as the 100% size and collapses all bars.
 * SetInitialValue jumps MainBar without animating. SetValue snaps all three bars for small
 * changes; for larger ones it starts a quick UpBar tween, a delayed DownBar tween and a MainBar
 * tween that waits only when the value rises. It kills the previous tweens first so none fight
 * over a bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class EchoBar : MonoBehaviour
    {
        public Image MainBar;
        public Image DownBar;
        public Image UpBar;

        /// <summary>
        /// Changes smaller than this in either direction snap instantly; with 0.05, going from 0.50
        /// to 0.53 snaps while 0.50 to 0.60 animates.
        /// </summary>
        public float DeltaThreshold;

        /// <summary>
        /// Fraction of _maxWidth the bars aim for; for example, 0.5 means half the full width.
        /// </summary>
        private float _fillAmount;
        public float testFillAmount;

        private float _lastFillAmount;
        private float _maxWidth;
        private float _barHeight;

        private Sequence _mainBarSequence;
        private Sequence _downBarSequence;
        private Tweener _upTween;

        private const float _DELAY = 1f;
        private const float _MAINSPEED = .5f;
        private const float _DOWNSPEED = .6f;
        private const float _UPSPEED = .2f;

        private void Awake() {
            // The UpBar's authored width becomes the full-value width for all three bars.
            _maxWidth = UpBar.rectTransform.sizeDelta.x;
            _barHeight = UpBar.rectTransform.sizeDelta.y;

            UpBar.rectTransform.sizeDelta = new Vector2(_maxWidth * 0f, _barHeight);
            DownBar.rectTransform.sizeDelta = new Vector2(_maxWidth * 0f, _barHeight);
            MainBar.rectTransform.sizeDelta = new Vector2(_maxWidth * 0f, _barHeight);
        }

        private void Update() {
        }

        /// <summary>
        /// Sets only MainBar and _fillAmount; UpBar and DownBar keep their size until the next
        /// SetValue.
        /// </summary>
        public void SetInitialValue(float amount) {
            _fillAmount = amount;
            MainBar.rectTransform.sizeDelta = new Vector2(_maxWidth * amount, _barHeight);
        }


        public void SetValue(float newFillAmount) {
            if (newFillAmount == _fillAmount) {
                return;
            }


            // Small change: stop every running tween and set all three bars to the new width
            // together.
            if (newFillAmount - _fillAmount < DeltaThreshold && newFillAmount - _fillAmount > -DeltaThreshold) {
                if (_upTween != null) {
                    _upTween.Kill();
                }
                SafeSequenceKill(_downBarSequence);
                SafeSequenceKill(_mainBarSequence);

                Vector2 upBarSize = new Vector2(_maxWidth * newFillAmount, _barHeight);
                MainBar.rectTransform.sizeDelta = UpBar.rectTransform.sizeDelta = DownBar.rectTransform.sizeDelta = upBarSize;
                _fillAmount = newFillAmount;
                return;
            }


            if (_upTween != null) {
                _upTween.Kill();
            }

            Vector2 newSize = UpBar.rectTransform.sizeDelta;
            // UpBar never starts narrower than MainBar, so its tween begins at least from the main
            // bar's current width.
            if (newSize.x < MainBar.rectTransform.sizeDelta.x) {
                UpBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
            }
            _upTween = UpBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _UPSPEED).SetEase(Ease.InSine);

            SafeSequenceKill(_downBarSequence);
            if (DownBar.rectTransform.sizeDelta.x < MainBar.rectTransform.sizeDelta.x) {
                DownBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
            }
            // DownBar waits _DELAY (1s), then moves over 0.6s, trailing behind the other bars.
            _downBarSequence = DOTween.Sequence();
            _downBarSequence.AppendInterval(_DELAY);
            _downBarSequence.Append(DownBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _DOWNSPEED).SetEase(Ease.InSine));

            SafeSequenceKill(_mainBarSequence);
            _mainBarSequence = DOTween.Sequence();
            // A rising value makes MainBar wait 1s so UpBar shows the gain first; a falling value
            // moves MainBar at once while DownBar lingers.
            _mainBarSequence.AppendInterval(newFillAmount > _fillAmount ? _DELAY : 0f);
            // Must come after the delay choice above, which compares against the old value.
            _fillAmount = newFillAmount;
            _mainBarSequence.Append(MainBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _MAINSPEED).SetEase(Ease.InSine));
        }

        private void SafeSequenceKill(Sequence seq) {
            if (seq != null) {
                seq.Kill();
            }
        }
    }
}
