/*
 * Quality preview tile. Init fills it from a PossessionPresentation, and Button exposes a settable
 * Button.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Candlelight.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Assertions;
using TMPro;
using Priderel.Interfaces.Enums;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.Game.Data;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine.Extensions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IQualityPreviewPresenter : Interfaces.IPresenter
    {
        /// <summary>
        /// The one-argument overload leaves level display to the implementation. The two-argument
        /// one passes showLevel explicitly.
        /// </summary>
        void Init(PossessionPresentation presentation);
        void Init(PossessionPresentation presentation, bool showLevel);
        Button Button { get; set; }
    }
}
