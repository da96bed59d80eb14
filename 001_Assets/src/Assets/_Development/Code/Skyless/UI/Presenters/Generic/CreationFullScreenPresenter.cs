using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;
using System;
using Platform.ByTag;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.Services.Debug;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface ICreationFullScreenPresenter : Interfaces.IPresenter
    {
        RectTransform Container { get; }
        void FadeAndDestroy(Action callback);
        void SetFadeInCallback(Action callback);
    }
}
