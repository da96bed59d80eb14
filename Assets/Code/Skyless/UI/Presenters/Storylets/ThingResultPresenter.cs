/*
 * Shows one quality change as a signed number next to a small icon, with the result message bound
 * as a tooltip on the view's object.
 */
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets 
{
    using global::Priderel.Presentation.PresentationData.ResultMessages;

    using global::Skyless.Assets.Code.Skyless.UI.BaseClasses;
    using global::Skyless.Assets.Code.Skyless.Utilities;

    using UnityEngine.UI;

    public class ThingResultPresenter : Presenter, IThingResultPresenter
    {
        public override string PrefabPath { get { return "Prefabs/UI/Views/Storylet/ThingResultPresenter"; } }

        public Text ValueText;

        public Image Icon;
        public void Initialize(QResultPresentation resultPresentation)
        {
            int change = resultPresentation.LevelAfter - resultPresentation.LevelBefore;
            // The level change is shown with an explicit sign. For example, 3 to 5 shows "+2", 5
            // to 3 shows "-2" because int.ToString adds the minus, and no change shows "0".
            this.ValueText.text = change > 0 ? "+" + change.ToString() : change.ToString();
            this.Icon.sprite = ImageHelper.GetIcon(resultPresentation.ImageName, IconSize.Small);
            // An empty string is passed as the tooltip's second argument, and the result message
            // is passed as the third.
            Tooltip.Bind(this.gameObject, string.Empty, resultPresentation.Message);
        }
    }
}
