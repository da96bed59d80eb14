/*
 * Possession card. Init fills it from a PossessionPresentation, with a flag to hide the count and
 * an optional jettison flag. SetButton supplies a click action, and Possession and Button are
 * settable.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using UnityEngine;
using UnityEngine.AssetBundles;
using System;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine.UI;
using Candlelight;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.Extensions;
using Object = UnityEngine.Object;
using Rectangle = UnityEngine.Rect;
using Skyless.Assets.Code.Skyless.UI.Controllers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IThingPossessionPresenter : Interfaces.IPresenter
    {
        void SetButton(Action onClick);
        /// <summary>
        /// Has a setter separate from Init. Whether setting it alone refreshes the display is left
        /// to the implementation.
        /// </summary>
        PossessionPresentation Possession { get; set; }    
        /// <summary>
        /// jettison defaults to false, so two-argument calls get the non-jettison form.
        /// </summary>
        void Init(PossessionPresentation presentation, bool hideCount, bool jettison = false);
        Button Button { get; set; }
    }
}
