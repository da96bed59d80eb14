using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Candlelight.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Assertions;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using TMPro;
using Skyless.Assets.Code.Skyless.UI.Services.Audio;
using Priderel.Interfaces.Enums;
using Platform.ByTag;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.Game.Data;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Facades;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.GameUI.OwnedThings;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities.TMPro;
using Skyless.Assets.Code.Unity.Extensions.UI.Images;
using Skyless.Game.Data.SkylessCharacter.Achievements;
using UnityEngine.Extensions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IQualityPreviewPresenter : Interfaces.IPresenter
    {
        void Init(PossessionPresentation presentation);
        void Init(PossessionPresentation presentation, bool showLevel);
        Button Button { get; set; }
    }
}
