using System;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UniRx;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public interface IDebugDateAdjuster : Interfaces.IPresenter
    {
        int GetLevelWanted();
        void Initialize();
        UniRx.IObservable<Unit> Set { get; }
        UniRx.IObservable<Unit> Plus { get; }
        UniRx.IObservable<Unit> Minus { get; }
    }
}
