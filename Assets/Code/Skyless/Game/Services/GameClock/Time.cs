/*
 * Provides a one-second tick stream; Observable.Interval is cold, so each subscriber to WhenTicks
 * gets its own counter starting at 0.
 */
using System;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services.GameClock
{
    public class Time : ITime
    {
        private IObservable<long> _timeSubject;

        public Time()
        {
            _timeSubject = Observable.Interval(System.TimeSpan.FromSeconds(1));
        }
        
        public IObservable<long> WhenTicks => _timeSubject;
    }
}
