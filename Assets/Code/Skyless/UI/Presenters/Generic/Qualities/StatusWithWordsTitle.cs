/*
 * Shows a possession as an icon with a separate title and body text. Setup fills them either
 * directly from LevelDescription and Description or by splitting LevelDescription at colons. It
 * then shows or hides the level by category and binds a tooltip to the button. Glow setup runs in
 * Awake, before any Setup call.
 */
using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Utilities;
using Priderel.Core.ExtensionMethods.EnumExtensionMethods;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public class StatusWithWordsTitle : Presenter, IStatusWithWordsTitle
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/Quality Icons/StatusWithWordsTitle";

        public Image Mask;
        public Sprite SquareFrame;
        public Button Button;
        public Image Icon;
        public GameObject LevelContainer;
        public TextMeshProUGUI Level;
        public TextMeshProUGUI QualityTitle;
        public TextMeshProUGUI QualityText;
        public SelectedObjGlowBehaviour GlowScript;

        private void Awake()
        {
            GlowScript.Init(false, false);
        }

        Button IStatusWithWordsTitle.Button { get => Button; set => Button = value; }

        public void Setup(global::Priderel.Presentation.PresentationData.PossessionPresentation presentation,
                            bool forceLevelDescription)
        {
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);

            if (!forceLevelDescription)
            {
                QualityTitle.text = presentation.LevelDescription;
                // A null Description is shown as an empty string.
                QualityText.text = string.IsNullOrEmpty(presentation.Description) ? 
                                    string.Empty : presentation.Description;
            }
            else
            {
                // "Rank: Captain" gives the title "Rank" and the text "Captain.". Parts after the
                // second colon are dropped. With no colon the text is empty, and only spaces are
                // trimmed.
                string descriptionOne = string.Empty;
                string descriptionTwo = string.Empty;
                string[] description = presentation.LevelDescription.Split(':');
                if (description[0] != null)
                {
                    descriptionOne = description[0];
                }
                if (description.Length > 1)
                {
                    descriptionTwo = description[1] + ".";
                }

                descriptionOne = descriptionOne.TrimStart(' ');
                descriptionOne = descriptionOne.TrimEnd(' ');
                descriptionTwo = descriptionTwo.TrimStart(' ');
                descriptionTwo = descriptionTwo.TrimEnd(' ');
                QualityTitle.text = descriptionOne;
                QualityText.text = descriptionTwo;
            }
            
            // When the category should not display a level, the whole level container is hidden.
            if (presentation.Category.ShouldDisplayLevel())
            {
                Level.text = presentation.Level.ToString();
            }
            else
            {
                LevelContainer.SetActive(false);
            }

            // The tooltip uses the full LevelDescription, not the split title.
            Tooltip.Bind(Button.gameObject, presentation.LevelDescription, presentation.Description);
        }
    }
}
