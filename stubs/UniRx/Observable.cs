// Stand-in for UniRx.Observable: the factories and operators the game calls. The plain operators hand on to System.Reactive; the
// time-based ones run on the frame clocks of Scheduler (game time unless a scheduler is given), the frame-based ones and coroutines
// on the engine's frame loop (EngineLoop), so they repeat under the fixed-step player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.Where(source, predicate);
        }

        public static IObservable<T> AsObservable<T>(this IObservable<T> source)
        {
            return Rx.AsObservable(source);
        }

        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count)
        {
            return Rx.Buffer(source, count);
        }

        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, TimeSpan timeSpan)
        {
            return Rx.Buffer(source, timeSpan, Scheduler.Rx(null));
        }

        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, TimeSpan timeSpan, IScheduler scheduler)
        {
            return Rx.Buffer(source, timeSpan, Scheduler.Rx(scheduler));
        }

        // Waits for every source to complete, then sends their last values (default where one sent none).
        public static IObservable<T[]> WhenAll<T>(this IEnumerable<IObservable<T>> sources)
        {
            IObservable<T>[] all = sources.ToArray();
            if (all.Length == 0) return Rx.Return(new T[0]);
            return Rx.Select(Rx.Zip(all.Select(s => Rx.LastOrDefaultAsync(s))), values => values.ToArray());
        }

        // Notifications, from whatever thread, arrive in the frame loop's next Update.
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return Rx.Create<T>(observer =>
            {
                Action ended = MainThreadDispatcher.Owe();
                IDisposable subscription = source.Subscribe(
                    x => MainThreadDispatcher.Post(() => observer.OnNext(x)),
                    e =>
                    {
                        MainThreadDispatcher.Post(() => observer.OnError(e));
                        ended();
                    },
                    () =>
                    {
                        MainThreadDispatcher.Post(observer.OnCompleted);
                        ended();
                    });
                return new Disposable(() =>
                {
                    subscription.Dispose();
                    ended();
                });
            });
        }

        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Rx.Timer(dueTime, Scheduler.Rx(null));
        }

        public static IObservable<long> Interval(TimeSpan period)
        {
            return Rx.Interval(period, Scheduler.Rx(null));
        }

        // Sends the number of Updates since subscribing, once per frame.
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Create<long>(observer =>
            {
                long count = 0;
                return EngineLoop.Register(EngineLoop.Phase.Update, () => observer.OnNext(count++));
            });
        }

        // Sends 0 and completes once the given number of frames has passed.
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            return Rx.Create<long>(observer =>
            {
                // frameCountType is ignored here and frames are always counted in Update, whereas
                // UniRx can also count FixedUpdate or EndOfFrame frames.
                int left = Math.Max(1, dueTimeFrameCount);
                IDisposable registration = null;
                registration = EngineLoop.Register(EngineLoop.Phase.Update, () =>
                {
                    if (--left > 0) return;
                    registration.Dispose();
                    observer.OnNext(0L);
                    observer.OnCompleted();
                });
                return registration;
            });
        }

        // Runs the coroutine on the dispatcher behaviour; sends Unit when it ends (and at each yield if publishEveryYield), then completes.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
        {
            return Rx.Create<Unit>(observer =>
            {
                MainThreadDispatcher dispatcher = MainThreadDispatcher.Instance;
                Coroutine running = dispatcher.StartCoroutine(Wrap(coroutine(), observer, publishEveryYield));
                return new Disposable(() =>
                {
                    if (running != null && dispatcher != null) dispatcher.StopCoroutine(running);
                });
            });
        }

        private static IEnumerator Wrap(IEnumerator routine, IObserver<Unit> observer, bool publishEveryYield)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    yield break;
                }
                if (!more) break;
                if (publishEveryYield) observer.OnNext(Unit.Default);
                yield return routine.Current;
            }
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }
    }
}
