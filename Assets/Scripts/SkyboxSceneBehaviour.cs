/*
 * Registers a skybox with the skybox controller and, once the player has been placed, captures the
 * main camera and initialises the parallax layers below it. While FollowZoom is set, it scales
 * itself every frame with the camera's orthographic size.
 */
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using System.Collections;
using UnityEngine;
using Zenject;
using Skyless.Assets.Code.Skyless.Game.Config;

public class SkyboxSceneBehaviour : MonoBehaviour
{
    [Inject] private ICharacterService _characterService;
    [Inject] private IGameState _gameState;
    [Inject] private ISkyboxController _skyboxController;
    [Inject] private IConfiguration _configuration;

    private Camera camera;

    public bool FollowZoom;

    public void Start()
    {
        // In playtest mode Setup is not run here.
        if(!_gameState.PlayTestMode)
            Setup();
    }

    public void Setup()
    {
        _skyboxController.LoadedSkybox(this);
        StartCoroutine(WaitForPlayer());
    }

    public void Update()
    {
        if(FollowZoom)
            if(camera != null)
            {
                // Scale is the zoom relative to the minimum. For example, an orthographic size of
                // 30 with MinZoom 15 gives a scale of 2. Until WaitForPlayer has stored the
                // camera, nothing is scaled.
                float scale = camera.orthographicSize/ _configuration.MinZoom;
                transform.localScale = Vector3.one * scale;
                
            }
    }

    IEnumerator WaitForPlayer()
    {
        // Waits one frame at a time until the character is placed, and only then reads Camera.main
        // and positions the parallax layers.
        while(_characterService.CurrentCharacter.PlayerAwaitingPlacement)
        {
            yield return null;
        }
        camera = Camera.main;
        GetComponentsInChildren<ParallaxLayer>().ForEach(x => x.InitPosition());
    }

}
