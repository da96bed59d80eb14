/*
 * Shows one prospect as an icon with a tooltip and a contraband marker. Its button asks for
 * confirmation through a two-button alert, and on confirmation the prospect is passed to a removal
 * callback supplied by the caller. Init builds a ProspectPresentation from the prospect, the
 * current character, the story formatter and the remaining demand, and uses it for the tooltip
 * text. Awake starts the glow effect with both flags false.
 */
using System;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class ProspectSlotPresenter : Presenter, IProspectSlotPresenter
    {
        [Inject]
        private IAlertController Alerter;
        [Inject]
        private ICharacterService _characterService;

        [Inject]
        private IStoryFormatter _formatter;

        public RectTransform Container;

        public Image Icon;

        public Button Button;

        private Action<Prospect> _removeProspect;

        private Prospect _prospect;
        public SelectedObjGlowBehaviour GlowScript;

        public GameObject ContrabandIcon;

        RectTransform IProspectSlotPresenter.ProspectContainer => Container;

        Button IProspectSlotPresenter.Button
        {
            get => Button;
            set => Button = value;
        }
        /// <summary>
        /// The demand is appended to the tooltip: a demand of 3 adds "Deliver 3 more to complete
        /// this prospect." in bold.
        /// </summary>
        public void Init(Prospect prospect, Action<Prospect> removeProspect, int demand)
        {
            var presentation = new ProspectPresentation(prospect, _characterService.CurrentCharacter, _formatter,demand);

            Icon.sprite = ImageHelper.GetIcon(prospect.Request.Image, IconSize.Normal);
            Tooltip.Bind(gameObject,presentation.Name, presentation.Description + $"\n\n <b>Deliver {demand} more to complete this prospect.</b>");

            //bind removal
            Button.onClick.AddListener(
                () => Alerter.WithTwoButtons(
                    "Abandon Prospect",
                    "This action will discard your prospect, you will lose any progress made so far. Are you sure you want to abandon this prospect?",
                    "Abandon Prospect", RemoveProspect,"Perhaps not",false));

            // These fields are stored after the listener is bound, but the listener only reads
            // them later through RemoveProspect, so the order does not matter.
            _removeProspect = removeProspect;
            _prospect = prospect;

            if (prospect.Request.Category == Category.Contraband)
            {
                ContrabandIcon.SetActive(true);
            }
        }

        void Awake()
        {
            GlowScript.Init(false, false);
        }
        
        /// <summary>
        /// Does nothing unless Init has supplied both a callback and a prospect.
        /// </summary>
        private void RemoveProspect() 
        {

            if (_removeProspect != null && _prospect != null)
            {
                _removeProspect.Invoke(_prospect);
            }

        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Hold/ProspectSlotPresenter"; }
        }
    }
}
