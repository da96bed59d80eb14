/*
 * Shows one objective line: Init copies the result message into the text and resolves the result's
 * image name to a small icon. No tooltip is bound here.
 */
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
	public class ObjectiveResultPresenter : Presenter, IObjectiveResultPresenter
	{
	    public Image Icon;
	    public Image Bullet;
	    public TextMeshProUGUI Text;
        public Sprite TickSprite;
        public Sprite CrossSprite;

		/// <summary>
		/// Init sets only the text and icon. Every other reference keeps its prefab state.
		/// </summary>
		public void Init(QResultPresentation presentation)
	    {
	        Text.text = presentation.Message;
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
        }

		public override string PrefabPath {
			get { return "Prefabs/UI/Views/Storylet/ObjectiveResultPresenter"; }
		}
	}
}
