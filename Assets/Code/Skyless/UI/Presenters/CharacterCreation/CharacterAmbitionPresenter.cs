/*
 * Builds the ambition step of character creation: for each child branch of an ambition event it
 * creates a choice presenter under ViewportContent, fills it with the branch text plus its default
 * event's description, and records the branch by id. Clicking a choice stores its id in BranchId,
 * copies its icon to the creation presenter's origin choice and forwards to the callback given to
 * Initialise. SetSelectedAmbition then styles the chosen entry and clears the rest, while Random
 * picks an id from the recorded branches. Initialise must run before HandleActivation or a click
 * use the creation presenter.
 */
using System;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using System.Linq;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterAmbitionPresenter : Presenter, ICharacterAmbitionPresenter
    {
        [Inject] private readonly IPresenterFactory<ICharacterChoicePresenter> _choiceFactory;
        [Inject] private readonly IRandomUtility _randomUtility;
        [Inject] private readonly IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private readonly IEventRepository _eventRepository;

        private GameObject _firstSelection;
        public Transform ViewportContent;

        private List<ICharacterChoicePresenter> _choicePresenters;
        private ICharacterCreationPresenter _creationPresenter;
        private ICharacterChoicePresenter _choice;

        public int? BranchId { get; private set; }

        private string _title = "Choose an ambition.";
        private string _description = "What does winning mean to you?";

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterAmbition";

        private Action<BranchPresentation, ICharacterChoicePresenter> _choiceAction;

        /// <summary>
        /// Keyed by branch id; Initialise clears it first, and Dictionary.Add throws if two child
        /// branches share an id.
        /// </summary>
        private readonly Dictionary<int, BranchPresentation> _branches = new Dictionary<int, BranchPresentation>();

        void OnEnable()
        {
            // Null until Initialise runs, so an enable before initialisation leaves the panel text
            // alone; later enables restore this step's title and prompt.
            if (_creationPresenter != null)
            {
                _creationPresenter.PanelDescription.text = _title + "\n\n" + _description;
            }
        }
        public void Initialise(EventPresentation ambitionEvent, Action<BranchPresentation, ICharacterChoicePresenter> onClick, ICharacterCreationPresenter creationPres)
        {
            _choicePresenters = new List<ICharacterChoicePresenter>();
            _choiceAction = onClick;
            _creationPresenter = creationPres;

            _branches.Clear();

            var setInitial = true;
            foreach (var childBranch in ambitionEvent.ChildBranches)
            {
                _branches.Add(childBranch.Id, childBranch);

                var choicePresenter = _choiceFactory.Create(ViewportContent);
                _choicePresenters.Add(choicePresenter);
                // Per-iteration local captured by the click closure below together with
                // choicePresenter, so each entry reports its own branch.
                var currentBranch = childBranch;

                string description = string.Empty;
                description = childBranch.Description;
                // Looks the same event up in the repository and finds the matching branch by id;
                // if none is found, or it has no default event, the entry shows only the branch's
                // own description.
                var branch = _eventRepository.Get(ambitionEvent.Id).ChildBranches.FirstOrDefault(x => x.Id == childBranch.Id);
                if (branch != null)
                {
                    var ambition = branch.DefaultEvent;
                    if (ambition != null)
                    {
                        string historyHelptext = ambition.Description;
                        // Square brackets become opening and closing descriptive style tags, e.g.
                        // "Gain [Renown]" becomes "Gain <style=\"descriptive\">Renown</style>";
                        // the choice presenter splits on the opening tag to move this text into
                        // its help line.
                        historyHelptext = historyHelptext.Replace("[", "<style=\"descriptive\">");
                        historyHelptext = historyHelptext.Replace("]", "</style>");
                        description += "\n" + historyHelptext;
                    }
                }

                // history is false so the branch name appears in the subtitle, and
                // ambitionOverride is true so every entry stays clickable even when its branch is
                // locked.
                choicePresenter.Initialize(childBranch, description, () =>
                {
                    BranchId = currentBranch.Id;
                    OnChoice(currentBranch, choicePresenter);
                }, creationPres.ReturnIcon(childBranch.Name), false, true);

                // Only the first created entry is remembered as the initial navigation focus.
                if (setInitial)
                {
                    _firstSelection = choicePresenter.Trans.gameObject;
                    setInitial = false;
                }
            }
        }

        private void OnChoice(BranchPresentation currBranch, ICharacterChoicePresenter choicePres)
        {
            // Mirrors the clicked entry's icon onto the creation presenter's origin slot, then
            // hands the branch and entry to the callback from Initialise.
            _creationPresenter.OriginChoice.SetIcon(choicePres.ReturnIcon());
            _choiceAction(currBranch, choicePres);
        }

        public override void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
        {
            // Falls back to the random button when no entries were created, e.g. for an event with
            // no child branches.
            if (_firstSelection != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelection);
            }
            else
            {
                _runtimeInputHandler.SetFirstSelected(randomBtn.gameObject);
            }

            _creationPresenter.PanelDescription.gameObject.SetActive(true);
        }

        public void SetSelectedAmbition(ICharacterChoicePresenter choicePres)
        {
            _choice = choicePres;
            _choice.SelectedChoice();
            _choice.FinishAnimation();

            _choice.RemoveHighlight();

            // Comparison is by reference, so every other entry created by Initialise loses its
            // glow and selection marker.
            foreach (var otherChoice in _choicePresenters.Where(x => x != _choice))
            {
                otherChoice.Deselect();
            }
        }

        public void Random()
        {
            // Only sets BranchId; unlike a click it neither updates the origin icon nor invokes
            // the callback.
            BranchId = _randomUtility.RandomTake(_branches.Keys.ToList());
        }
    }
}
