/*
 * Exposes a stream of ticks as an observable of long values for subscribers.
 */
using System;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ITime
    {
        System.IObservable<long> WhenTicks { get; }
    }
}
