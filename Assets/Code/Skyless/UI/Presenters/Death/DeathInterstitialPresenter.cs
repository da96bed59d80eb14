/*
 * Sets the interstitial's title and exposes its footer button and its left and right containers
 * through the interface. Callers can then place child views in them without touching the concrete
 * fields.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Death
{
    public class DeathInterstitialPresenter : Presenter, IDeathInterstitialPresenter
    {
        public Candlelight.UI.HyperText Title;
        public RectTransform FooterButton;
        public RectTransform LeftContainer, RightContainer;

        RectTransform IDeathInterstitialPresenter.FooterButton => FooterButton;
        RectTransform IDeathInterstitialPresenter.LeftContainer => LeftContainer;
        RectTransform IDeathInterstitialPresenter.RightContainer => RightContainer;

        /// <summary>
        /// Only the title is set here. Filling the containers is left to callers.
        /// </summary>
        public void Init(string title)
        {
            Title.text = title;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Death/DeathInterstitial";
    }
}
