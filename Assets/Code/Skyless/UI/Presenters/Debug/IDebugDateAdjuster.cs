/*
 * Debug date editor. Initialize prepares it, GetLevelWanted returns the entered int, and three
 * Unit streams report Set, Plus and Minus.
 */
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
        System.IObservable<Unit> Set { get; }
        System.IObservable<Unit> Plus { get; }
        System.IObservable<Unit> Minus { get; }
    }
}
