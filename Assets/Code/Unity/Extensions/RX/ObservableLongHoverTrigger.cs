using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Unity.Extensions.RX
{
    // Tells when the pointer has rested on the object for IntervalSecond (unscaled time, so also while paused), and when it leaves after that.
    public class ObservableLongHoverTrigger : ObservableTriggerBase, IPointerEnterHandler, IPointerExitHandler
    {
        public float IntervalSecond = 1f;

        /// <summary>
        /// The subjects are created only on first subscription. Hover events that happen before
        /// anyone subscribes are not emitted.
        /// </summary>
        private Subject<Unit> _onLongHoverEnter;
        private Subject<Unit> _onLongHoverExit;
        private float? _hoverStart;
        private bool _entered;

        public IObservable<Unit> OnLongHoverEnterAsObservable()
        {
            return _onLongHoverEnter ?? (_onLongHoverEnter = new Subject<Unit>());
        }

        public IObservable<Unit> OnLongHoverExitAsObservable()
        {
            return _onLongHoverExit ?? (_onLongHoverExit = new Subject<Unit>());
        }

        // Ends the current hover: a shown long hover exits, a pending one never shows.
        public void CompleteTooltip()
        {
            // Read before clearing, so an exit is emitted only for a hover that actually reached
            // the long-hover state.
            var wasEntered = _entered;
            _hoverStart = null;
            _entered = false;
            if (wasEntered && _onLongHoverExit != null)
            {
                _onLongHoverExit.OnNext(Unit.Default);
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            // Re-entering restarts the timer and clears the entered flag without emitting an exit.
            _hoverStart = Time.unscaledTime;
            _entered = false;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            CompleteTooltip();
        }

        private void Update()
        {
            // Fires once per hover. With IntervalSecond 1 and entry at 10.0, it fires on the first
            // frame at or after 11.0.
            if (_hoverStart == null || _entered || Time.unscaledTime - _hoverStart.Value < IntervalSecond)
            {
                return;
            }
            _entered = true;
            if (_onLongHoverEnter != null)
            {
                _onLongHoverEnter.OnNext(Unit.Default);
            }
        }
    }
}
