/*
 * Facet choice row: initialised from a BranchPresentation, three icon names and a sprite provider.
 * It exposes a ViewFacet observable, a settable button, selection and on-screen state, a HyperText
 * name, and its concrete AvailableFacetPresenter as Base.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Candlelight.UI;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using System;
using Skyless.Assets.Code.Skyless.UI.Providers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IAvailableFacetPresenter : IPresenter
    {
        void Init(BranchPresentation branchPresentation, string primaryIcon, string secondaryIcon, string thirdIcon,
            IWellKnownSpriteProvider spriteProvider);

        void OnScreenCheck();

        /// <summary>
        /// An observable of UniRx Unit, for subscribers that react when the facet is to be viewed.
        /// </summary>
        System.IObservable<Unit> ViewFacet { get; }

        Button Button { get; set; }
        bool CurrentlySelected { get; }
        bool OnScreen { get; }
        HyperText Name { get; }
        /// <summary>
        /// Gives the concrete type, which matches the List of AvailableFacetPresenter that
        /// ICharacterProgressionPresenter.StorePresenters passes to its callback.
        /// </summary>
        AvailableFacetPresenter Base { get; }
    }
}
