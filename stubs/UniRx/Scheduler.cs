// Stand-in for UniRx.Scheduler and UniRx.IScheduler: the clocks that time-based operators run on. Both follow the engine's frame loop
// (EngineLoop), so a fixed-step run repeats: MainThread follows scaled game time (Time.deltaTime, stops while Time.timeScale is 0),
// MainThreadIgnoreTimeScale the unscaled time. Each is a System.Reactive HistoricalScheduler moved on once per frame, in the Update phase.
using System;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    public interface IScheduler
    {
        DateTimeOffset Now { get; }
    }

    public static class Scheduler
    {
        private static FrameClock s_mainThread;
        private static FrameClock s_mainThreadIgnoreTimeScale;

        static Scheduler()
        {
            CreateClocks();
            EngineLoop.Register(EngineLoop.Phase.Update, AdvanceClocks);
            EngineLoop.Resetting += CreateClocks;
        }

        internal static IScheduler MainThread
        {
            get { return s_mainThread; }
        }

        public static IScheduler MainThreadIgnoreTimeScale
        {
            get { return s_mainThreadIgnoreTimeScale; }
        }

        // The System.Reactive scheduler behind a UniRx one (the scaled frame clock when none is given).
        internal static System.Reactive.Concurrency.IScheduler Rx(IScheduler scheduler)
        {
            return ((FrameClock)(scheduler ?? s_mainThread)).Clock;
        }

        private static void CreateClocks()
        {
            s_mainThread = new FrameClock(() => Time.timeAsDouble);
            s_mainThreadIgnoreTimeScale = new FrameClock(() => Time.realtimeSinceStartupAsDouble);
        }

        private static void AdvanceClocks()
        {
            s_mainThread.Advance();
            s_mainThreadIgnoreTimeScale.Advance();
        }

        private sealed class FrameClock : IScheduler
        {
            private static readonly DateTimeOffset Origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

            private readonly Func<double> _seconds;

            public FrameClock(Func<double> seconds)
            {
                _seconds = seconds;
                Clock = new HistoricalScheduler(Origin);
            }

            public HistoricalScheduler Clock { get; private set; }

            public DateTimeOffset Now
            {
                get { return Clock.Now; }
            }

            // Runs what fell due up to the engine's time; a throwing subscriber is reported and the rest still run.
            public void Advance()
            {
                DateTimeOffset target = Origin + TimeSpan.FromTicks((long)Math.Round(_seconds() * TimeSpan.TicksPerSecond));
                while (Clock.Now < target)
                {
                    try
                    {
                        Clock.AdvanceTo(target);
                    }
                    catch (Exception e)
                    {
                        Clock.Stop();
                        EngineLoop.ReportException(e);
                    }
                }
            }
        }
    }
}
