using System;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    // Captain's making: opens the character creation panel in the Creation layer; once it is finished, closes it and
    // hands on to the caller's end action (a new game from the title screen, or the return from the tutorial's end).
    // The stage panels (origin, history, ambition, face, name) are not added yet.
    public class CharacterCreationController : Controller, ICharacterCreationController
    {
        private readonly IPresenterFactory<ICharacterCreationPresenter> _characterCreationPresenterFactory;

        private ICharacterCreationPresenter _presenter;
        private Action _endAction;

        public CharacterCreationController(IPresenterFactory<ICharacterCreationPresenter> characterCreationPresenterFactory)
        {
            _characterCreationPresenterFactory = characterCreationPresenterFactory;
        }

        public void Initialise(SkylessCharacter legacyCharacter, Action endAction, bool legacyMode, SkylessCharacter tutorialCharacter)
        {
            _endAction = endAction;

            _presenter = _characterCreationPresenterFactory.Create(Director.Creation);
            _presenter.SetupButtonList();
            _presenter.Initialise(Finish, button => button.SetButtonInteractable(true));
        }

        private void Finish()
        {
            _presenter.DestroyButtons();
            _presenter.Destroy();
            _presenter = null;
            if (_endAction != null)
            {
                _endAction();
            }
        }
    }
}
