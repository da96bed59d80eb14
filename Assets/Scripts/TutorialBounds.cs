/*
 * Keeps the player inside a circle around this object during the tutorial, fires a storylet event
 * when they leave it, and draws the radii in the editor.
 */
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

public class TutorialBounds : MonoBehaviour
{

    public bool ShowBoundsInEditor;

    [Inject] private ILocomotiveService _player;
    [Inject] private IGameState _gameState;
    [Inject] private IStoryletController _storyletController;
    [Inject] private IConfiguration _configuration;


    void Start()
    {

    }

    void Update()
    {
        if (_gameState.Fading || _gameState.InWarpAnimation)
        {
            return;
        }

        if (_player.PlayerTransform != null)
        {
            // Compares squared 2D distances, ignoring z, so no square root is needed.
            if (((Vector2)(_player.PlayerTransform.position - transform.position)).sqrMagnitude >
                _configuration.TutorialStoryletRadius * _configuration.TutorialStoryletRadius)
            {
                // Skipped while the game is paused; otherwise this fires on every frame the player
                // stays outside.
                if (!_gameState.GamePaused.Value)
                {
                    _storyletController.GoToDiscoveryMustEvent(305676);
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (!Application.isPlaying && ShowBoundsInEditor)
        {
            // Outside play mode nothing is injected, so the configuration asset is loaded from
            // Resources directly.
            var s = Resources.Load<Configuration>("Configuration/Skyless Configuration");
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, s.TutorialStoryletRadius);

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, s.TutorialReturnRadius);
        }
    }
}
