/*
 * Shows a single challenge inside a branch. Initialize sets the small skill icon, binds a tooltip
 * stating the success chance, and tints the dice icon by difficulty group.
 */
using Priderel.Presentation.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Colors;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
	public class ChallengePresenter : Presenter, IChallengePresenter
    {
        public override string PrefabPath { get { return "Prefabs/UI/Views/Storylet/Challenge"; } }
        public Image Icon;
        public Image DiceIcon;
        
        public void Initialize(ChallengePresentation challenge)
		{
            Icon.sprite = ImageHelper.GetIcon(challenge.ImageName, IconSize.Small);
			// Example: a challenge with TargetNumber 70 reads as a 70% chance of success.
			Tooltip.Bind(gameObject, string.Empty, "Your "+challenge.Name+" gives you a <b>"+challenge.TargetNumber+"% chance of success</b>");
            // Only medium and hard get their own colours; every other group, including any
            // unlisted value, falls back to green.
            switch(challenge.ChallengeLevel)
            {
            case ChallengeGroup.medium:
                DiceIcon.color = UIColors.ChallengeOrange;
                    break;
            case ChallengeGroup.hard:
                DiceIcon.color = UIColors.ChallengeRed;
                    break;
            default:
                DiceIcon.color = UIColors.ChallengeGreen;
                    break;
            }
		}
	}
}
