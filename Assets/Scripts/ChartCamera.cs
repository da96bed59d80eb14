/*
 * Drives the orthographic chart camera. It renders into a 16:9 render texture shown on a RawImage,
 * pans by mouse drag or by gamepad and keyboard navigation, zooms smoothly from the scroll wheel
 * and buttons, and keeps itself inside a circular region. Update pans and clamps only while no
 * tween is playing, then applies zoom. LateUpdate then highlights a nearby landmark when the mouse
 * is not in use. Start must run before anything reads _camera, because UpdateTex assigns it, and
 * all input is ignored unless the game state reports the chart is open.
 */
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class ChartCamera : MonoBehaviour
{
    #region Static

    /// <summary>
    /// Amount each zoom button press adds to or subtracts from ZoomInput; it is static, so every
    /// chart camera shares it.
    /// </summary>
    public static float ButtonZoom = 1f;

    #endregion
    
    #region Private fields
    
    private Camera _camera;
    /// <summary>
    /// Set in Start from integer division, so an odd height of 1081 gives 540; the orthographic
    /// size is zoomI times this.
    /// </summary>
    private float _zoomBase;
    
    /// <summary>
    /// Smoothed zoom factor; it scales drag movement here and is read by ChartLandmarkObject to
    /// scale markers.
    /// </summary>
    public float zoomI = 1;
    /// <summary>
    /// Raw zoom goal gathered from scroll and buttons, clamped every Update to the configured
    /// minimum and maximum.
    /// </summary>
    public float ZoomInput;
    public float ZoomSpeed = 1;
    private float _zoomTargetI;
    public float LandmarkScalingThreshold = 0.2f;
    
    public float LerpSpeed = 3f;
    
    public ChartController Controller;
    private Transform _trans;
    /// <summary>
    /// Last pointer position in screen pixels; gamepad navigation also nudges it to fake a drag.
    /// </summary>
    private Vector3 dragPos;

    public RawImage TargetRawImage;
    
    /// <summary>
    /// Tested with IsPlaying in Update, so Start seeds it with a zero-length move before any
    /// TweenTo call.
    /// </summary>
    private Tween cameraTween;
    
    private float returnValue;
    
    private bool regionMode;

    /// <summary>
    /// Set once a held pointer moves more than 0.1 pixels; on release it consumes the click so a
    /// drag never selects anything.
    /// </summary>
    private bool dragging;

    [Inject]
    private IUnityTime unityTime;
    [Inject] private IGameState _gameState;
    [Inject] private IPlayerInput _playerInput;
    [Inject]
    IRuntimeInputHandler _runtimeInputHandler;
    [Inject] IConfiguration _configuration;
    private IDisposable _updateDisposable;
    
    /// <summary>
    /// Pixels of fake drag added per unit of navigation velocity.
    /// </summary>
    private const float GAMEPAD_NAV_MODIFIER = 8f;
    /// <summary>
    /// Landmark ControlHighlight last pressed; compared each frame so the same landmark is not
    /// pressed again.
    /// </summary>
    private ChartLandmarkObject _lastChartObj;
    private float _uiHorzNav, _uiVertNav;

    /// <summary>
    /// Circle in the parent's local space that Update clamps the camera's local position into.
    /// </summary>
    private Vector2 _regionCenter;
    private float _regionRadius;
    
    
    /// <summary>
    /// Set when navigation input arrives without an active gamepad; cleared by ControlHighlight
    /// once the cursor is visible again.
    /// </summary>
    public bool UsingKeyboard;
    
    #endregion
    
	// Use this for initialization
	void Awake ()
	{
	    _trans = GetComponent<Transform>();
    }
	
	void Start () {
		// Zero-duration tween so the first IsPlaying check in Update has a finished tween to test.
		cameraTween = transform.DOMove(transform.position, 0);
		// Must come before the orthographicSize assignment below, because UpdateTex is where
		// _camera is fetched.
		UpdateTex();

	    _zoomBase = Screen.height / 2;
	    zoomI = 1;
	    _zoomTargetI = 1;
	    ZoomInput = 1;

	    _camera.orthographicSize = _zoomBase;
        
	    // Gamepad and keyboard navigation reach GamepadControls through this subscription, which
	    // OnDestroy disposes.
	    _updateDisposable = _playerInput.WhenUpdate.Subscribe(GamepadControls);
	    
	    // Seeds dragPos so the first gamepad nudge is measured from the current pointer rather
	    // than the origin.
	    dragPos = Input.mousePosition;

    }

    /// <summary>
    /// Sizes the render texture to the largest 16:9 area that fits the screen. A 2560x1080 screen
    /// (ratio 2.37) gets 1920x1080; a 1280x1024 screen (ratio 1.25) gets 1280x720. It also fetches
    /// _camera and hands the texture to the RawImage.
    /// </summary>
    private void UpdateTex()
    {
        const float textureRatio = 16f / (float)9;
        float screenRatio = (float)Screen.width/Screen.height;

	    Vector2 res = Vector2.zero;

        if(screenRatio > textureRatio)
            res = new Vector2(Screen.height * textureRatio, Screen.height);
        else
            res = new Vector2(Screen.width, Screen.width/textureRatio);
        
        _camera = GetComponent<Camera>();
        _camera.targetTexture = new RenderTexture((int)res.x, (int)res.y, 24);
        TargetRawImage.texture = _camera.targetTexture;
    }
    
    public void TweenTo(Vector3 position){
        // Keeps the camera's own depth so only x and y move.
        position.z = transform.position.z;
        
        // Passing true makes the half-second move run on unscaled time, so it still plays while
        // the time scale is zero.
        cameraTween = transform.DOMove(position, 0.5f).SetUpdate(UpdateType.Normal, true);

    
    }

    /// <summary>
    /// regionPos is in the parent's local space, matching the clamp in Update; it is converted to
    /// world space only for the tween. Without a tween the camera is snapped to the circle's edge
    /// on the next Update.
    /// </summary>
    public void ChangeRegion(Vector3 regionPos, float radius, bool tween)
    {
        _regionCenter = regionPos;
        _regionRadius = radius;

        if (tween)
        {
            TweenTo(transform.parent.TransformPoint(regionPos));
        }
    }

    /// <summary>
    /// A larger ZoomInput means a larger orthographic size, so adding widens the view; Update
    /// clamps the result.
    /// </summary>
    public void ZoomOutButton()
    {
        if (_gameState.InChart)
        {
            ZoomInput += ButtonZoom;
        }

    }

    public void ZoomInButton()
    {
        if (_gameState.InChart)
        {
            ZoomInput -= ButtonZoom;
        }

    }
    
    // Update is called once per frame
	void Update ()
	{
	    if (_gameState.InChart)
	    {
	        // While a tween plays, panning and clamping are skipped so they do not fight it; zoom
	        // still runs.
	        if (cameraTween.IsPlaying() == false)
	        {
	            MouseControls();

	            // Example: centre (0,0), radius 100, camera at (120,160) is 200 away, so it is
	            // pulled back to (60,80) with its z unchanged.
	            if (Vector2.Distance(transform.localPosition, _regionCenter) > _regionRadius)
	            {
	                Vector2 b = (Vector2)transform.localPosition - _regionCenter;
	                b = Vector2.ClampMagnitude(b, _regionRadius);
	                Vector3 t = _regionCenter + b;
	                t.z = transform.localPosition.z;
	                transform.localPosition = t;
	            }
	           
	        }
            // Scrolling up gives positive y and lowers ZoomInput, which zooms in.
            ZoomInput -= Input.mouseScrollDelta.y * ZoomSpeed;
            ZoomInput = Mathf.Clamp(ZoomInput, _configuration.MinChartZoom, _configuration.MaxChartZoom);
            _zoomTargetI = ZoomInput;

            if (ZoomInput == _configuration.MaxChartZoom)
            {
                _zoomTargetI = _configuration.MaxChartZoom;
            }
            
            // Exponential ease on unscaled time: at 60 fps with LerpSpeed 3, each frame closes
            // about 5% of the remaining gap.
            zoomI = Mathf.Lerp(zoomI, _zoomTargetI, unityTime.UnscaledDeltaTime() * LerpSpeed);

            _trans.rotation = Quaternion.identity;
            _camera.orthographicSize = zoomI * _zoomBase;
	    }
	}

    /// <summary>
    /// Runs after every Update this frame, so the highlight uses the camera's final position.
    /// </summary>
    private void LateUpdate()
    {
        if (_gameState.InChart)
        {
            ControlHighlight();
        }
    }

    /// <summary>
    /// Only acts when no UI element is selected. Moving the pointer right gives a negative dif, so
    /// the camera goes left and the map follows the pointer, and multiplying by zoomI keeps that
    /// true at any zoom.
    /// </summary>
    void MouseControls()
	{
	    if (EventSystem.current.currentSelectedGameObject == null)
	    {
	        if (Input.GetMouseButtonDown(0))
	        {
	            dragPos = Input.mousePosition;
	        }
	        else if (Input.GetMouseButton(0))
	        {
	            Vector3 dif = dragPos - Input.mousePosition;

	            if (dif.magnitude > 0.1f)
	            {
	                dragging = true;
	            }

	            transform.position += dif * zoomI;
	            dragPos = Input.mousePosition;	
	        }
	        else if (Input.GetMouseButtonUp(0))
	        {
	            if (dragging)
	            {
	                dragging = false;
	            }
	            else
	            {
	                // Maps the pointer to a 0..1 viewport point on the main camera, then scales it
	                // to this camera's pixel rect so the ray is cast in render-texture pixels.
	                Vector3 screenPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
	            
	                Vector3 vp = screenPos * _camera.pixelRect.size;
                    Ray ray = _camera.ScreenPointToRay(vp);
                    RaycastHit hit;
                    
                    // A landmark hit takes precedence; a region hit first clears every pressed
                    // object through the controller.
                    if (Physics.Raycast(ray, out hit))
                    {
                        ChartLandmarkObject selectedobj = hit.transform.GetComponent<ChartLandmarkObject>();
                        if (selectedobj != null)
                        {
                            selectedobj.Pressed();
                        }
                        else
                        {
                            ChartRegionObject selectedRegion = hit.transform.GetComponent<ChartRegionObject>();
                            if (selectedRegion != null)
                            {
                                if (Controller != null)
                                {
                                    Controller.UnpressAll();
                                }
    
                                selectedRegion.Pressed();
                            }
                        }
                    }
	            }
	           
	        }
	    }
	}
    
	/// <summary>
	/// The condition amounts to a nonzero velocity on either navigation axis. Example: horizontal
	/// velocity 1 with a still pointer puts dragPos 8 pixels right of it, so the camera moves 8
	/// times zoomI to the right, and dragPos is reset to the pointer afterwards.
	/// </summary>
	public void GamepadControls(ControlVelocity controlVelocity)
	{
	    if (!_gameState.InChart)
	    {
	        return;
	    }

        if ((controlVelocity.Velocity > 0f && (controlVelocity.Option == ControlOption.UINavigationHorizontal ||
                                               controlVelocity.Option == ControlOption.UINavigationVertical)) ||
            (controlVelocity.Velocity < 0f && (controlVelocity.Option == ControlOption.UINavigationHorizontal ||
                                               controlVelocity.Option == ControlOption.UINavigationVertical)))
        {
            if (!_gameState.GamepadActive.Value)
            {
                Cursor.visible = false;
                UsingKeyboard = true;
            }

            if (controlVelocity.Option == ControlOption.UINavigationHorizontal)
            {
                dragPos = new Vector3(dragPos.x + controlVelocity.Velocity * GAMEPAD_NAV_MODIFIER, dragPos.y);
            }

            if (controlVelocity.Option == ControlOption.UINavigationVertical)
            {
                dragPos = new Vector3(dragPos.x, dragPos.y + controlVelocity.Velocity * GAMEPAD_NAV_MODIFIER);
            }

            Vector3 dif = dragPos - Input.mousePosition;

            if (dif.magnitude > 0.1f)
            {
                dragging = true;
            }

            transform.position += dif * zoomI;
            dragPos = Input.mousePosition;
        }
        else if (!_gameState.GamepadActive.Value && Cursor.visible == false)
        {
            dragging = false;
            Cursor.visible = true;
        }
    }

    /// <summary>
    /// Looks for landmark colliders within 100 units of the camera's x and y on the z = 0 plane and
    /// takes the first one in the array's order, not necessarily the nearest. Only a change of
    /// landmark presses it and makes it the first selected object; losing every landmark unpresses
    /// the last one.
    /// </summary>
    public void ControlHighlight()
    {
        if (!_gameState.InChart || (!UsingKeyboard && !_gameState.GamepadActive.Value))
        {
            return;
        }

        bool highlighted = false;
        Collider[] colliders = Physics.OverlapSphere(new Vector3(transform.position.x, transform.position.y, 0f), 100f);
        
        if (colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                var component = colliders[i].transform.GetComponent<ChartLandmarkObject>();
                if (component != null)
                {
                    highlighted = true;
                    if (component != _lastChartObj)
                    {
                        _runtimeInputHandler.SetFirstSelected(colliders[i].gameObject);
                        component.Pressed();
                        _lastChartObj = component;
                    }

                    break;
                }

            }
        }

        if (!highlighted && _lastChartObj != null)
        {
            _lastChartObj.Unpressed();
            _lastChartObj = null;
        }

        // A visible cursor means the mouse is back in use, so keyboard highlighting stops unless a
        // gamepad is active.
        if (Cursor.visible)
        {
            UsingKeyboard = false;
        }
    }
    
    /// <summary>
    /// Returns null until Start has run UpdateTex.
    /// </summary>
    public Camera GetCamera()
    {
        return _camera;
    }

    void OnDestroy()
    {
        // The subscription is disposed only in player builds.
        if (!Application.isEditor)
        {
            _updateDisposable.Dispose();
        }
    }
}
