using Skyless.Assets.Code.Skyless.Data.Rewired;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities.Containers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Interstitial.Embeds;
using Skyless.Assets.Code.Skyless.UI.Services;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Unity.Extensions.ByTag;
using Skyless.Assets.Code.Unity.Extensions.RewiredPlayer;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Unity.Extensions.UI.Images;
using Skyless.Assets.Code.Unity.Services.Audio;
using Skyless.Game.Data.SkylessCharacter.Location;
using Skyless.Game.Data.SkylessCharacter.Qualities;
using Skyless.Game.Data.SkylessSites.Data;

using UniRx;
using UnityEngine;
using Platform.Exceptions;
using System;
using UnityEngine.Assertions;
using Priderel.Core;
using Skyless.Game.Data.SkylessCharacter;
using Candlelight.UI;
using TMPro;
using Skyless.Assets.Code.Skyless.Utilities.TMPro;
using Skyless.Assets.Code.Skyless.UI.Services.Debug;
using DG.Tweening;
using UnityEngine.EventSystems;
using Skyless.Assets.Code.Unity.Extensions.TMPro;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.Data;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IScrollPanelPresenter : Interfaces.IPanelPresenter
    {
     
        string Title { set;  get; }
        string Description { set; get; }
        RectTransform GetContent();
        RectTransform GetButtonContainer();
        void SetHasSecondary(bool hasSecondary);   
        void ClearContents();
        void SetAlpha(float a);
        UniRx.IObservable<Unit> OnCloseClick { get; }
        void CloseDisabled(bool disabled);
        ChromelessScrollRect ScrollRect { get; set; }
        RectTransform FooterButtonContainer { get; set; }
    }
}
