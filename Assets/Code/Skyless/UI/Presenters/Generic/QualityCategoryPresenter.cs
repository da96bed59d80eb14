/*
 * Shows a collapsible quality category with a preview grid and a full grid, only one of which is
 * active at a time. The Animator's "Expanded" flag tracks the same state. Init sets the starting
 * state, Toggle flips it, and CollapseIfExpanded forces the collapsed state. The header button's
 * clicks reach callers through OnClickHeader. StoreCatAndQualityButton links the category button's
 * left navigation to the first quality button when expanded. Awake caches both grids'
 * RectTransforms for the interface.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UniRx;
using TMPro;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class QualityCategoryPresenter : Presenter, IQualityCategoryPresenter
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/QualityCategory";
        public Button HeaderButton;
        public TextMeshProUGUI Title;
        public GameObject PreviewGrid;
        private RectTransform _previewGridTrans;
        public GameObject FullGrid;
        private RectTransform _fullGridTrans;
        public Animator Animator;
        private bool _qualitiesExpanded;
        private string _groupName;
        public SelectedObjGlowBehaviour GlowScript;
        private Button _categoryButton;
        private Button _topQualityButton;

        /// <summary>
        /// Must match the bool parameter name in the category's Animator controller.
        /// </summary>
        private static string ANIM_EXPANDED = "Expanded";

        Button IQualityCategoryPresenter.HeaderButton { get => HeaderButton; set => HeaderButton = value; }

        /// <summary>
        /// Only deactivates the grid that should be hidden, so both grids are expected to start
        /// active in the prefab.
        /// </summary>
        public void Init(string title, bool expanded)
        {
            _groupName = title;
            Title.text = title;
            _qualitiesExpanded = expanded;
            if (_qualitiesExpanded)
            {
                PreviewGrid.SetActive(false);
            }
            else
            {
                FullGrid.SetActive(false);
            }

            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        RectTransform IQualityCategoryPresenter.PreviewGrid => _previewGridTrans;

        RectTransform IQualityCategoryPresenter.ExpandedGrid => _fullGridTrans;

        string IQualityCategoryPresenter.Name => _groupName;

        bool IQualityCategoryPresenter.Expanded => _qualitiesExpanded;
        IObservable<Unit> IQualityCategoryPresenter.OnClickHeader => HeaderButton.OnClickAsObservable();

        /// <summary>
        /// Both buttons must be stored before navigation can be set; the left link reflects the
        /// expanded state at the time of this call.
        /// </summary>
        public void StoreCatAndQualityButton(Button categoryButton, Button topQualityButton)
        {
            _categoryButton = categoryButton;
            _topQualityButton = topQualityButton;
            UpdateNav(_qualitiesExpanded);
        }
        /// <summary>
        /// Navigation is a struct in Unity UI, so it is copied, edited and assigned back; editing
        /// the property in place would not change the button. Does nothing until both buttons are
        /// set.
        /// </summary>
        private void UpdateNav(bool expanded)
        {
            if (_categoryButton == null || _topQualityButton == null)
            {
                return;
            }
            if (expanded)
            {
                var nav = _categoryButton.navigation;
                nav.selectOnLeft = _topQualityButton;
                _categoryButton.navigation = nav;
            }
            else
            {
                var nav = _categoryButton.navigation;
                nav.selectOnLeft = null;
                _categoryButton.navigation = nav;
            }

        }

        /// <summary>
        /// Toggle does not call UpdateNav, so the category button's left link is not changed here.
        /// </summary>
        public void Toggle()
        {
            if (_qualitiesExpanded)
            {
                _qualitiesExpanded = false;
                PreviewGrid.SetActive(true);
                FullGrid.SetActive(false);

            }
            else
            {
                _qualitiesExpanded = true;
                PreviewGrid.SetActive(false);
                FullGrid.SetActive(true);
            }
            
            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        /// <summary>
        /// Does nothing when already collapsed.
        /// </summary>
        public void CollapseIfExpanded()
        {
            if (_qualitiesExpanded)
            {
                _qualitiesExpanded = false;
                PreviewGrid.SetActive(true);
                FullGrid.SetActive(false);
                Animator.SetBool(ANIM_EXPANDED, false);
            }
        }

        /// <summary>
        /// Before Awake runs, the interface's PreviewGrid and ExpandedGrid return null.
        /// </summary>
        void Awake()
        {
            _previewGridTrans = PreviewGrid.GetComponent<RectTransform>();
            _fullGridTrans = FullGrid.GetComponent<RectTransform>();
            GlowScript.Init(false, false);
        }
    }

}
