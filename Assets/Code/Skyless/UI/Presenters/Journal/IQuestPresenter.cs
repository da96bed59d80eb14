/*
 * A journal quest built from a quest presentation, its starting expanded state, a character and a
 * story formatter. It has a subtask container, header clicks as a UniRx observable, and Toggle.
 */
using System;
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Journal
{
    public interface IQuestPresenter : IPresenter
    {
        RectTransform SubtaskContainer { get; }
        void Init(PossessionPresentation quest, bool expanded, Character character, IStoryFormatter formatter);
        IObservable<Unit> OnClickHeader { get; }
        bool Expanded { get; }
        void Toggle();
        Button Button { get; set; }
    }
}
