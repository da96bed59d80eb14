/*
 * Full-screen creation overlay. Container exposes its content RectTransform, SetFadeInCallback
 * registers an Action, and FadeAndDestroy takes another Action for its teardown.
 */
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;
using System;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface ICreationFullScreenPresenter : Interfaces.IPresenter
    {
        RectTransform Container { get; }
        void FadeAndDestroy(Action callback);
        void SetFadeInCallback(Action callback);
    }
}
