/*
 * Lists the child branches of a character creation event as choice entries and records which
 * branch the player picks. Initialise replaces any earlier entries and builds one choice presenter
 * per child branch. Each entry is wired to set BranchId, update the affiliation icon, and forward
 * the choice with the parent branch id to the supplied callback. HandleActivation sets the initial
 * focus, and OnEnable refreshes the shared panel description from the stored title and
 * description. SetSelectedTwist marks one entry as chosen and deselects the rest, while Random
 * picks a branch id without touching the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterHistoryPresenter : Presenter, ICharacterHistoryPresenter
    {
        [Inject] private readonly IPresenterFactory<ICharacterChoicePresenter> _choiceFactory;
        [Inject] private readonly IRandomUtility _randomUtility;
        [Inject] private readonly IRuntimeInputHandler _runtimeInputHandler;

        public RectTransform ViewPortContent;

        /// <summary>
        /// BranchId is null until a branch is chosen or Random runs, and Initialise resets it to
        /// null.
        /// </summary>
        public int? BranchId { get; private set; }

        private readonly List<ICharacterChoicePresenter> _childPresenters = new List<ICharacterChoicePresenter>();
        /// <summary>
        /// Child branches are keyed by Id; a duplicate Id makes Dictionary.Add throw during
        /// Initialise.
        /// </summary>
        private readonly Dictionary<int, BranchPresentation> _branches = new Dictionary<int, BranchPresentation>();
        private GameObject _firstSelected;
        private string _title = string.Empty;
        private string _description = string.Empty;
        private ICharacterCreationPresenter _creationPresenter;
        private string _panelDescription;
        private List<ICharacterChoicePresenter> _choicePresenters;
        private ICharacterChoicePresenter _choice;
        
        private Action<ICharacterChoicePresenter, BranchPresentation, int> _choiceAction;

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterHistory";

        // Keep the panel description updated.
        private void OnEnable()
        {
            // Before the first Initialise there is no creation presenter to write the description
            // to.
            if (_creationPresenter != null)
            {
                // The title and description are separated by a blank line.
                _creationPresenter.PanelDescription.text = $"{_title}\n\n{_description}";
            }
        }
        
        public void Initialise(EventPresentation branchPresentation, 
            Action<ICharacterChoicePresenter, BranchPresentation, int> onChooseBranch, 
            string title, string description,
            ICharacterCreationPresenter creationPres, string panelDesc)
        {
            _choiceAction = onChooseBranch;
            _choicePresenters = new List<ICharacterChoicePresenter>();
            _title = title;
            _description = description;
            _creationPresenter = creationPres;
            _panelDescription = panelDesc;
            
            BranchId = null;
            // Entries from a previous call are destroyed before new ones are created.
            _childPresenters.ForEach(x => x.Destroy());
            _branches.Clear();

            var selectFirst = true;
            
            foreach (var b in branchPresentation.ChildBranches)
            {
                // The lambda captures this per-iteration copy so that each entry reports its own
                // branch.
                var currentBranch = b;
                var choicePresenter = _choiceFactory.Create(ViewPortContent, string.Empty);
                _childPresenters.Add(choicePresenter);
                _branches.Add(b.Id, b);

                choicePresenter.Initialize(b, b.Description, () =>
                {
                    BranchId = currentBranch.Id;
                    OnChooseBranch(choicePresenter, currentBranch, branchPresentation.ParentBranch.Id);
                }, _creationPresenter.ReturnIcon(b.Description), true, false);
                _choicePresenters.Add(choicePresenter);
                // Only the first entry created is remembered for initial focus.
                if (selectFirst)
                {
                    _firstSelected = choicePresenter.Trans.gameObject;
                    selectFirst = false;
                }
            }
        }

        private void OnChooseBranch(ICharacterChoicePresenter choicePres, BranchPresentation currBranch, int id)
        {
            // The chosen entry's icon is copied to the affiliation display before the callback
            // runs.
            _creationPresenter.AffiliationChoice.SetIcon(choicePres.ReturnIcon());
            _choiceAction.Invoke(choicePres, currBranch, id);
        }
        public override void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
        {
            // Focus goes to the first entry, or to the random button when no entry has been
            // remembered.
            if (_firstSelected != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelected);
            }
            else
            {
                _runtimeInputHandler.SetFirstSelected(randomBtn.gameObject);
            }

            // A null creation presenter means Initialise has not run, so a prompt is shown instead
            // of branch text.
            if (_creationPresenter == null)
            {
                charPres.PanelDescription.text = "First, choose your origin.";
            }
        }

        public void Random()
        {
            // Random picks only from the stored branch Ids; no entry is highlighted and the choice
            // callback is not invoked.
            BranchId = _randomUtility.RandomTake(_branches.Keys.ToList());
        }

        public void UpdateTitleAndDescription(string title, string description)
        {
            _title = title;
            _description = description;
        }

        public void SetSelectedTwist(ICharacterChoicePresenter choicePres)
        {
            _choice = choicePres;

            _choice.SelectedChoice();
            _choice.FinishAnimation();
            _choice.RemoveHighlight();
            // Entries are compared by reference, so every entry other than the chosen one is
            // deselected.
            foreach (var choicePresenter in _choicePresenters.Where(x => x != _choice))
            {
                choicePresenter.Deselect();
            }
        }
    }
}
