/*
 * Status quality category with the same collapsible shape as IQualityCategoryPresenter. It has a
 * title and expanded flag in Init, preview and expanded grids, a header click stream and Toggle,
 * but no CollapseIfExpanded.
 */
using System;
using Candlelight.UI;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IStatusQualityCategoryPresenter : Interfaces.IPresenter
    {
        string Name { get; }
        void Init(string title, bool expanded);
        RectTransform PreviewGrid { get; }
        RectTransform ExpandedGrid { get; }
        IObservable<Unit> OnClickHeader { get; }
        bool Expanded { get; }
        void Toggle();
        Button HeaderButton { get; set; }
        void StoreCatAndQualityButton(Button categoryButton, Button topQualityButton);
    }
}
