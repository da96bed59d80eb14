/*
 * Bazaar panel: set up with a title, description, currency, time until refresh and a majorDock
 * flag, with containers for items and for declines.
 */
using DG.Tweening;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UniRx;
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine.UI;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public interface IBazaarPresenter : IPresenter
    {
        void Initialize(string title, string description, int currency, int timeUntilRefresh, bool majorDock);
        /// <summary>
        /// Title, description and currency have update methods, but the refresh time and majorDock
        /// are set only at initialisation.
        /// </summary>
        void UpdateTitleAndDescription(string title, string description);
        void UpdateCurrency(int currency);

        RectTransform Container { get; }
        RectTransform DeclineContainer { get; }
    }
}
