/*
 * Fills a death-choice view from a title, an availability flag and an image key that ImageHelper
 * resolves to a sprite. An unavailable choice hides its background and shows a mask in its place.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Death
{
    public class DeathChoicePresenter : Presenter, IDeathChoicePresenter
    {
        public Image Image;
        public Candlelight.UI.HyperText Title;
        public RectTransform ButtonContainer;
        public RectTransform Background;
        public RectTransform UnavailableMask;

        RectTransform IDeathChoicePresenter.ButtonContainer => ButtonContainer;

        public void Init(string title, bool available, string image)
        {
            Title.text = title;
            Image.sprite = ImageHelper.GetDeathIcon(image);
            // Objects are switched only for unavailable choices, so an available choice keeps the
            // active states the prefab was built with.
            if (!available)
            {
                Background.gameObject.SetActive(false);
                UnavailableMask.gameObject.SetActive(true);
            }
        }

        public override string PrefabPath => "Prefabs/UI/Views/Death/DeathChoice";

    }
}
