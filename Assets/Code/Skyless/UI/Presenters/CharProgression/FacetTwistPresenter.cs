/*
 * Shows one facet branch as a clickable button with a name and description, and exposes containers
 * for its highway and requirement effects plus a click stream for choosing it. Initialize copies
 * the branch id, name and description. Start adds a listener that plays the select sound on each
 * click; this is separate from the ChooseFacet observable that callers subscribe to. SetupTooltip
 * binds a tooltip titled "Effects".
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Game.Services;
using Sirenix.OdinInspector;
using UniRx;
using Zenject;

using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class FacetTwistPresenter : Presenter, IFacetTwistPresenter
    {
        #region Member Variables (BASE : Presenter)

        [Inject] private IPresenterFactory<IRequirementPresenter> _requirementFactory;

        /// <summary>
        /// Id of the branch shown, set by Initialize and read-only in the inspector.
        /// </summary>
        [ReadOnly]
        public int BranchId;
        public Button Button;
        public RectTransform HighwayEffects;
        public RectTransform RequirementEffects;
        public AudioClip SelectSFX;
        public Candlelight.UI.HyperText Name;
        public Candlelight.UI.HyperText Description;
        public IChallengePresenter ChallengePresenter;

        /// <summary>
        /// Requirement presenters attached to this facet; the list itself is not filled here.
        /// </summary>
        public List<IRequirementPresenter> RequirementPresenters;

        #endregion

        #region Binding Methods / Event Listeners & Callback Functions (BASE  : Presenter)

        /// <summary>
        /// The setter replaces the button field. ChooseFacet reads Button on every access, so later
        /// subscriptions follow the new button, while the sound listener stays on the button
        /// present at Start.
        /// </summary>
        Button IFacetTwistPresenter.Button
        {
            get { return Button; }
            set
            {
                Button = value;
            }
        }

        /// <summary>
        /// Each access builds a new click observable from the current Button.
        /// </summary>
        public IObservable<Unit> ChooseFacet
        {
            get { return Button.OnClickAsObservable(); }
        }

        RectTransform IFacetTwistPresenter.HighwayEffectsContainer
        {
            get { return HighwayEffects; }
        }

        RectTransform IFacetTwistPresenter.RequirementContainer
        {
            get { return RequirementEffects; }
        }

        #endregion

        #region Public Methods

        private void Start()
        {
            // Added in Start, so the sound listener is attached once per instance.
            Button.onClick.AddListener(() =>
            {
                SfxService.Play(SelectSFX);
            });
        }

        public void Initialize(BranchPresentation theBranch)
        {
            BranchId = theBranch.Id;

            Name.text = theBranch.Name;
            Description.text = theBranch.Description;
        }

        public void SetupTooltip(string tooltip)
        {
            Tooltip.Bind(gameObject, "Effects", tooltip);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/FacetTwistPresenter"; }
        }

        #endregion
    }
}
