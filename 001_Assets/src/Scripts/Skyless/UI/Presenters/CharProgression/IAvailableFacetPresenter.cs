using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Candlelight.UI;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using Skyless.Assets.Code.Skyless.Game.Presenters.Providers;
using Skyless.Assets.Code.Skyless.UI.Extensions;
using Skyless.Assets.Code.Skyless.UI.FormatTemplates;
using Skyless.Assets.Code.Skyless.UI.Tooltip;
using Skyless.Assets.Code.Skyless.UI.Tooltip.Actions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using System;
using Match3.Scripts.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.UI.Systems.Window;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IAvailableFacetPresenter : IPresenter
    {
        void Init(BranchPresentation branchPresentation, string primaryIcon, string secondaryIcon, string thirdIcon,
            IWellKnownSpriteProvider spriteProvider);

        void OnScreenCheck();

        UniRx.IObservable<Unit> ViewFacet { get; }

        Button Button { get; set; }
        bool CurrentlySelected { get; }
        bool OnScreen { get; }
        HyperText Name { get; }
        AvailableFacetPresenter Base { get; }
    }
}
