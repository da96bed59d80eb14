/*
 * Sets up a presenter from one BranchPresentation. Initialize takes the branch and SetupTooltip
 * takes a plain string. Callers then read ChooseFacet and two RectTransform containers, and can
 * swap the Button from outside.
 */
using System;
using UnityEngine;
using Candlelight.UI;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using TMPro;
using UnityEngine.Events;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IFacetTwistPresenter : Interfaces.IPresenter
    {
        void Initialize(BranchPresentation item);
        void SetupTooltip(string tooltip);
        /// <summary>
        /// A UniRx stream of Unit, so an emission carries no data. A subscriber needs its own
        /// reference to the branch it concerns.
        /// </summary>
        IObservable<Unit> ChooseFacet { get; }
        RectTransform HighwayEffectsContainer { get; }
        RectTransform RequirementContainer { get; }
        Button Button { get; set; }
    }    
}
