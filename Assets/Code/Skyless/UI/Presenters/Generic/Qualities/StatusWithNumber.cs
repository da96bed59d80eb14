/*
 * Shows a possession as a small icon with its level-and-modifier text. The text is written to
 * whichever of the HyperText or TextMeshPro components the prefab has. A tooltip is bound to the
 * icon button, and the glow behaviour is set up, each only when present.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public class StatusWithNumber : Presenter, IStatusWithNumber
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/Quality Icons/StatusWithNumber";

        public Image Icon;
        public HyperText Number;
        public TextMeshProUGUI NumberTMP;
        public Button IconButton;
        public SelectedObjGlowBehaviour GlowScript;

        Button IStatusWithNumber.IconButton { get => IconButton; set => IconButton = value; }

        public void Setup(global::Priderel.Presentation.PresentationData.PossessionPresentation presentation)
        {
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            // Every optional reference is checked for null, so prefab variants that carry only one
            // of the text components, or no button or glow, still work.
            if (Number != null)
            {
                Number.text = presentation.LevelAndModifier;
            }
            if (NumberTMP != null)
            {
                NumberTMP.text = presentation.LevelAndModifier;
            }
            if (IconButton != null)
            {
                // The tooltip is bound to the icon button only, not to the root object.
                Tooltip.Bind(IconButton.gameObject, presentation.Name, presentation.Description); 
            }

            if (GlowScript != null)
            {
                GlowScript.Init(false, false);
            }
        }
    }
}
