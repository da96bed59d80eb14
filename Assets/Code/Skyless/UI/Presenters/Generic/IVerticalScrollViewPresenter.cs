/*
 * Vertical list. It exposes container and footer GameObjects, StorePanel takes the list of menu
 * buttons, and ForceUpdateOfList asks for a refresh.
 */
using System.Collections.Generic;
using Candlelight.UI;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.Assertions;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine.AssetBundles;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using TMPro;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IVerticalScrollViewPresenter : Interfaces.IPresenter
    {
        GameObject ContainerObject { get; }
        GameObject FooterObject { get; }
        /// <summary>
        /// Skyless.UI.Presenters.TitleScreen.IMenuButtonPresenter resolves inside this namespace to
        /// the Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen type. That is because Skyless
        /// is first found as Skyless.Assets.Code.Skyless.
        /// </summary>
        void StorePanel(List<Skyless.UI.Presenters.TitleScreen.IMenuButtonPresenter> items);
        void ForceUpdateOfList();
    }
}
