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
    // starts the game state afresh (as the death and legacy paths do: so what the last session left, ReturningToTitleScreen
    // after Return To Title or a pause, ends with it; the services built with the bindings, the character update handler's
    // clock among them, keep what they subscribed to when built), hands the title screen controller the death screen (for a
    // save waiting on the death choices) and the saves' snippets, and loads the content repositories when a game is chosen.
    public class TitleScreen : MonoBehaviour
    {
        public GameObject AlphaNotesGO;

        private ITitleScreenController _titleScreenController;
        private ICharacterRepository _characterRepository;
        private IRepositoryManager _repositoryManager;

        private IEnumerator Start()
        {
            SceneContext context;
            // Checks once a frame until a SceneContext exists. There is no timeout, so without one
            // this waits forever.
            while ((context = FindObjectOfType<SceneContext>()) == null)
            {
                yield return null;
            }

            _titleScreenController = context.Container.Resolve<ITitleScreenController>();
            _characterRepository = context.Container.Resolve<ICharacterRepository>();
            _repositoryManager = context.Container.Resolve<IRepositoryManager>();
            var gameState = context.Container.Resolve<IGameState>();
            // The flag is set after the reset, so it lands on the fresh state.
            gameState.InitGameStateReactiveProperties();
            gameState.TitleScreen = true;

            // The death controller is handed over before InitTitleScreen, which may need it for a
            // save waiting on the death choices.
            _titleScreenController.StoreDeathControllerReference(context.Container.Resolve<IDeathInterstitialController>());
            _titleScreenController.InitTitleScreen(_characterRepository.EnsurePresenceOfSnippets(), this);
        }

        /// <summary>
        /// The repositories load only when a game is chosen; actionOnLoad goes to the repository
        /// manager.
        /// </summary>
        public void LoadRepos(Action actionOnLoad)
        {
            _repositoryManager.Initialise(actionOnLoad);
        }
    }
}
