/*
 * Manages the single on-screen interaction prompt and its optional list of requirement badges.
 * Init creates the prompt presenter under the UI director's interaction root the first time it
 * runs; later calls re-show the existing presenter. Each Init subscription hides the prompt's UI
 * object when the game starts returning to the title screen. Show with possessions destroys the
 * previous badges and builds new ones before showing the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Tooltips
{
    public class InteractionPrompt : IInteractionPrompt
    {
        private readonly IUIDirector _uiDirector;
        private readonly InteractionPromptFactory _interactionFactory;
        private readonly IGameState _gameState;
        private IInteractionPromptPresenter _interaction;
        private readonly IPresenterFactory<IStatusWithWords> _statusFactory;

        /// <summary>
        /// Badges currently displayed; they are replaced in full on each Show call that takes
        /// possessions.
        /// </summary>
        private readonly List<IStatusWithWords> _qualityPresentors = new List<IStatusWithWords>();
        /// <summary>
        /// Collects the title-screen subscriptions made by Init.
        /// </summary>
        private readonly IList<IDisposable> _disposables = new List<IDisposable>();

        public InteractionPrompt(
            IUIDirector uiDirector,
            InteractionPromptFactory interactionFactory,
            IGameState gameState,
            IPresenterFactory<IStatusWithWords> StatusFactory)
        {
            _uiDirector = uiDirector;
            _interactionFactory = interactionFactory;
            _gameState = gameState;
            _statusFactory = StatusFactory;

            // Runs while _interaction is still null, so construction always takes the create
            // branch.
            Init();
        }

        public void Init()
        {
            // A repeat Init reuses the existing presenter instead of building a second one.
            if (_interaction != null)
            {
                ShowInteractionPromptUIObject();
            }
            else
            {
                _interaction = _interactionFactory.Create(_uiDirector.Interaction);
            }

            // Where(x => x) drops false values, so only the switch into returning to the title
            // screen hides the prompt.
            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(
                y =>
                {
                    HideInteractionPromptUIObject();
                }));
        }

        public void Show(string content)
        {
            _interaction.Show(content, false);
        }

        public void Hide()
        {
            _interaction.Hide();
        }

        public void HideInteractionPromptUIObject()
        {
            _interaction.HideInteractionUIObject();
        }

        public void ShowInteractionPromptUIObject()
        {
            _interaction.ShowInteractionUIObject();
        }

        public void Show(string content, List<PossessionPresentation> possessionPresentations)
        {
            // Old badges are destroyed and the list is cleared first, so an empty possession list
            // leaves no badges behind.
            foreach (var status in _qualityPresentors)
            {
                status.Destroy();
            }
            _qualityPresentors.Clear();

            foreach (var presentation in possessionPresentations)
            {
                // Each badge is parented under the prompt's requirement root and starts with empty
                // text before Setup fills it.
                var status = _statusFactory.Create(_interaction.RequirementRoot(), string.Empty);
                _qualityPresentors.Add(status);
                status.Setup(presentation, false);
            }

            // The second argument is true only when at least one badge was built.
            _interaction.Show(content, possessionPresentations.Count != 0);
        }

        public void SetLocked(bool locked)
        {
            _interaction.SetLocked(locked);
        }

        public void UpdateText(string text)
        {
            // Guards against a call made before a presenter exists; the other members assume one
            // does.
            if (_interaction != null)
            {
                _interaction.SetText(text);
            }
        }
    }
}
