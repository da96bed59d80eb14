/*
 * Shows a titled page of tutorial tips with footer and tip containers that callers can read or
 * replace through the interface. Init sets the title. It also stores the back callback and hands
 * the same callback to the runtime input handler, so the back input and BackFromControls both run
 * one action.
 */
using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public class TutorialViewAllPresenter : Presenter, ITutorialViewAllPresenter
    {
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private IPreferencesService _preferencesService;

        /// <summary>
        /// Null until Init is called; BackFromControls depends on it.
        /// </summary>
        private Action _backAction;
        public HyperText Title;
        public RectTransform FooterContainer;
        public RectTransform TipContainer;

        /// <summary>
        /// These explicit interface members have setters, so code holding only the interface can
        /// swap the containers this view uses.
        /// </summary>
        RectTransform ITutorialViewAllPresenter.FooterContainer
        {
            get => FooterContainer;
            set => FooterContainer = value;
        }

        RectTransform ITutorialViewAllPresenter.TipContainer
        {
            get => TipContainer;
            set => TipContainer = value;
        }


        public void Init(string title, Action backFromControls)
        {
            Title.text = title;

            _backAction = backFromControls;
            // Registers the same callback with the input handler, so a hardware back press behaves
            // like calling BackFromControls.
            _runtimeInputHandler.SetBackAction(backFromControls);
        }

        public void BackFromControls()
        {
            // Throws if Init has not supplied a callback.
            _backAction.Invoke();
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Tutorial/TutorialViewAll";
    }
}
