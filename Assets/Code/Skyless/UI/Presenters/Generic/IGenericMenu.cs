/*
 * Generic menu. Init takes a title and whether to block the background, and two RectTransforms
 * expose the menu container and its button container.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Unity.Extensions.UI;

using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using TMPro;
using Candlelight.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Extensions;
using Skyless.Assets.Code.Skyless.UI.Presenters.Death;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic {
    /// <summary>
    /// Its Init blockBackground flag matches the first parameter of IDifficultyMenuPresenter.Init.
    /// </summary>
    public interface IGenericMenu : Interfaces.IPresenter {
        void Init(string title, bool blockBackground);
        RectTransform Container { get; }
        RectTransform ButtonContainer { get; }
    }    
}
