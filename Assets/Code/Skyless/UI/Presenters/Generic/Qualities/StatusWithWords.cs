/*
 * Shows a possession as an icon with a bold level description and a body text. Setup chooses the
 * frame shape from the possession's nature and category. It builds the text either directly or by
 * splitting LevelDescription at colons, shows or hides the level number by category, and binds a
 * tooltip to the button.
 */
using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Utilities;
using Priderel.Core.ExtensionMethods.EnumExtensionMethods;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public class StatusWithWords : Presenter, IStatusWithWords
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/Quality Icons/StatusWithWords";

        public Image Mask;
        public Image Frame;
        public Sprite SquareFrame;
        public Button Button;
        public Image Icon;
        public HyperText Text;
        public GameObject LevelContainer;
        public Text Level;
        public SelectedObjGlowBehaviour GlowScript;

        Button IStatusWithWords.Button { get => Button; set => Button = value; }

        /// <summary>
        /// Glow setup happens in Awake, so it is ready before any Setup call.
        /// </summary>
        private void Awake()
        {
            GlowScript.Init(false, false);
        }

        public void Setup(global::Priderel.Presentation.PresentationData.PossessionPresentation presentation,
                            bool forceLevelDescription)
        {
            // Goods that are things get the square frame and no mask; all others keep the prefab's
            // frame and mask.
            if (presentation.Nature == global::Priderel.Interfaces.Enums.Nature.Thing
                && presentation.Category == global::Priderel.Interfaces.Enums.Category.Goods)
            {
                Mask.enabled = false;
                Frame.sprite = SquareFrame;
            }
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            
            if (!forceLevelDescription)
            {
                // For LevelDescription "Brave" and Description "Fights well" this gives
                // "<b>Brave</b>\nFights well". A null or empty Description adds no newline.
                Text.text = "<b>" + presentation.LevelDescription + "</b>" + (string.IsNullOrEmpty(presentation.Description) ? string.Empty : "\n") + presentation.Description;
            }
            else
            {
                // Splits LevelDescription at colons, bolds the first part and puts the second
                // part, with a period added, on the next line. "Rank: Captain" becomes
                // "<b>Rank</b>\nCaptain.". Parts after the second are dropped, and text with no
                // colon leaves an empty second line.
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

                // Only space characters are trimmed, from both ends of each part.
                descriptionOne = descriptionOne.TrimStart(' ');
                descriptionOne = descriptionOne.TrimEnd(' ');
                descriptionTwo = descriptionTwo.TrimStart(' ');
                descriptionTwo = descriptionTwo.TrimEnd(' ');
                Text.text = "<b>" + descriptionOne + "</b>" + "\n" + descriptionTwo;
            }
            

            // Categories that should not display a level get their whole level container hidden
            // instead of an empty number.
            if (presentation.Category.ShouldDisplayLevel())
            {
                Level.text = presentation.Level.ToString();
            }
            else
            {
                LevelContainer.SetActive(false);
            }

            // The tooltip always uses the unsplit LevelDescription, even when
            // forceLevelDescription split the visible text.
            Tooltip.Bind(Button.gameObject, presentation.LevelDescription, presentation.Description);
        }
    }
}
