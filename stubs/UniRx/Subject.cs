// Stand-in for UniRx.Subject<T>: a hot observable that the game pushes values into (OnNext/OnCompleted) and observers subscribe to.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private bool _stopped;
        private Exception _error;

        public void OnNext(T value)
        {
            if (_stopped) return;
            foreach (var observer in _observers.ToArray())
            {
                observer.OnNext(value);
            }
        }

        /// <summary>
        /// A null error is not rejected, unlike UniRx, which throws ArgumentNullException; it is
        /// stored as null, so later subscribers get OnCompleted instead of OnError.
        /// </summary>
        public void OnError(Exception error)
        {
            if (_stopped) return;
            _stopped = true;
            _error = error;
            var observers = _observers.ToArray();
            _observers.Clear();
            foreach (var observer in observers)
            {
                observer.OnError(error);
            }
        }

        public void OnCompleted()
        {
            if (_stopped) return;
            _stopped = true;
            var observers = _observers.ToArray();
            _observers.Clear();
            foreach (var observer in observers)
            {
                observer.OnCompleted();
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null) throw new ArgumentNullException(nameof(observer));
            if (_stopped)
            {
                if (_error != null) observer.OnError(_error);
                else observer.OnCompleted();
                return Disposable.Empty;
            }
            _observers.Add(observer);
            return new Disposable(() => _observers.Remove(observer));
        }
    }
}
