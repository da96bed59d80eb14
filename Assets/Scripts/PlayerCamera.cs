/*
 * Moves a 2D orthographic camera after a target, keeping it within a disc around the current world
 * region and easing toward the target position in FixedUpdate. LateUpdate checks player momentum
 * and combat to start a zoom coroutine. That coroutine widens or restores the orthographic size of
 * this camera and CameraTwo, and scales the skybox and particles with it. The _zooming and
 * _zoomedOut flags stop a second zoom from starting while one is running or already done. Shaking
 * sets a random offset that FixedUpdate adds to the eased position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using UniRx;
using UnityEngine;
using Zenject;

public class PlayerCamera : MonoBehaviour
{
    public Transform Skybox;
    public Transform Particles;
    public Transform target;
    Camera camera;
    public Camera CameraTwo;
    float zoomMin;
    float zoom;
    public float ZoomSpeed = 1f;
    public float LerpSpeed = 3f;
    public bool PunchOut;
    private List<IEnumerator> _zoomoutCoroutines = new List<IEnumerator>();
    private List<IEnumerator> _zoominCoroutines = new List<IEnumerator>();
    private bool _zoomedOut;
    private bool _zooming;
    private Transform _trans;
    public Animator _animator;
    private Vector3 _cameraShakeOffset;
    [Inject] private ILocomotiveService _playerController;
    [Inject] private ICharacterUpdateHandler _characterUpdateHandler;
    [Inject] private IConfiguration _configuration;
    [Inject] private ICharacterService _characterService;
    [Inject] private IWorldDataRepository _worldDataRepository;
    [Inject] private IGameState _gameState;

    // Use this for initialization
    void Awake()
    {
        _trans = GetComponent<Transform>();
    }

    void OnDisable()
    {
        // Clears the busy flag so LateUpdate can start a zoom again once the component is
        // re-enabled.
        _zooming = false;
    }

    void Start()
    {
        camera = GetComponent<Camera>();
        zoom = _configuration.MinZoom;
        camera.orthographicSize = zoom;
        CameraTwo.orthographicSize = zoom;
    }

    /// <summary>
    /// The camera moves freely within the region radius plus CameraClampDistance of the region
    /// centre. Beyond that, the offset is cut to that length along the same direction. For example,
    /// with radius 20 and clamp distance 5, a target 30 units out leaves the camera 25 units out. z
    /// is fixed at -10.
    /// </summary>
    Vector3 clampPosition(Vector2 pos)
    {
        Vector3 clamped = pos;
        var region = _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion();
        var regionData = _worldDataRepository.GetRegion(region);
        var offset = pos - regionData.Position;
        var clampDistance = regionData.Radius + _configuration.CameraClampDistance;

        if(offset.sqrMagnitude > clampDistance * clampDistance)
        {
            offset = Vector2.ClampMagnitude(offset, clampDistance);
            clamped = regionData.Position + offset;
        }
        clamped.z = -10;
        return clamped;
    }

    void FixedUpdate()
    {
        var position = clampPosition(target.position);
        position.z = -10;

        // This is the fraction of the remaining gap closed per physics step. With a step of 0.02
        // and LerpSpeed 3, the camera closes 6% of the gap each step. The clamp stops large values
        // from overshooting.
        var amount = Time.fixedDeltaTime * LerpSpeed;
        amount = Mathf.Clamp(amount, 0f, 1f);
        position = Vector3.Lerp(transform.position, position, amount) + _cameraShakeOffset;
        _trans.position = position;
        _trans.rotation = Quaternion.identity;
    }

    void LateUpdate()
    {
        if (_playerController.PlayerMomentum == PlayerMomentum.Fast || _playerController.PlayerActor.InCombat)
        {
            if (!_zoomedOut && !_zooming && !_gameState.GamePaused.Value)
            {
                // The zoomed-out size is MinZoom times (1 + PunchoutIncrease). For example,
                // MinZoom 5 with an increase of 0.4 gives 7.
                StartCoroutine(ChangeZoom(_configuration.MinZoom +
                                          _configuration.MinZoom *
                                          _configuration.PunchoutIncrease, true));
            }
        }

        // The camera zooms back only when it is neither fast nor in combat, so either condition
        // alone keeps it zoomed out.
        if (_playerController.PlayerMomentum != PlayerMomentum.Fast &&
            !_playerController.PlayerActor.InCombat &&
            _zoomedOut && !_zooming && !_gameState.GamePaused.Value)
        {
            StartCoroutine(ChangeZoom(_configuration.MinZoom, false));
        }

        if (_animator != null)
        {
            _animator.SetInteger("TerrorState", _characterUpdateHandler.GetTerrorState());
        }

        // The zoom value is applied to both cameras every frame, while the coroutine only changes
        // the field, so the two sizes always match.
        camera.orthographicSize = zoom;
        CameraTwo.orthographicSize = zoom;
        _trans.rotation = Quaternion.identity;
    }

    IEnumerator ChangeZoom(float targetZoom, bool zoomingOut)
    {
        _zooming = true;
        var curTime = 0f;
        var startZoom = zoom;

        var skyboxZoom = Skybox.localScale;
        var skyboxDefault = new Vector3(1, 1, 1);

        // ZoomSpeed is the zoom's duration in seconds, not a rate. Time advances only while the
        // game is unpaused, so pausing freezes the zoom partway. The skybox lerps from its
        // starting scale toward 1 or 1 + PunchoutIncrease per axis, and the particles copy it.
        while (curTime < ZoomSpeed)
        {
            if (!_gameState.GamePaused.Value)
            {
                curTime += Time.deltaTime;
                zoom = Mathf.Lerp(startZoom, targetZoom, curTime / ZoomSpeed);

                Vector3 scale = Vector3.Lerp(skyboxZoom,
                    zoomingOut ? skyboxDefault + skyboxDefault * _configuration.PunchoutIncrease : skyboxDefault,
                    curTime / ZoomSpeed);
                Particles.localScale = scale;
                Skybox.localScale = scale;
            }
            yield return null;
        }

        // The flags change only after the full duration, which keeps LateUpdate from restarting
        // the zoom midway.
        _zoomedOut = zoomingOut;
        _zooming = false;
    }

    public void ShakeCamera(float strength, float duration)
    {
        // Runs the shake as a UniRx observable. The subscription is not kept, so a shake cannot be
        // cancelled from here.
        Observable.FromCoroutine(() => ProcessCameraShake(strength, duration), false).Subscribe();
    }

    private IEnumerator ProcessCameraShake(float strength, float duration)
    {
        var curTime = 0f;
        while (curTime < duration)
        {
            curTime += Time.fixedDeltaTime;
            _cameraShakeOffset = new Vector3(UnityEngine.Random.Range(-strength, strength),
                UnityEngine.Random.Range(-strength, strength));

            yield return null;
        }

        _cameraShakeOffset = Vector3.zero;
    }

    /// <summary>
    /// LateUpdate overwrites this value every frame from the update handler whenever an animator is
    /// assigned.
    /// </summary>
    public void SetTerrorState(int terrorState)
    {
        _animator.SetInteger("TerrorState", terrorState);
    }
}
