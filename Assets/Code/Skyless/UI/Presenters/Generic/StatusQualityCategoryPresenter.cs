/*
 * Shows a collapsible group of status qualities with a header button, a compact preview grid and a
 * full grid, switching between them with Toggle and an animator Expanded flag. Awake caches the
 * grids' RectTransforms, which the interface hands out so items can be placed in them. Once
 * StoreCatAndQualityButton supplies the category and first quality buttons, each state change
 * rewires controller navigation so that Left from the category reaches the qualities only while
 * they are expanded.
 */
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class StatusQualityCategoryPresenter : Presenter, IStatusQualityCategoryPresenter
    {
        public Button HeaderButton;
        public TextMeshProUGUI Title;
        public GameObject PreviewGrid;
        private RectTransform _previewGridTrans;
        public GameObject FullGrid;
        private RectTransform _fullGridTrans;
        public Animator Animator;
        private static string ANIM_EXPANDED = "Expanded";
        private bool _qualitiesExpanded;
        private string _groupName;
        public SelectedObjGlowBehaviour GlowScript;

        // For Nav
        private Button _categoryButton;
        private Button _topQualityButton;

        Button IStatusQualityCategoryPresenter.HeaderButton
        {
            get => HeaderButton;
            set => HeaderButton = value;
        }

        /// <summary>
        /// Init hides only the grid not in use and leaves the other as the prefab set it, whereas
        /// Toggle sets both. It does not touch navigation, so StoreCatAndQualityButton should
        /// follow Init to match the chosen state.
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

        public void StoreCatAndQualityButton(Button categoryButton, Button topQualityButton)
        {
            _categoryButton = categoryButton;
            _topQualityButton = topQualityButton;

            UpdateNav(_qualitiesExpanded);
        }

        RectTransform IStatusQualityCategoryPresenter.PreviewGrid => _previewGridTrans;

        RectTransform IStatusQualityCategoryPresenter.ExpandedGrid => _fullGridTrans;

        string IStatusQualityCategoryPresenter.Name => _groupName;
        bool IStatusQualityCategoryPresenter.Expanded => _qualitiesExpanded;

        System.IObservable<Unit> IStatusQualityCategoryPresenter.OnClickHeader => HeaderButton.OnClickAsObservable();

        /// <summary>
        /// Flips between the two states; e.g. expanded true becomes false, which shows PreviewGrid,
        /// hides FullGrid and clears the Left navigation.
        /// </summary>
        public void Toggle()
        {
            if (_qualitiesExpanded)
            {
                _qualitiesExpanded = false;
                PreviewGrid.SetActive(true);
                FullGrid.SetActive(false);

                UpdateNav(false);
            }
            else
            {
                _qualitiesExpanded = true;
                PreviewGrid.SetActive(false);
                FullGrid.SetActive(true);

                UpdateNav(true);
            }

            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        /// <summary>
        /// Navigation is a struct, so it is copied, changed and assigned back; editing the copy
        /// alone would not affect the button. Nothing happens until both buttons are stored.
        /// </summary>
        private void UpdateNav(bool expanded)
        {
            if(_categoryButton == null || _topQualityButton == null)
            {
                return;
            }

            if (expanded)
            {
                var newNav = _categoryButton.navigation;
                newNav.selectOnLeft = _topQualityButton;
                _categoryButton.navigation = newNav;
            }

            else
            {
                var newNav = _categoryButton.navigation;
                newNav.selectOnLeft = null;
                _categoryButton.navigation = newNav;
            }
        }

        /// <summary>
        /// The grid RectTransforms are null until Awake runs, so the PreviewGrid and ExpandedGrid
        /// interface properties return null before then.
        /// </summary>
        private void Awake()
        {
            _previewGridTrans = PreviewGrid.GetComponent<RectTransform>();
            _fullGridTrans = FullGrid.GetComponent<RectTransform>();
            GlowScript.Init(false, false);
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/StatusQualityCategory";
    }
}
