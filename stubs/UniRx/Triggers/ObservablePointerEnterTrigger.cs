// Stand-in for UniRx.Triggers.ObservablePointerEnterTrigger: the component that turns the event system's pointer-enter events into an observable.
using System;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public class ObservablePointerEnterTrigger : ObservableTriggerBase, IPointerEnterHandler
    {
        private Subject<PointerEventData> _onPointerEnter;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (_onPointerEnter != null) _onPointerEnter.OnNext(eventData);
        }

        public IObservable<PointerEventData> OnPointerEnterAsObservable()
        {
            return _onPointerEnter ?? (_onPointerEnter = new Subject<PointerEventData>());
        }
    }
}
