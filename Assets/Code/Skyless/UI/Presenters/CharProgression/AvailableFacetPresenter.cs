/*
 * Shows one selectable facet entry on the character progression screen: a branch icon and name, up
 * to three small marker icons, and a button whose clicks are exposed as an observable. It also
 * tracks two things for the scrolling panel that owns it: whether its button or its root object is
 * the event system's current selection, and whether it sits horizontally within the screen. Init
 * should run before the entry is displayed. Update refreshes the selection flag every frame, but
 * the owner must call OnScreenCheck before reading OnScreen, because nothing here refreshes that
 * flag.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Candlelight.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class AvailableFacetPresenter : Presenter, IAvailableFacetPresenter
    {
        public Image Icon;
        public HyperText Name;
        public Image Primary;
        public Image Secondary;
        public Image Tertiary;
        public Button Button;

        public override string PrefabPath => "Prefabs/UI/Views/CharacterProgression/AvailableFacet";
        
        HyperText IAvailableFacetPresenter.Name => Name;

        AvailableFacetPresenter IAvailableFacetPresenter.Base => this;

        private bool _currentlySelected;
        bool IAvailableFacetPresenter.CurrentlySelected => _currentlySelected;

        private bool _currentlyOnScreen;
        bool IAvailableFacetPresenter.OnScreen => _currentlyOnScreen;

        /// <summary>
        /// Setting Button through the interface changes which button Update compares against and
        /// which button later ViewFacet subscriptions attach to.
        /// </summary>
        Button IAvailableFacetPresenter.Button
        {
            get => Button;
            set => Button = value;
        }

        /// <summary>
        /// Each access subscribes to whatever Button is assigned at that moment, so earlier
        /// subscriptions stay on the previous button if it is replaced.
        /// </summary>
        public IObservable<Unit> ViewFacet => Button.OnClickAsObservable();

        public void Init(BranchPresentation branchPresentation, string primaryIcon, string secondaryIcon, string thirdIcon, IWellKnownSpriteProvider spriteProvider)
        {
            Icon.sprite = ImageHelper.GetIcon(branchPresentation.Image, IconSize.Normal);
            Name.text = branchPresentation.Name;
            
            // A null or empty icon name hides that marker image instead of asking the provider for
            // a sprite; the second and third markers follow the same rule.
            if(string.IsNullOrEmpty(primaryIcon))
            {
                Primary.gameObject.SetActive(false);
            }
            else
            {
                Primary.sprite = spriteProvider.GetByName(primaryIcon);
            }
            if(string.IsNullOrEmpty(secondaryIcon))
            {
                Secondary.gameObject.SetActive(false);
            }
            else
            {
                Secondary.sprite = spriteProvider.GetByName(secondaryIcon);
            }
            if(string.IsNullOrEmpty(thirdIcon))
            {
                Tertiary.gameObject.SetActive(false);
            }
            else
            {
                Tertiary.sprite = spriteProvider.GetByName(thirdIcon);
            }
            
        }

        private void Update()
        {
            var selectedGameObject = EventSystem.current.currentSelectedGameObject;
            // The entry counts as selected when focus is on either the button or this root object.
            if (selectedGameObject == Button.gameObject || selectedGameObject == gameObject)
            {
                _currentlySelected = true;
            }
            else
            {
                _currentlySelected = false;
            }
        }

        public void OnScreenCheck()
        {
            // Only the x coordinate is checked, and it must lie strictly between 0 and
            // Screen.width, so an entry at exactly x = 0 counts as off screen.
            _currentlyOnScreen = transform.position.x < Screen.width && transform.position.x > 0;
        }
    }
}
