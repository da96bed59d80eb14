/*
 * Fills one headline result row from a result presentation. The contraband marker is shown only
 * for the Contraband category, and Thing results in Goods or Contraband get the square mask and
 * border. The message goes into the body text, the image name is resolved to a small icon, and the
 * tooltip is bound to that icon.
 */
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class HeadlineResultPresenter : Presenter, IHeadlineResultPresenter
    {
        public TextMeshProUGUI Body;
        public Image Icon;
        public Image Mask;
        public Image Border;
        public UnityEngine.Sprite SquareMask;
        public UnityEngine.Sprite SquareBorder;
        public Image ContrabandIcon;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/HeadlineResultPresenter"; }
        }

        public void Initialize(QResultPresentation resultPresentation)
        {   
            // The flag is set in both directions, so a reused instance also hides the marker when
            // the category is not contraband.
            ContrabandIcon.gameObject.SetActive(resultPresentation.Category == Category.Contraband);

            // Only Thing results in Goods or Contraband switch to the square sprites. Every other
            // case keeps whatever mask and border the prefab already has.
            if (resultPresentation.Nature == Nature.Thing)
                if (resultPresentation.Category == Category.Goods || resultPresentation.Category == Category.Contraband)
                {
                    Mask.sprite = SquareMask;
                    Border.sprite = SquareBorder;
                }

            Body.text = resultPresentation.Message;
            Icon.sprite = ImageHelper.GetIcon(resultPresentation.ImageName, IconSize.Small);
            Tooltip.Bind(Icon.gameObject, string.Empty, resultPresentation.Tooltip);
        }
    }
}
