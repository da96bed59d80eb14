/*
 * Draws one collapsible group header for character creation, showing a title over a grid of
 * options. The expanded flag, the grid's active state and the animator's "Expanded" bool are
 * always set together by Init, Toggle or HardSetToggle. Awake caches the grid's RectTransform,
 * which the interface exposes as ExpandedGrid. OnClickHeader only passes on header clicks; nothing
 * here calls Toggle from it.
 */
using System;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class AvatarFeaturePresenter : AvatarBasePresenter, IAvatarFeaturePresenter
    {
        private static string ANIM_EXPANDED = "Expanded";

        public Button HeaderButton;
        public HyperText Title;
        public GameObject FullGrid;

        private RectTransform _fullGridTrans;

        RectTransform IAvatarFeaturePresenter.ExpandedGrid => _fullGridTrans;

        public Animator Animator;
        private bool _qualitiesExpanded;

        string IAvatarFeaturePresenter.Name => _groupName;

        
        private string _groupName;

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/AvatarFeature";

        /// <summary>
        /// A collapsed start hides the grid; an expanded start leaves the grid's active state as
        /// the prefab set it.
        /// </summary>
        public void Init(string title, bool expanded)
        {
            _groupName = title;
            Title.text = title;
            _qualitiesExpanded = expanded;
            if (_qualitiesExpanded == false)
            {
                FullGrid.SetActive(false);
            }

            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        bool IAvatarFeaturePresenter.Expanded => _qualitiesExpanded;

        System.IObservable<UniRx.Unit> IAvatarFeaturePresenter.OnClickHeader =>
            HeaderButton.OnClickAsObservable();

        private void Awake()
        {
            _fullGridTrans = FullGrid.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Flips the expanded state, showing or hiding the grid and updating the animator to match.
        /// </summary>
        public void Toggle()
        {
            if (_qualitiesExpanded == true)
            {
                _qualitiesExpanded = false;
                FullGrid.SetActive(false);
            }
            else
            {
                _qualitiesExpanded = true;
                FullGrid.SetActive(true);
            }

            Animator.SetBool(ANIM_EXPANDED, _qualitiesExpanded);
        }

        /// <summary>
        /// Forces a given state, whatever the current one is, for example to collapse every group
        /// at once.
        /// </summary>
        public void HardSetToggle(bool setEnabled)
        {
            _qualitiesExpanded = setEnabled;
            FullGrid.SetActive(setEnabled);

            Animator.SetBool(ANIM_EXPANDED, setEnabled);
        }
    }
}
