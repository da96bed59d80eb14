/*
 * Debug overlay. It exposes nested IDebugStatAdjuster and IDebugDateAdjuster editors, an
 * AutoCompleteList and three RectTransform lists. It also has toggles, a close button and Unit
 * streams for its actions. Callers push state in through SetupDetails, DetailRecentHiddenEvents
 * and UpdateDate.
 */
using TMPro;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Assertions;
using UniRx;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Priderel.Interfaces.Enums;
using System;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Providers;
using DG.Tweening;
using Button = UnityEngine.UI.Button;
using static Skyless.Game.Data.SkylessCharacter;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public interface IDebugPresenter : Interfaces.IPresenter
    {
        /// <summary>
        /// Sub-editors are exposed as interfaces, so callers subscribe to their own Set, Max, Plus
        /// and Minus members directly.
        /// </summary>
        IDebugStatAdjuster GenericEditor { get; }
        IDebugDateAdjuster DateEditor { get; }
        AutoCompleteList QualityAutocomplete { get; }
        RectTransform GetQPosList();
        RectTransform GetTimerQPosList();
        RectTransform GetWarpList();
        /// <summary>
        /// These are Unit streams, so a subscriber only learns that an action was requested. It
        /// reads any input, such as GoToEventId, from the presenter itself.
        /// </summary>
        System.IObservable<Unit> UpdateRepositories { get; }
        System.IObservable<Unit> Refresh { get; }
        System.IObservable<Unit> SpawnWorld { get; }
        System.IObservable<Unit> RefreshWarp { get; }
        Toggle SwitchLegacy { get; }
        Toggle ToggleAgentDebugText { get; }
        Button CloseButton { get; set; }
        int GoToEventId { get; }
        System.IObservable<Unit> SetAtEvent { get; }  
        /// <summary>
        /// Written as global::Priderel.Core.Event because UnityEngine and Priderel.Core are both
        /// imported and both declare a type named Event.
        /// </summary>
        void SetupDetails(Setting setting, Area area, global::Priderel.Core.Event theEvent);
        void DetailRecentHiddenEvents(List<RecentEvents> recentEvents);
        void UpdateDate(int date);
    }
}
