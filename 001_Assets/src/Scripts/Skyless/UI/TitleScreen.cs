using System;
using System.Collections;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI
{
    // The behaviour of the "Title Screen" scene: once the "UI" scene (loaded by Startup) has installed the game's bindings,
    // hands the saves' snippets to the title screen controller, and loads the content repositories when a game is chosen.
    public class TitleScreen : MonoBehaviour
    {
        public GameObject AlphaNotesGO;

        private ITitleScreenController _titleScreenController;
        private ICharacterRepository _characterRepository;
        private IRepositoryManager _repositoryManager;

        private IEnumerator Start()
        {
            SceneContext context;
            while ((context = FindObjectOfType<SceneContext>()) == null)
            {
                yield return null;
            }

            _titleScreenController = context.Container.Resolve<ITitleScreenController>();
            _characterRepository = context.Container.Resolve<ICharacterRepository>();
            _repositoryManager = context.Container.Resolve<IRepositoryManager>();
            context.Container.Resolve<IGameState>().TitleScreen = true;

            _titleScreenController.InitTitleScreen(_characterRepository.EnsurePresenceOfSnippets(), this);
        }

        public void LoadRepos(Action actionOnLoad)
        {
            _repositoryManager.Initialise(actionOnLoad);
        }
    }
}
