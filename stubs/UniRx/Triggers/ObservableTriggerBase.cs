// Stand-in for UniRx.Triggers.ObservableTriggerBase: the base behaviour of the trigger components; tells when its object is destroyed.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        private Subject<Unit> _onDestroy;
        private bool _calledDestroy;

        // Sends Unit and completes when the object is destroyed (at once if it already was).
        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (this == null || _calledDestroy) return Rx.Return(Unit.Default);
            return _onDestroy ?? (_onDestroy = new Subject<Unit>());
        }

        private void OnDestroy()
        {
            _calledDestroy = true;
            if (_onDestroy == null) return;
            _onDestroy.OnNext(Unit.Default);
            _onDestroy.OnCompleted();
        }
    }
}
