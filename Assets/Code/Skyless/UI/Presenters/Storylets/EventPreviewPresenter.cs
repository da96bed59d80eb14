/*
 * Shows one event preview card in the story panel. Initialize sets the id, icon, name and
 * description, disables the button for locked events, attaches a click sound, and routes clicks
 * through TriggerOnClick to the supplied callback. Clicks reach the callback only while the
 * panel's scroll rect reports the card as on screen. SlideEventIn starts the entry animation, and
 * Dispose destroys the card's GameObject.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class EventPreviewPresenter : Presenter, IEventPreviewPresenter
    {
        [ReadOnly]
        public int EventId;
        public Image Icon;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Description;
        public Button Button;
        public AudioClip ClickSFX;
        public  SelectedObjGlowBehaviour ObjectGlowScript;

        public Animator EventAnimator;

        private Action _onClick;
        private IStoryPanelPresenter _storyletPanel;

        /// <summary>
        /// Inverse view of the button's interactable flag; nothing else is stored.
        /// </summary>
        public bool IsDisabed
        {
            get{ return !Button.interactable; }
            set{ Button.interactable = !value; }
        }


        Button IEventPreviewPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        public void Initialize(EventPreviewPresentation theEvent, Action onClick, IStoryPanelPresenter storyletPanel)
        {
            _storyletPanel = storyletPanel;

            EventId = theEvent.Id;
            Icon.sprite = ImageHelper.GetIcon(theEvent.Image, IconSize.Normal);
            Name.text = theEvent.Name;
            Description.text = theEvent.Description;
            IsDisabed = theEvent.IsLocked;
            // The click sound is attached as a separate listener before the callback is wired
            // through SetOnClick.
            Button.onClick.AddListener(() =>
            {
                SoundEffectsHandler.PlaySelectSfx(ClickSFX);
            });
            _onClick = onClick;
            Button.SetOnClick(TriggerOnClick);
            if(ObjectGlowScript != null){
                ObjectGlowScript.Init(false,true);
            }
        }

        /// <summary>
        /// The callback is skipped when the card is off screen in the panel's scroll rect or when
        /// no callback was given.
        /// </summary>
        private void TriggerOnClick()
        {
            if(_storyletPanel.ScrollRect.ItemOnScreen(gameObject.transform.position))
            {
                if(_onClick != null)
                {
                    _onClick();
                }
            }
        }

        public void SlideEventIn()
        {
            if(EventAnimator != null)
            {
                EventAnimator.SetBool("SlideIn", true);
            }
        }

        /// <summary>
        /// Disposing destroys the whole card GameObject instead of calling the base implementation.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }

        private void ResizeImage()
        {
            var originalIconHeight = Icon.sprite.rect.height;
            var pixelChange = originalIconHeight - ImageHelper.DefaultIconSize;
            pixelChange *= ImageHelper.EventPreviewIconSize / ImageHelper.DefaultIconSize;

            Icon.rectTransform.offsetMin = new Vector2(-pixelChange, 0);
            Icon.rectTransform.offsetMax = new Vector2(0, pixelChange);
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Storylet/EventPreviewPresenter"; } }
    }
}
