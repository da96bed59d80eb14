using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using UnityEngine;
using UnityEngine.AssetBundles;
using Skyless.Assets.Code.Unity.AssetBundles;
using System;
using DG.Tweening;
using TMPro;
using UniRx;
using Explosive;
using UnityEngine.UI;
using Candlelight;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Data.Rewired;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Facades;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.Services.Binding;
using Candlelight.UI.Inks.StoryEvents.Rendering;
using Skyless.Assets.Code.Skyless.Utilities.TMPro;
using Skyless.Assets.Code.Unity.Extensions.RewiredPlayer;
using Skyless.Assets.Code.Unity.Extensions.UI.Images;
using Skyless.Assets.Code.Unity.Extensions.ByTag;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Unity.Extensions.Json.UnityObjects;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Data;
using Skyless.Assets.Code.Skyless.UI.Services.Debug;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.Extensions;
using Skyless.Assets.Code.Unity.Services.Audio;
using Skyless.Game.Data.SkylessCharacter.Achievements;
using Skyless.Game.Data.SkylessSites.Data;
using Object = UnityEngine.Object;
using Rectangle = UnityEngine.Rect;
using Skyless.Assets.Code.Skyless.UI.Services;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Unity.Extensions.TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IThingPossessionPresenter : Interfaces.IPresenter
    {
        void SetButton(Action onClick);
        PossessionPresentation Possession { get; set; }    
        void Init(PossessionPresentation presentation, bool hideCount, bool jettison);
        Button Button { get; set; }
    }
}
