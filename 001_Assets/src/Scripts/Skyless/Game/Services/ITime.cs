using System;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ITime
    {
        UniRx.IObservable<long> WhenTicks { get; }
    }
}
