/*
 * One entry in a HUD index. It carries its Order, Area or Shop, text, icon, hidden flag and button
 * state. Clicks are published as a UniRx observable of Unit.
 */
using System;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IIndexItemPresenter : IPresenter
    {
        int Order { get; set; }
        Area Area { get; set; }
        Shop Shop { get; set; }
        string Text { get; set; }
        IObservable<Unit> WhenClicked { get; }
        bool ButtonEnabled { get; set; }
        bool Hidden { get; set; }
        Sprite ButtonIcon { get; set; }
        Button Button { get; set; }
        bool StoryBtn { get; set; }
    }
}
