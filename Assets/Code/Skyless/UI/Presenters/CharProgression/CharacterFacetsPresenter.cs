/*
 * Presents one facet slot on the character progression screen and binds a tooltip to it. The slot
 * is either empty for a given level or filled with a possession's icon. The level overload dims
 * and disables unavailable slots, while the possession overload always marks the slot as
 * hoverable.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class CharacterFacetsPresenter : Presenter, ICharacterFacetsPresenter
    {
        [Inject] private IGameState _gameState;

        public HyperText Level;
        public CanvasGroup FacetCG;
        public Image Icon;
        public GameObject IconObj;
        public GameObject BackgroundObj;
        public Button Button;

        private bool _hasHover;
        bool ICharacterFacetsPresenter.HasHover
        {
            get => _hasHover;
            set => _hasHover = value;
        }
        Button ICharacterFacetsPresenter.Button
        { 
            get => Button;
            set => Button = value;
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/FacetSlot";

        public void Init(int level, bool available)
        {
            // HasHover mirrors availability, so an unavailable slot reports no hover.
            _hasHover = available;
            // set level
            Level.text = level.ToString();

            // remove centre icon
            IconObj.SetActive(false);

            // Unavailable slots are faded to 25% opacity, made non-interactable and dropped from
            // gamepad navigation, and they return before any tooltip is bound.
            if (!available)
            {
                FacetCG.alpha = 0.25f;
                Button.interactable = false;
                // Navigation is a struct, so it is copied, edited and then assigned back to the
                // button.
                var nav = Button.navigation;
                nav.mode = Navigation.Mode.None;
                Button.navigation = nav;

                return;
            }
            // The tooltip target is chosen once, from the gamepad state at Init time: the button
            // when a gamepad is active, otherwise the root object.
            Tooltip.Bind(_gameState.GamepadActive.Value ? Button.gameObject : gameObject, "Choose a Facet");
        }

        public void Init(PossessionPresentation presentation)
        {
            _hasHover = true;
            // hide background
            BackgroundObj.SetActive(false);

            // set icon image sprite
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Normal);

            // Unlike the level overload, the tooltip here is always bound to the button, whatever
            // the input device.
            Tooltip.Bind(Button.gameObject, presentation.LevelDescription, presentation.Description);
        }
    }
}
