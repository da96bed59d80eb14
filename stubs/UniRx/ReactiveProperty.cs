// Stand-in for UniRx.ReactiveProperty<T>: a value that notifies on change; a new subscriber first receives the current value, setting an equal value notifies nobody (SetValueAndForceNotify does), Dispose completes the subscribers.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private T _value;
        private bool _disposed;

        /// <summary>
        /// Only this constructor exists, so every ReactiveProperty here, Bool and Int ones
        /// included, needs an initial value. UniRx also has parameterless constructors that start
        /// at default(T).
        /// </summary>
        public ReactiveProperty(T initialValue)
        {
            _value = initialValue;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            _value = value;
            if (_disposed) return;
            foreach (var observer in _observers.ToArray())
            {
                observer.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            if (_disposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            _observers.Add(observer);
            observer.OnNext(_value);
            return new Disposable(() => _observers.Remove(observer));
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            var observers = _observers.ToArray();
            _observers.Clear();
            foreach (var observer in observers)
            {
                observer.OnCompleted();
            }
        }
    }

    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty(bool initialValue) : base(initialValue)
        {
        }
    }

    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }
}
