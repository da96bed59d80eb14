/*
 * Shows an officer category header and hides its grid container when the category has no entries.
 * Awake caches the container's RectTransform for IOfficerCategoryPresenter.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class OfficerCategoryPresenter : Presenter, IOfficerCategoryPresenter
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/OfficerCategory";
        public TextMeshProUGUI Title;
        public GameObject Container;
        private RectTransform _containerGrid;
        private static string ANIM_EXPANDED = "Expanded";

        public void Init(string title, int count)
        {
            Title.text = title;

            // The container is hidden for a count of zero or less and shown otherwise.
            Container.SetActive(count > 0);
        }

        RectTransform IOfficerCategoryPresenter.ContainerGrid => _containerGrid;

        /// <summary>
        /// Before Awake runs, ContainerGrid returns null.
        /// </summary>
        void Awake()
        {
            _containerGrid = Container.GetComponent<RectTransform>();
        }        
    }
}
