/*
 * Full-screen panel with two RectTransforms, Container and FullscreenContainer. It has a fade-in
 * callback setter and two teardown calls that each take a completion Action.
 */
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;
using System;
using Rewired;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IFullscreenPanelPresenter : Interfaces.IPresenter
    {
        RectTransform Container { get; }
        RectTransform FullscreenContainer { get; }
        void FadeAndDestroy(Action callback);
        /// <summary>
        /// Same signature as FadeAndDestroy, so the caller chooses between the two by name alone.
        /// </summary>
        void FadeAndDestroyTutorial(Action callback);
        void SetFadeInCallback(Action callback); 
    }
}
