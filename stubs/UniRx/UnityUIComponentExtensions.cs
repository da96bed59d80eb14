// Stand-in for UniRx.UnityUIComponentExtensions: Unity UI events as observables (a Button's clicks, a Toggle's value,
// sent first on subscribing and then on each change); disposing the subscription removes the listener. As UniRx's, a
// subscription whose handler throws stays (the exception goes on to the event's caller); System.Reactive's Create drops it.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return new EventObservable<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(listener);
                return new Disposable(() => button.onClick.RemoveListener(listener));
            });
        }

        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
        {
            return new EventObservable<bool>(observer =>
            {
                observer.OnNext(toggle.isOn);
                UnityAction<bool> listener = observer.OnNext;
                toggle.onValueChanged.AddListener(listener);
                return new Disposable(() => toggle.onValueChanged.RemoveListener(listener));
            });
        }

        private sealed class EventObservable<T> : IObservable<T>
        {
            private readonly Func<IObserver<T>, IDisposable> _subscribe;

            internal EventObservable(Func<IObserver<T>, IDisposable> subscribe)
            {
                _subscribe = subscribe;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                return _subscribe(observer);
            }
        }
    }
}
