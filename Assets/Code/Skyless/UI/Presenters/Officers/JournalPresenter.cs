/*
 * Exposes the journal's root RectTransform (the inherited Trans) and its canvas group through
 * IJournalPresenter, and names the prefab to load.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Officers
{
	public class JournalPresenter : Presenter, IJournalPresenter
	{
        public CanvasGroup CanvasGroup;

        RectTransform IJournalPresenter.Container
        {
            get { return Trans; }
        }

		CanvasGroup IJournalPresenter.CanvasGroup
		{
			get { return CanvasGroup; }
			set { CanvasGroup = value; }
		}

		public override string PrefabPath
		{
			get
			{
				return "Prefabs/UI/Views/Journal/Journal";
			}
		}
	}
}
