/*
 * Numeric status display. Setup fills it from a PossessionPresentation, and IconButton is a
 * settable Button.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Priderel.Interfaces.Enums;
using Candlelight.UI;
using TMPro;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public interface IStatusWithNumber : Interfaces.IPresenter
    {
        void Setup(PossessionPresentation presentation);
        Button IconButton { get; set; }
    }
}
