/*
 * Initialise builds one presenter per stage under the creation presenter's viewport. It wires each
 * stage's selection callback to a field here, so the chosen origin, history and ambition branches
 * live in this controller rather than in the views. Choosing an origin clears the history and
 * rebuilds the history stage from that origin's default event, so a history always belongs to the
 * current origin. The Random button reuses the same callbacks by clicking the picked choice. The
 * presenter's interactable check tests the same state that Finish reads without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Game.Data;
using TMPro;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    // Captain's making: opens the character creation panel in the Creation layer with its stages (origin, history, ambition,
    // face and name, summary) and Back / Random / Continue; "Start Game" applies the chosen origin and history (the origins
    // event's branch and twist branch), the ambition branch's result, the name and title to the captain (the legacy character,
    // the tutorial's captain, or a new one), makes it current, closes the panel and hands on to the caller's end action.
    public class CharacterCreationController : Controller, ICharacterCreationController
    {
        /// <summary>
        /// The child branches of this event are the origins, and each origin branch's default event
        /// holds that origin's history choices.
        /// </summary>
        public const int ORIGINS_EVENT_ID = 300300;
        /// <summary>
        /// The child branches of this event are the ambitions; Finish bestows the chosen branch's
        /// default event quality effects on the captain.
        /// </summary>
        public const int AMBITIONS_EVENT_ID = 300400;

        private readonly IPresenterFactory<ICharacterCreationPresenter> _characterCreationPresenterFactory;
        private readonly IPresenterFactory<ICaptainsMakingPresenter> _makingFactory;
        private readonly IPresenterFactory<ICharacterHistoryPresenter> _historyFactory;
        private readonly IPresenterFactory<ICharacterAmbitionPresenter> _ambitionFactory;
        private readonly IPresenterFactory<ICharacterFacePresenter> _faceFactory;
        private readonly IPresenterFactory<ICharacterFinalPresenter> _finalFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IStoryletService _storyletService;
        private readonly ICharacterService _characterService;
        private readonly IEventRepository _eventRepository;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IStoryFormatter _storyFormatter;

        /// <summary>
        /// Title names and their levels, passed to the face stage; Finish sets the AddressedAs
        /// quality to whatever TitleLevel the face stage reports.
        /// </summary>
        private readonly Dictionary<string, int> _titles = new Dictionary<string, int> { { "Captain", 1 }, { "Mister", 2 }, { "Miss", 3 }, { "Mx", 4 } };

        private ICharacterCreationPresenter _presenter;
        private ICaptainsMakingPresenter _making;
        private ICharacterHistoryPresenter _history;
        private ICharacterAmbitionPresenter _ambition;
        private ICharacterFacePresenter _face;
        private ICharacterFinalPresenter _final;
        /// <summary>
        /// Created lazily by FooterButton, then destroyed and nulled in Finish.
        /// </summary>
        private List<IMenuButtonPresenter> _footerButtons;
        /// <summary>
        /// Choices made so far, where null means not yet chosen. Finish reads their Ids without
        /// checks, so it must only run once all three are set; the predicate given to the presenter
        /// in Initialise tests exactly that.
        /// </summary>
        private BranchPresentation _origin, _historyBranch, _ambitionBranch;
        /// <summary>
        /// The captain being made; the ambition and history events are presented against it.
        /// </summary>
        private SkylessCharacter _captain;
        private Action _endAction;

        public CharacterCreationController(IPresenterFactory<ICharacterCreationPresenter> characterCreationPresenterFactory,
            IPresenterFactory<ICaptainsMakingPresenter> makingFactory, IPresenterFactory<ICharacterHistoryPresenter> historyFactory,
            IPresenterFactory<ICharacterAmbitionPresenter> ambitionFactory, IPresenterFactory<ICharacterFacePresenter> faceFactory,
            IPresenterFactory<ICharacterFinalPresenter> finalFactory, IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            IStoryletService storyletService, ICharacterService characterService, IEventRepository eventRepository,
            IWellKnownQualityProvider wellKnownQualityProvider, IStoryFormatter storyFormatter)
        {
            _characterCreationPresenterFactory = characterCreationPresenterFactory;
            _makingFactory = makingFactory;
            _historyFactory = historyFactory;
            _ambitionFactory = ambitionFactory;
            _faceFactory = faceFactory;
            _finalFactory = finalFactory;
            _buttonFactory = buttonFactory;
            _storyletService = storyletService;
            _characterService = characterService;
            _eventRepository = eventRepository;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _storyFormatter = storyFormatter;
        }

        public void Initialise(SkylessCharacter legacyCharacter, Action endAction, bool legacyMode, SkylessCharacter tutorialCharacter)
        {
            _endAction = endAction;
            // A legacy character takes precedence over the tutorial's, and a new captain is
            // created only when both are null; it is made current straight away, and Finish makes
            // it current again.
            _captain = legacyCharacter ?? tutorialCharacter ?? _characterService.CreateCharacter("New Captain", legacyMode, false);
            _characterService.SetCurrentCharacter(_captain);
            // Clears choices left from an earlier run of this controller, so the Continue check
            // starts out false.
            _origin = _historyBranch = _ambitionBranch = null;

            // Opens in the Director's Creation layer; every stage and footer button below is
            // created in this presenter's viewport or footer bar, so this must come first.
            _presenter = _characterCreationPresenterFactory.Create(Director.Creation);
            _presenter.SetupButtonList();

            _making = _makingFactory.Create(_presenter.ViewportContent);
            _making.Init(_presenter, "First, choose your origin.");
            // Each origin becomes a choice whose click calls ChooseOrigin.
            _storyletService.GetCharacterOrigins(ORIGINS_EVENT_ID).ForEach(x => _making.AddChoice(x, ChooseOrigin));
            _presenter.AddPanel(_making, CharacterCreationStage.Making);

            _history = _historyFactory.Create(_presenter.ViewportContent);
            // The history stage is only filled later, by ChooseOrigin, because its choices depend
            // on the origin.
            _presenter.AddPanel(_history, CharacterCreationStage.History);

            _ambition = _ambitionFactory.Create(_presenter.ViewportContent);
            // The ambition choices come from the ambitions event, formatted for the current
            // captain.
            var ambitions = new EventPresentation(_eventRepository.Get(AMBITIONS_EVENT_ID), _captain, _storyFormatter);
            _ambition.Initialise(ambitions, (branch, choice) =>
            {
                _ambitionBranch = branch;
                _ambition.SetSelectedAmbition(choice);
            }, _presenter);
            _presenter.AddPanel(_ambition, CharacterCreationStage.Ambition);

            _face = _faceFactory.Create(_presenter.ViewportContent);
            // The name callback writes the face stage's current name into the text it is given;
            // the stage also receives the presenter's avatar parts and the title table.
            _face.Init(_presenter.Hair, _presenter.Hat, _presenter.Brow, _presenter.Nose, _presenter.Chin, _presenter.Outfit, name => name.text = _face.CharacterName, _titles, _presenter);
            _presenter.AddPanel(_face, CharacterCreationStage.Face);

            _final = _finalFactory.Create(_presenter.ViewportContent);
            // The final stage fills its summary fields through Summarise.
            _final.Init(Summarise, _presenter);
            _presenter.AddPanel(_final, CharacterCreationStage.Final);

            var back = FooterButton("Back", () => _presenter.Back());
            var random = FooterButton("Random", Random);
            // Continue is created without a click action; the subscription below passes all three
            // footer buttons to the presenter's Continue on each click.
            var cont = FooterButton("Continue", null);
            cont.WhenClickButton.Subscribe(x => _presenter.Continue(back, random, cont));
            _presenter.AssignBackAndContinueButton(back, cont, random.Button);
            // The presenter calls Finish at the end. The check sets a button interactable only
            // when origin, history and ambition are chosen and the name is non-empty, so it is
            // false while the name field is blank.
            _presenter.Initialise(Finish, button => button.SetButtonInteractable(_origin != null && _historyBranch != null && _ambitionBranch != null && !string.IsNullOrEmpty(_face.CharacterName)));
        }

        private IMenuButtonPresenter FooterButton(string text, Action onClick)
        {
            // Buttons go in the presenter's footer bar, so _presenter must exist before this is
            // called.
            var button = _buttonFactory.Create(_presenter.FooterBar);
            button.ButtonText = text;
            // A null action leaves the click unsubscribed, for callers that subscribe themselves,
            // as Continue does.
            if (onClick != null)
            {
                button.WhenClickButton.Subscribe(x => onClick());
            }
            if (_footerButtons == null)
            {
                _footerButtons = new List<IMenuButtonPresenter>();
            }
            _footerButtons.Add(button);
            return button;
        }

        private void ChooseOrigin(BranchPresentation origin, ICharacterChoicePresenter choice)
        {
            _origin = origin;
            // History branches belong to a single origin, so a history kept from the previous
            // origin would otherwise pass the Continue check.
            _historyBranch = null;
            _making.SetSelectedBranch(choice);
            // Finds this origin among the origins event's child branches and takes its default
            // event, whose branches are the histories; First throws if the id is not among them.
            var originEvent = _eventRepository.Get(ORIGINS_EVENT_ID).ChildBranches.First(x => x.Id == origin.Id).DefaultEvent;
            // Rebuilds the history stage whenever the origin changes; its callback records the
            // chosen branch and marks the twist as selected.
            _history.Initialise(new EventPresentation(originEvent, _captain, _storyFormatter), (historyChoice, branch, originId) =>
            {
                _historyBranch = branch;
                _history.SetSelectedTwist(historyChoice);
            }, origin.Name, origin.Description, _presenter, "Choose your history.");
        }

        // Random does on the shown stage what its presenter's Random does; a branch so chosen is taken as a click on its choice takes it.
        private void Random()
        {
            // Stages are tested in order and only the first active one acts; when none of the
            // first four is active, the final stage's Random runs.
            if (_making.GetActive())
            {
                _making.Random();
                Choose(_making, _making.BranchId);
            }
            else if (_history.GetActive())
            {
                _history.Random();
                Choose(_history, _history.BranchId);
            }
            else if (_ambition.GetActive())
            {
                _ambition.Random();
                Choose(_ambition, _ambition.BranchId);
            }
            else if (_face.GetActive())
            {
                _face.Random();
                // The face stage has no branch to record, so its name and title are randomised
                // directly.
                _face.RandomNameAndTitle();
            }
            else
            {
                _final.Random();
            }
        }

        private static void Choose(IPresenter stage, int? branchId)
        {
            // Only active children are searched, because GetComponentsInChildren is called without
            // includeInactive; First throws if no choice's branch equals branchId.
            stage.Trans.GetComponentsInChildren<ICharacterChoicePresenter>().First(x => x.ReturnBranch() == branchId).Button.onClick.Invoke();
        }

        private void Summarise(TextMeshProUGUI originTitle, TextMeshProUGUI originDescription, HyperText originDescriptive,
            TextMeshProUGUI historyTitle, TextMeshProUGUI historyDescription, HyperText historyDescriptive,
            TextMeshProUGUI ambitionTitle, TextMeshProUGUI ambitionDescription, HyperText captainsName)
        {
            // A missing choice shows as empty text instead of throwing, so the summary can be
            // drawn before every stage is chosen.
            originTitle.text = _origin != null ? _origin.Name : string.Empty;
            originDescription.text = _origin != null ? _origin.Description : string.Empty;
            historyTitle.text = _historyBranch != null ? _historyBranch.Name : string.Empty;
            historyDescription.text = _historyBranch != null ? _historyBranch.Description : string.Empty;
            ambitionTitle.text = _ambitionBranch != null ? _ambitionBranch.Name : string.Empty;
            ambitionDescription.text = _ambitionBranch != null ? _ambitionBranch.Description : string.Empty;
            captainsName.text = _face != null ? _face.CharacterName : string.Empty;
        }

        private void Finish()
        {
            // The next call takes no character argument, so the captain is made current again
            // before it runs.
            _characterService.SetCurrentCharacter(_captain);
            // Applies the quality effects of the chosen origin and history branch under the
            // origins event.
            _storyletService.ApplyFacetQEffects(ORIGINS_EVENT_ID, _origin.Id, _historyBranch.Id);
            // The ambition's effects come from its branch's default event and are bestowed on the
            // captain directly.
            _eventRepository.Get(AMBITIONS_EVENT_ID).ChildBranches.First(x => x.Id == _ambitionBranch.Id).DefaultEvent.BestowQualityEffects(_captain);
            _captain.Name = _face.CharacterName;
            // When no title level was chosen, the AddressedAs quality is left untouched.
            if (_face.TitleLevel.HasValue)
            {
                _captain.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.AddressedAs(), _face.TitleLevel.Value);
            }

            // Teardown removes the footer buttons, then the presenter's buttons, then the
            // presenter; with _presenter nulled, Initialise must run again before the controller
            // is reused.
            _footerButtons.ForEach(x => x.Destroy());
            _footerButtons = null;
            _presenter.DestroyButtons();
            _presenter.Destroy();
            _presenter = null;
            // The end action runs only after the panel has been destroyed.
            if (_endAction != null)
            {
                _endAction();
            }
        }
    }
}
