/*
 * Facet choice overlay: initialised from a parent branch and a result event, with a close-click
 * observable, a branches container, storage for twist panels, and a fade-and-destroy step that
 * takes a callback.
 */
using Candlelight.UI;
using DG.Tweening;
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;
using System;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IFacetChoicePresenter : IPresenter
    {
        void Initialize(BranchPresentation parentBranch, EventPresentation resultEvent);
        System.IObservable<Unit> OnCloseClick { get; }
        RectTransform BranchesContainer { get; }
        void FadeAndDestroy(Action callback);
        void StorePanel(IFacetTwistPresenter facet);
    }
}
