/*
 * Fills a small quality icon from a PossessionPresentation: the icon sprite, an optional level
 * label, a tooltip, and a circular masked look for status qualities. Callers use either Init
 * overload; the one-argument form hides the level.
 */
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class QualityPreviewPresenter : Presenter, IQualityPreviewPresenter
    {
        public Image Mask;
        public Image Icon;
        public Image Frame;
        public Sprite CircularSprite;
        public Button Button;
        public TextMeshProUGUI LevelText;
        public RectTransform LevelRoot;

        Button IQualityPreviewPresenter.Button
        {
            get => Button;
            set => Button = value;
        }

        public void Init(PossessionPresentation presentation, bool showLevel)
        {
            // The level root is toggled on every call, so a reused view hides an earlier level
            // when showLevel is false.
            LevelRoot.gameObject.SetActive(showLevel);

            if (showLevel) 
			{
				LevelText.text = presentation.Level.ToString();
			}
			
            // Status-nature entries get the mask and, if a Frame is assigned, the circular frame
            // sprite; other natures leave Mask and Frame as the prefab set them.
            if (presentation.Nature == Nature.Status)
            {
                Mask.enabled = true;
                if (Frame != null)
                {
                    Frame.sprite = CircularSprite;
                }
            }

            Tooltip.Bind(gameObject, presentation.LevelDescription, presentation.Description);

            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
        }

        public void Init(PossessionPresentation presentation)
        {
            Init(presentation, false);
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Quality Icons/QualityPreview";
    }
}
