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
    /// <summary>
    /// Collapsible quality category. Init takes a title and an initial expanded flag. It exposes
    /// preview and expanded grids and a settable header Button. Expanded reads its state, and
    /// Toggle or CollapseIfExpanded change it.
    /// </summary>
    public interface IQualityCategoryPresenter : Interfaces.IPresenter
    {
        string Name { get; }
        void Init(string title, bool expanded);
        Button HeaderButton { get; set; }
        RectTransform PreviewGrid { get; }
        RectTransform ExpandedGrid { get; }
        IObservable<Unit> OnClickHeader { get; }
        bool Expanded { get; }
        void Toggle();
        void CollapseIfExpanded();
        /// <summary>
        /// Receives two Buttons, one for the category and one for its top quality.
        /// IStatusQualityCategoryPresenter declares the same method.
        /// </summary>
        void StoreCatAndQualityButton(Button categoryButton, Button topQualityButton);
    }
}
