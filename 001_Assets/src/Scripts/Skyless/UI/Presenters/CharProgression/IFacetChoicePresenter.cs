using Candlelight.UI;
using DG.Tweening;
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Extensions;
using Skyless.Assets.Code.Skyless.UI.Tooltip;
using Skyless.Assets.Code.Skyless.UI.Tooltip.Actions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;
using System;
using Skyless.Assets.Code.Skyless.Game.Skippers;
using Match3.Scripts.UI.Constants;
using Skyless.Assets.Code.Priderel.Core.Enums;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Presenters.Providers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.UI.Systems.Modals;
using Skyless.Assets.Code.Skyless.UI.UserInput;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IFacetChoicePresenter : IPresenter
    {
        void Initialize(BranchPresentation parentBranch, EventPresentation resultEvent);
        UniRx.IObservable<Unit> OnCloseClick { get; }
        RectTransform BranchesContainer { get; }
        void FadeAndDestroy(Action callback);
        void StorePanel(IFacetTwistPresenter facet);
    }
}
