/*
 * Progression panel: containers for chosen and available facets, a footer button, settable arrows,
 * a dummy object, initialisation with the quality provider and four stats (irons, mirrors, veils,
 * hearts), stat updates, and destruction of facet objects.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface ICharacterProgressionPresenter : IPresenter
    {
        RectTransform ChosenFacetsContent { get; }
        RectTransform AvailableFacetContent { get; }
        RectTransform FooterButton { get; }

        Button RightArrow { get; set; }
        Button LeftArrow { get; set; }

        GameObject DummyObject { get; }

        void Init(IWellKnownQualityProvider _wellKnownQualityProvider, int irons, int mirrors, int veils, int hearts);

        /// <summary>
        /// Takes the presenters as interfaces, but the callback works on concrete
        /// AvailableFacetPresenter lists, which IAvailableFacetPresenter.Base can supply.
        /// </summary>
        void StorePresenters(List<IAvailableFacetPresenter> presenters,
            System.Action<List<AvailableFacetPresenter>> mapAvailableFacets);

        /// <summary>
        /// Same four stats in the same order as Init.
        /// </summary>
        void UpdateBaseStats(int irons, int mirrors, int veils, int hearts);
        void DestroyFacetObjects(List<GameObject> children);
    }
}
