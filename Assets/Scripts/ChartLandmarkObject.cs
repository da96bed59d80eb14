/*
 * Shows one chart marker, which may be a port, a text label or another landmark. SetupSceneObject
 * must be called first, because Update, ScaleLogic and Pressed read the data, camera and
 * controller it stores. Each frame the marker scales with the chart camera's zoom, fades its minor
 * label around a configured zoom threshold, and keeps its tooltip over itself on screen. Pressing
 * a port builds tooltip text from its description, export quality, goods sold in open shops and
 * pending bargains, then tells the chart controller. Undiscovered landmarks show the Dark or
 * Mystery icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Tooltips;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ChartLandmarkObject : SerializedMonoBehaviour
{
    #region Injects
    [Inject]
    private TooltipFactory _tooltipFactory;
    [Inject]
    private IQualityRepository _qualityRepository;
    [Inject]
    private IProspectsAndBargainsService _prospectsAndBargainsService;
    [Inject]
    private IConfiguration _configuration;
    [Inject]
    private ICharacterService _characterService;
    [Inject]
    private IGameState _gameState;
    [Inject]
    private IShopService _shopService;
    [Inject]
    private IWellKnownQualityProvider _wellKnownQualityProvider;
    #endregion
    
    #region Object prefab references
    public TextMeshPro MajorLabelMesh;
    public TextMeshPro MinorLabelMesh;
    
    public GameObject LabelObject;
    public GameObject LandmarkGameObject;
    public SpriteRenderer LandmarkRenderer;
    public TooltipPresenter TooltipPresenter;
    public string InstanceId;

    public GameObject PortWarningObj;
    #endregion
    
    #region private vars
    private ChartCamera _chartCamera;
    private ChartController _chartController;
    private Landmark _landmark;
    private LandmarkData _landmarkData;
    /// <summary>
    /// Stays null when the landmark has no export, and ShowTooltip checks for that.
    /// </summary>
    private Quality exportQuality;
    private bool _scoutedAccurately;
    /// <summary>
    /// Starts true, so a marker created while zoomed in keeps its prefab label colour and one
    /// created zoomed out fades its label on the first frame.
    /// </summary>
    private bool _fadedIn = true;
    private bool _isDark;
    #endregion
    
    public float LabelFadeOutPoint = 2f;

    /// <summary>
    /// Every icon type UpdateIcon looks up, including Dark and Mystery, must be present, or the
    /// indexer throws KeyNotFoundException.
    /// </summary>
    [TitleGroup("Icons")]
    public Dictionary<eIconType, Sprite> icons = new Dictionary<eIconType, Sprite>();

    /// <summary>
    /// Only ports keep their collider enabled, so only ports can be clicked by the camera's raycast
    /// or picked by its overlap search. Labels show the text object and hide the sprite, and both
    /// label meshes get the same text while only the matching one stays active.
    /// </summary>
    public void SetupSceneObject(Landmark landmark, LandmarkData landmarkData, ChartCamera chartCamera, ChartController chartController, bool scoutedAccurately, bool isDark)
    {
        _isDark = isDark;
        _scoutedAccurately = scoutedAccurately;
        name = landmarkData.Name;
        this._landmarkData = landmarkData;
        this._landmark = landmark;
        InstanceId = landmarkData.ID;
        _chartController = chartController;
        _chartCamera = chartCamera;
        gameObject.GetComponent<Collider>().enabled = landmarkData.Type == LandmarkType.Port;

        LabelObject.SetActive(landmarkData.Type == LandmarkType.Label);
        LandmarkGameObject.SetActive(!(landmarkData.Type == LandmarkType.Label));

        if (landmarkData.Type == LandmarkType.Label)
        {
            MajorLabelMesh.gameObject.SetActive(landmarkData.LabelType == LabelBehavior.LabelType.Major);
            MinorLabelMesh.gameObject.SetActive(landmarkData.LabelType == LabelBehavior.LabelType.Minor);
            
            MajorLabelMesh.text = MinorLabelMesh.text = landmarkData.Label;
        }

        // An id of zero means no export quality.
        if (landmarkData.ExportQualityId != 0)
        {
            exportQuality = _qualityRepository.Get(landmarkData.ExportQualityId);
        }
        
        // Runs last because it reads the landmark and data stored above.
        UpdateIcon();
    }

    /// <summary>
    /// Does not redraw the icon; UpdateIcon must be called afterwards to reveal it.
    /// </summary>
    public void ScoutAccurately()
    {
        _scoutedAccurately = true;
        _landmark.IsDiscovered = true;
    }

    /// <summary>
    /// In dark areas only discovery reveals the real icon, and scouting or being a port does not
    /// count. Elsewhere ports, discovered landmarks and accurately scouted ones show it, and the
    /// rest show Mystery. A revealed port shows the warning marker while the character has not
    /// viewed the chart warning; this method never hides it.
    /// </summary>
    public void UpdateIcon()
    {
        if (_isDark)
        {
            LandmarkRenderer.sprite = icons[_landmark.IsDiscovered ? _landmarkData.IconType : eIconType.Dark];

            if (_landmark.IsDiscovered && _landmarkData.Type == LandmarkType.Port)
            {
                if (!_characterService.CurrentCharacter.HasViewedChartWarning)
                {
                    if (PortWarningObj != null)
                    {
                        PortWarningObj.SetActive(true);
                    }
                }
            } 
        }
        else
        {
            var discovered = _landmarkData.Type == LandmarkType.Port || _landmark.IsDiscovered || _scoutedAccurately;
            LandmarkRenderer.sprite = icons[discovered ? _landmarkData.IconType : eIconType.Mystery];

            if (discovered && _landmarkData.Type == LandmarkType.Port)
            {
                if (!_characterService.CurrentCharacter.HasViewedChartWarning)
                {
                    if (PortWarningObj != null)
                    {
                        PortWarningObj.SetActive(true);
                    }
                }
            }
        }
    }
    
    public void Update()
    {
        if (TooltipPresenter != null)
        {
            // Puts the tooltip at the marker's screen-pixel position as seen by the chart camera.
            TooltipPresenter.transform.position = _chartCamera.GetCamera().WorldToScreenPoint(transform.position);
        }

        ScaleLogic();
    }

    /// <summary>
    /// Scaling by zoomI cancels the camera's growing orthographic size, so markers keep their
    /// on-screen size. At zoomI 2 the view is twice as wide and the scale is (2,2,2). Minor labels
    /// are not scaled, so they shrink when zoomed out.
    /// </summary>
    void ScaleLogic()
    {
        float zoomI = _chartCamera.zoomI;
        var s = new Vector3(zoomI, zoomI, zoomI);
        
        if (_landmarkData.LabelType != LabelBehavior.LabelType.Minor)
        {
            if (transform.localScale != s)
            {
                transform.localScale = s;
            }
        }
        
        // Fading in applies when zoomed in past the threshold. If the threshold were 0.5, zoomI
        // 0.4 would tween the minor label to full alpha over one unscaled second.
        var fade = zoomI < _configuration.LabelFadeThreshold;

        // A tween starts only when the state changes, giving one tween per threshold crossing.
        if (fade != _fadedIn)
        {
            var endColor = fade
                ? new Color(MinorLabelMesh.color.r, MinorLabelMesh.color.g, MinorLabelMesh.color.b, 1f)
                : new Color(MinorLabelMesh.color.r, MinorLabelMesh.color.g, MinorLabelMesh.color.b, 0f);
            MinorLabelMesh.DOColor(endColor, 1).SetUpdate(UpdateType.Normal, true);
        }
        
        _fadedIn = fade;
    }

    /// <summary>
    /// Only hides the tooltip; the controller is not told.
    /// </summary>
    public void Unpressed()
    {
        if (TooltipPresenter != null)
        {
            TooltipPresenter.Hide();
        }
    }

    /// <summary>
    /// The first press on a port sets the flag on both the character and the game state, so later
    /// UpdateIcon calls no longer show the warning marker.
    /// </summary>
    public void Pressed()
    {
        ShowTooltip();
        _chartController.ObjectPressed(this);
        
        if (!_characterService.CurrentCharacter.HasViewedChartWarning)
        {
            if (_landmarkData.Type == LandmarkType.Port)
            {
                _characterService.CurrentCharacter.HasViewedChartWarning = true;
                _gameState.HasViewedChartWarning.Value = true;
            }
        }
    }

    private void ShowTooltip()
    {
        // Only ports get tooltips; the presenter is created under the controller's UI root on
        // first use and then reused.
        if (_landmarkData.Type == LandmarkType.Port)
        {
            if (TooltipPresenter == null)
            {
                TooltipPresenter = _tooltipFactory.Create(_chartController.GetUiRoot());
            }
            
            Sprite icon = null;
            string desc = string.Empty;

            if (_landmark.IsDiscovered)
            {
                if (_landmarkData.Description != string.Empty)
                {
                    desc += "<i>" + _landmarkData.Description + "</i>";
                }
                
                if (exportQuality != null)
                {
                    icon = exportQuality.Image.GetIcon(IconSize.Normal);
                    desc += "\n\nExport: " + exportQuality.Name;
                }

                string s = ReturnResourceText(_landmarkData);
                
                if (!string.IsNullOrEmpty(s))
                {
                    desc += s;
                }

                if (_prospectsAndBargainsService.DoesSettingHaveBargin(_landmarkData.SettingId))
                {
                    // Major ports advertise Prospects and other ports Bargains, in red.
                    desc += $"<color=#ff0000ff>\n\nNew {(_landmarkData.MajorPort ? "Prospects" : "Bargains")} Available</color>";
                }
            }
            else
            {
                // An undiscovered port gets only this generic line.
                desc += "<i>Your scout has discovered something.</i>";
            }
            
            TooltipPresenter.Show(string.Empty, desc);
        }
    }

    /// <summary>
    /// Platforms skip the shop lookup. For every other setting, only shops whose quality
    /// requirements are open to the current character count. The sentence lists fuel, then
    /// petrichor, then supplies, so fuel and supplies give "This port sells fuel and supplies.".
    /// With none found it returns an empty string, and ShowTooltip adds nothing.
    /// </summary>
    string ReturnResourceText(LandmarkData data)
    {
        string output = string.Empty;

        bool fuel = false,
            supplies = false,
            petrichor = false;

        if (data.IconType != eIconType.Platform)
        {
            var shops = _shopService.GetShopsGivenSetting(data.SettingId);

            foreach (Shop shop in shops)
            {
                if (shop.QualitiesRequired.OpenFor(_characterService.CurrentCharacter))
                {
                    if (shop.Availabilities.Any(x => x.Quality == _wellKnownQualityProvider.Fuel()))
                        fuel = true;
                    if (shop.Availabilities.Any(x => x.Quality == _wellKnownQualityProvider.Supplies()))
                        supplies = true;
                    if (shop.Availabilities.Any(x => x.Quality == _wellKnownQualityProvider.Petrichor()))
                        petrichor = true;
                }
            }
        }


        if (fuel || supplies || petrichor)
        {
            output = "\n\n<i>This port sells ";

            if (fuel)
                output += $"fuel";
            if (petrichor)
                output += fuel ? " and petrichor" : "petrichor";
            if (supplies)
                output += (fuel || petrichor) ? " and supplies" : "supplies";

            output += ".</i>";
        }

        return output;
    }
}
