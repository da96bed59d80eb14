// Stand-in for UniRx.UnityUIComponentExtensions: Unity UI events as observables (a Button's clicks, a Toggle's value,
// sent first on subscribing and then on each change); disposing the subscription removes the listener.
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Rx.Create<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(listener);
                return new Disposable(() => button.onClick.RemoveListener(listener));
            });
        }

        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
        {
            return Rx.Create<bool>(observer =>
            {
                observer.OnNext(toggle.isOn);
                UnityAction<bool> listener = observer.OnNext;
                toggle.onValueChanged.AddListener(listener);
                return new Disposable(() => toggle.onValueChanged.RemoveListener(listener));
            });
        }
    }
}
