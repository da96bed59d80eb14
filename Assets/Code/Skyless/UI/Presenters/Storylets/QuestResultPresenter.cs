/*
 * Shows a quest heading in a result list, filled either from a result presentation or directly
 * from a quest quality. Both paths record the quest id in QuestId and set the name and small icon.
 * Objective rows are placed under the Objectives transform, which the interface exposes as its
 * container.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
	public class QuestResultPresenter : Presenter, IQuestResultPresenter
	{
	    public TextMeshProUGUI Name;
	    public TextMeshProUGUI Description;
	    public Image Icon;
	    public RectTransform Objectives;

	    public int QuestId { get; private set; }

	    /// <summary>
	    /// This is an explicit interface implementation, so the property is reachable only through
	    /// IQuestResultPresenter. It returns the same Objectives transform.
	    /// </summary>
	    RectTransform IQuestResultPresenter.ObjectivesContainer
	    {
	        get { return Objectives; }
	    }

	    public void Initialize(QResultPresentation resultPresentation)
	    {
	        QuestId = resultPresentation.QuestId;
	        Name.text = resultPresentation.QualityName;

            // A null or empty message hides the description instead of leaving a blank block. The
            // previous text stays in the hidden component.
            if (string.IsNullOrEmpty(resultPresentation.Message))
                Description.gameObject.SetActive(false);
            else
	            Description.text = resultPresentation.Message;

	        Icon.sprite = ImageHelper.GetIcon(resultPresentation.ImageName, IconSize.Small);
	        Tooltip.Bind(Icon.gameObject, string.Empty, resultPresentation.Tooltip);
	    }

        /// <summary>
        /// Unlike the result overload, the quality overload always hides the description and binds
        /// no tooltip.
        /// </summary>
        public void Initialize(Quality questQuality)
        {
            Name.text = questQuality.Name;
            Description.gameObject.SetActive(false);
            Icon.sprite = ImageHelper.GetIcon(questQuality.Image, IconSize.Small);
            QuestId = questQuality.Id;
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/QuestResultPresenter"; }
        }
	}
}
