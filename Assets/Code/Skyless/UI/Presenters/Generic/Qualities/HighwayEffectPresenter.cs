/*
 * Fills one highway effect icon with a signed level number, a tooltip and a sprite looked up by
 * name from the supplied provider.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities 
{
    public class HighwayEffectPresenter : Presenter, IHighwayEffectPresenter {

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Quality Icons/HighwayEffectPresenter";

        public Image Icon;
        public HyperText Level;

        public void Init(string iconName, string description, int level, UI.Providers.IWellKnownSpriteProvider spriteProvider)
        {
            // Zero and positive levels gain a "+": 3 shows "+3", 0 shows "+0", and -2 shows "-2"
            // from ToString alone.
            Level.text = (level >= 0 ? "+" : string.Empty) + level.ToString();
            Tooltip.Bind(gameObject, iconName, description);
            Icon.sprite = spriteProvider.GetByName(iconName);
        }
    }
}
