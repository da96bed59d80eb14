using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using Platform.ByTag;
using UnityEngine.Assertions;
using Candlelight.UI;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Skyless.UI.Presenters.Interstitial.Embeds;
using Skyless.Assets.Code.Unity.Services.Audio;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Services;
using Skyless.Assets.Code.Skyless.Utilities;
using DG.Tweening;
using UniRx;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities.Containers;
using Skyless.Game.Data.SkylessCharacter.Location;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Skyless.Data.Rewired;
using Skyless.Game.Data.SkylessCharacter.Qualities;
using TMPro;
using Skyless.Assets.Code.Skyless.Utilities.TMPro;
using Skyless.Assets.Code.Unity.Extensions.UI.Images;
using Priderel.Presentation.Data;
using Platform.Exceptions;
using Skyless.Assets.Code.Unity.Extensions.TMPro;
using Skyless.Assets.Code.Unity.Extensions.ByTag;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.UI.Services.Debug;
using UnityEngine.EventSystems;
using Candlelight;
using Skyless.Game.Data.SkylessCharacter;
using UnityEngine.UI;
using Skyless.Assets.Code.Unity.Extensions.RewiredPlayer;
using Skyless.Game.IndicatorTypeResolver;
using TCPTags.KeyClasses.Attributes;
using KaosTheory.GameState;
using KaosTheory.Services.Bindings;
using UnityEngine.Extensions;
using Priderel.Core.Collections;
using Priderel.Presentation.Bindings;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IStoryPanelPresenter : IScrollPanelPresenter
    {
        void Init();
        void SetTitle(string title);
        CanvasGroup CanvasGroup { get; set; }
        void ShowTips(bool displayTips);
        RectTransform OldContainer { get; set; }
    }
}
