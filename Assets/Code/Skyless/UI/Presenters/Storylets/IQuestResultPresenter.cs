/*
 * A quest result with two Initialize overloads, taking either a QResultPresentation or a quest
 * Quality. It exposes the quest id and an objectives container.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData.ResultMessages;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IQuestResultPresenter : IPresenter
    {
        int QuestId { get; }
        RectTransform ObjectivesContainer { get; }
        void Initialize(QResultPresentation resultPresentation);
        void Initialize(Quality questQuality);
    }
}
