/*
 * Builds an editor-only debug overlay that the Debug key toggles. The constructor binds the
 * hotkey; Show records whether the game was already paused and builds the modal screen; Hide
 * disposes it and unpauses only when the game was not paused at opening. While the screen is open
 * it lists the character's qualities with timers kept apart, edits levels, reveals the whole chart
 * and warps the player to ports. Every edit goes through the current character and then calls
 * RenderQPos, so the lists show the new levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Debug;
using Skyless.Game.Data;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class DebugController : Controller, IDebugController
{
    private readonly IStoryletController _storyletController;
    private readonly IGameState _gameState;

    private readonly IPresenterFactory<IDebugPresenter> _presenterFactory;
    private readonly IPresenterFactory<IDebugButtonPresenter> _menuButtonFactory;
    private readonly IPresenterFactory<ITimerButtonPresenter> _timerButtonFactory;

    private IPlayerInput _playerInput;
    private IDebugPresenter _debugPresenter;
    private IList<Quality> _allQualities;
    private IRepositoryManager _repositoryManager;
    private IQualityRepository _qualityRepository;
    private ICharacterService _characterService;

    /// <summary>
    /// These button lists are kept so each rebuild can dispose the old buttons before creating new
    /// ones.
    /// </summary>
    private List<IDebugButtonPresenter> _qPosButtons;
    private List<ITimerButtonPresenter> _timerQPosButtons;
    private List<IDebugButtonPresenter> _warpButtons;

    private IDebugStatAdjuster _genericEdit;
    private IDebugDateAdjuster _dateEdit;
    private IFooterController _footerController;
    private IHUDController _hudController;
    private IIndexController _indexController;

    private string _portName = string.Empty;
    private IConfiguration _configuration;

    /// <summary>
    /// _debugDisplayed chooses between Show and Hide on each key press.
    /// </summary>
    private bool _debugDisplayed = false;
    /// <summary>
    /// Captured when the screen opens, so Hide does not unpause a game that was already paused.
    /// </summary>
    private bool _gameWasPausedAlready;

    private readonly IWorldGenerator _worldGenerator;
    private readonly IWorldManager _worldManager;
    private readonly IWellKnownQualityProvider _wnqp;
    private readonly IWorldDataRepository _worldDataRepository;
    private readonly ISceneLoader _sceneLoader;
    private readonly IChartController _chartController;
    private readonly ILocomotiveService _locomotiveService;

    private IDisposable _moveToPort;

    public DebugController(IRepositoryManager repositoryManager, IQualityRepository qualityRepository, 
        ICharacterService characterService,
        IStoryletController storyletController,
        IGameState gameState, IPresenterFactory<IDebugPresenter> presenterFactory,
        IPresenterFactory<IDebugButtonPresenter> menuButtonFactory, IPresenterFactory<ITimerButtonPresenter> timerButtonFactory, IPlayerInput playerInput, IConfiguration config, IWorldGenerator worldGenerator, IWorldManager worldManager, IWellKnownQualityProvider wnqp, ISceneLoader sceneLoader, IChartController chartController, ILocomotiveService locomotiveService, IWorldDataRepository worldDataRepository)
    {
        _repositoryManager = repositoryManager;
        _qualityRepository = qualityRepository;
        _characterService = characterService;
        _storyletController = storyletController;
        _gameState = gameState;

        _presenterFactory = presenterFactory;
        _menuButtonFactory = menuButtonFactory;
        _timerButtonFactory = timerButtonFactory;

        _playerInput = playerInput;
        _configuration = config;

        _worldGenerator = worldGenerator;
        _worldManager = worldManager;
        _wnqp = wnqp;
        _sceneLoader = sceneLoader;
        _chartController = chartController;
        _locomotiveService = locomotiveService;
        _worldDataRepository = worldDataRepository;

        // The hotkey is bound once in the constructor, so the toggle works before any screen
        // exists.
        BindDebugHotkey();
    }

    void InitialiseScreen()
    {
        _gameWasPausedAlready = _gameState.GamePaused.Value;

        // Each opening creates a new modal presenter; the subscriptions below attach to this
        // instance.
        _debugPresenter = _presenterFactory.Create(Director.Modal);
	    _debugPresenter.UpdateRepositories.Subscribe(x => UpdateRepositories());
	    _debugPresenter.Refresh.Subscribe(x => RenderQPos());
	    _debugPresenter.SpawnWorld.Subscribe(x => RevealChart());
	    _debugPresenter.RefreshWarp.Subscribe(x => RefreshWarpPoints());

		// Hide disposes both editors, so they must be taken from the presenter before the screen
		// is closed.
		_genericEdit = _debugPresenter.GenericEditor;
	    _dateEdit = _debugPresenter.DateEditor;

	    var character = _characterService.CurrentCharacter;
	    _debugPresenter.SetupDetails(character.Setting, character.CurrentArea, character.AtEvent);
	    _debugPresenter.DetailRecentHiddenEvents(_characterService.CurrentCharacter.RecordedEvents);

	    // The legacy toggle writes straight into the character and does not redraw the lists.
	    _debugPresenter.SwitchLegacy.isOn = character.LegacyMode;
	    _debugPresenter.SwitchLegacy.OnValueChangedAsObservable()
		    .Subscribe(x => character.LegacyMode = x);


        _debugPresenter.ToggleAgentDebugText.isOn = _gameState.AgentDebugVisible;
        _debugPresenter.ToggleAgentDebugText.OnValueChangedAsObservable()
            .Subscribe(ToggleAgentDebug);

        // The warp list must exist before RefreshWarpPoints, which first disposes whatever the
        // list holds.
        _warpButtons = new List<IDebugButtonPresenter>();
	    // Removing the old listeners first means a click calls Hide only once.
	    _debugPresenter.CloseButton.onClick.RemoveAllListeners();
	    _debugPresenter.CloseButton.onClick.AddListener(Hide);

	    _allQualities = _qualityRepository.GetAll();
	    // The autocomplete reports a position in _allQualities, so CreateStatEditButton depends on
	    // this same list and order.
	    _debugPresenter.QualityAutocomplete.Populate(_allQualities, q => q.Name, CreateStatEditButton);

        // Both lists are created here, before RenderQPos disposes and clears them.
        _qPosButtons = new List<IDebugButtonPresenter>();
        _timerQPosButtons = new List<ITimerButtonPresenter>();
        RenderQPos();
        RefreshWarpPoints();

        _debugPresenter.SetAtEvent.Subscribe(x =>
        {
            GoToEvent();
        });
    }

    private void ToggleAgentDebug(bool switchDebugOn)
    {
        _gameState.AgentDebugVisible = switchDebugOn;
    }

    /// <summary>
    /// Reads the id entered in the presenter; 0 counts as no entry and does nothing.
    /// </summary>
    private void GoToEvent()
    {
        var i = _debugPresenter.GoToEventId;

        if (i != 0)
        {
            _storyletController.GoToDiscoveryMustEvent(i);
        }
    }

    /// <summary>
    /// Rebuilds both quality lists from scratch. Non-timer qualities get buttons in possession
    /// order, and timers get buttons afterwards, sorted by name. For example, possessions Timer B,
    /// Gold, Timer A give a Gold button, then Timer A and Timer B. The shown date is 0 if the
    /// character does not have the date quality.
    /// </summary>
    private void RenderQPos()
    {
        List<CharacterQPossession> timerList = new List<CharacterQPossession>();

        // Buttons are disposed before the lists are cleared so their objects are not left behind.
        _qPosButtons.ForEach(x => x.Dispose());
        _timerQPosButtons.ForEach(x => x.Dispose());
        _qPosButtons.Clear();
        _timerQPosButtons.Clear();

        var date = 0;

        foreach (var qPos in _characterService.CurrentCharacter.QualitiesPossessedList)
        {
            if (qPos.AssociatedQuality.Category == Category.Timer)
                timerList.Add(qPos);
            else
                _qPosButtons.Add(CreateQPosEditButton(_debugPresenter.GetQPosList(), qPos));

            // This check sits outside the timer branch, so the date is found whichever list it
            // falls into.
            if (qPos.AssociatedQuality == _wnqp.Date())
            {
                date = qPos.EffectiveLevel;
            }
        }

        _debugPresenter.UpdateDate(date);

        timerList = timerList.OrderBy(x => x.AssociatedQuality.Name).ToList();
        timerList.ForEach(x => _timerQPosButtons.Add(CreateTimerQPosEditButton(_debugPresenter.GetTimerQPosList(), x)));
    }

    private void BindDebugHotkey()
    {
        // Only key presses mapped to the Debug option open or close the screen.
        _playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Debug).Subscribe(y =>
        {
            ToggleDebugMenu();
        });
    }

    private void ToggleDebugMenu()
    {
        // Outside editor mode the key does nothing.
        if (_configuration.EditorMode)
        {
            if (_debugDisplayed == true)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
    }

    /// <summary>
    /// Hide only works after Show, because the editors and presenter are created by
    /// InitialiseScreen.
    /// </summary>
    private void Hide()
    {
        _genericEdit.Dispose();
        _dateEdit.Dispose();
        _debugPresenter.Dispose();

        _gameState.InDebugScreen = false;

        _debugDisplayed = false;
        
        // The game is unpaused only when it was not paused at opening and the storylet may change.
        // SetValueAndForceNotify notifies subscribers even if the value is already false.
        if (!_gameWasPausedAlready && !_gameState.CannotChangeStorylet.Value)
        {
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }
    }

    private void Show()
    {
        // The pause state must be read before the screen is built.
        _gameWasPausedAlready = _gameState.GamePaused.Value;
        InitialiseScreen();

        _gameState.InDebugScreen = true;
        
        _debugDisplayed = true;
    }

    /// <summary>
    /// Clears the repositories, downloads and converts the data, and initialises them again, in
    /// that order. It then calls Hide and Show so the screen rebuilds from the new data, including
    /// the quality list.
    /// </summary>
    private void UpdateRepositories()
    {
        _repositoryManager.Clear();
        _repositoryManager.DownloadAndConvertToBinary();
        _repositoryManager.Initialise();

        Hide();
        Show();
    }

	/// <summary>
	/// Called by the autocomplete for a quality index. The button's click loads that quality into
	/// the generic editor and fills in the search text.
	/// </summary>
	private void CreateStatEditButton(int qualityIndex)
	{
		var quality = _allQualities[qualityIndex];

		var growthButton = _menuButtonFactory.Create(_debugPresenter.QualityAutocomplete.Content);
		growthButton.Trans.gameObject.name = quality.Name;
		growthButton.ButtonText = quality.Name;
		growthButton.WhenClickButton.Subscribe(x =>
			{
				SetupGenericQualityAdjuster(quality);
				_debugPresenter.QualityAutocomplete.SetChoice(quality.Name);
			});
		// For the date quality, the date editor is wired as soon as the button is created, not
		// when it is clicked.
		if (quality == _wnqp.Date())
		{
			SetupDateAdjuster(quality);
		}
	}

    private IDebugButtonPresenter CreateQPosEditButton(Transform parent, CharacterQPossession qPos)
    {
        var b = _menuButtonFactory.Create(parent);
        b.Trans.gameObject.name = qPos.AssociatedQuality.Name;
        // The label uses rich text, for example "Gold <b>12</b>".
        b.ButtonText = qPos.AssociatedQuality.Name + " <b>" + qPos.EffectiveLevel + "</b>";
        b.WhenClickButton.Subscribe(x => SetupGenericQualityAdjuster(qPos.AssociatedQuality));
        return b;
    }

    private ITimerButtonPresenter CreateTimerQPosEditButton(Transform parent, CharacterQPossession qPos)
    {
        var b = _timerButtonFactory.Create(parent);
        b.Trans.gameObject.name = qPos.AssociatedQuality.Name;
        b.ButtonText = qPos.AssociatedQuality.Name;
        // Timer buttons show the level in a separate text, unlike the combined label used for
        // other qualities.
        b.LevelText = "<b>" + qPos.EffectiveLevel + "</b>";
        b.WhenClickButton.Subscribe(x => SetupGenericQualityAdjuster(qPos.AssociatedQuality));
        return b;
    }

    /// <summary>
    /// Set and Max are assigned, not subscribed, so each call replaces the actions of the
    /// previously chosen quality.
    /// </summary>
    private void SetupGenericQualityAdjuster(Quality quality)
    {
        _genericEdit.Initialize(quality.Name);


        _genericEdit.Set = () =>
        {
            SetStat(quality, _genericEdit.GetLevelWanted());
        };
    
        _genericEdit.Max = () =>
        {
            // A quality with no cap is set to int.MaxValue.
            SetStat(quality, quality.Cap ?? int.MaxValue);
        };
    }

    /// <summary>
    /// Set writes an explicit level, while Plus and Minus add or subtract the entered amount, so 5
    /// on Minus lowers the date by 5.
    /// </summary>
    private void SetupDateAdjuster(Quality quality)
    {
        _dateEdit.Initialize();
        _dateEdit.Set.Subscribe(x => SetStat(quality, _dateEdit.GetLevelWanted()));
        _dateEdit.Plus.Subscribe(x => PlusStat(quality, _dateEdit.GetLevelWanted()));
        _dateEdit.Minus.Subscribe(x => MinusStat(quality, _dateEdit.GetLevelWanted()));
    }

    private void SetStat(Quality quality, int level)
    {
        // Sets the level directly instead of adding to it, then redraws so the list shows the
        // result.
        _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(quality, level);
        RenderQPos();
    }

    private void PlusStat(Quality quality, int amount)
    {
        _characterService.CurrentCharacter.AcquireQuality(quality, amount);
        RenderQPos();
    }

    private void MinusStat(Quality quality, int amount)
    {
        // Subtracting uses the same acquire call with a negated amount.
        _characterService.CurrentCharacter.AcquireQuality(quality, -amount);
        RenderQPos();
    }

    /// <summary>
    /// Clears every fog flag in every region and marks all landmarks discovered in segments that
    /// have a scene. The fog is then redrawn once at the end.
    /// </summary>
    private void RevealChart()
    {
        foreach (var reg in _characterService.CurrentCharacter.GeneratedWorld.Regions)
        {
            for (int i = 0; i < reg.FogBools.Count; i++)
            {
                reg.FogBools[i] = false;
            }
            foreach (var seg in reg.SegmentList())
            {
                if (seg.SkylessScene != null)
                {
                    foreach (var l in seg.SkylessScene.Landmarks)
                    {
                        l.IsDiscovered = true;
                    }
                }
            }
        }
        _chartController.RedrawAllFog();
    }

    /// <summary>
    /// A coroutine that generates each segment of the current region except the one the player is
    /// in. After each segment it waits a frame at a time until the scene loader is idle.
    /// </summary>
    private IEnumerator GenerateAllScenes()
    {
        foreach (var seg in _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion().SegmentList())
        {
            if (_characterService.CurrentCharacter.GeneratedWorld.GetCurrentSegment() != seg)
            {
                _worldGenerator.GenerateSegment(seg);
                while (_sceneLoader.IsLoading())
                {
                    yield return null;
                }               
            }
        }
    }

    /// <summary>
    /// For each region it adds a disabled title button, then one warp button per port landmark.
    /// Segments without a scene, or whose scene is not found in the repository, are skipped.
    /// </summary>
    private void RefreshWarpPoints()
    {
        // Only port buttons are kept in _warpButtons, so these are the buttons disposed on
        // refresh.
        _warpButtons.ForEach(x => x.Dispose());
        _warpButtons.Clear();

        foreach (var reg in _characterService.CurrentCharacter.GeneratedWorld.Regions)
        {
            var regName = _worldDataRepository.GetRegionById(reg.Id);

            var regionTitle = _menuButtonFactory.Create(_debugPresenter.GetWarpList());
            regionTitle.Trans.gameObject.name = regName;
            regionTitle.ButtonText = "--- " + regName + " ---";
            regionTitle.SetInteractable(false);

            foreach (var segment in reg.SegmentList())
            {
                if (segment.SkylessScene != null)
                {
                    var scene = _worldDataRepository.GetScene(segment.SkylessScene);

                    if (scene == null)
                        continue;
                    var ports = scene.LandmarkDatas.Where(x => x.Type == LandmarkType.Port);

                    foreach (var port in ports)
                    {
                        var warpButton = _menuButtonFactory.Create(_debugPresenter.GetWarpList());
                        warpButton.Trans.gameObject.name = port.ID;
                        warpButton.ButtonText = port.Name;
                        // The target is the region's position plus the port's local offset rotated
                        // about Z by the segment's rotation. For example, a 90° rotation turns
                        // (1,0) into (0,1), and a region at (100,50) then gives (100,51).
                        warpButton.WhenClickButton.Subscribe(x => WarpAndRot(reg, segment.Position, _worldDataRepository.GetRegion(reg).Position + (Vector2)(Quaternion.Euler(0, 0, segment.GetRotation()) * port.LocalPosition), segment));
                        _warpButtons.Add(warpButton);
                    }
                }
            }
           
        }
    }

    private void Warp(Vector2 pos)
    {
        _locomotiveService.PlayerTransform.position = pos;
    }

    /// <summary>
    /// The region is loaded only when it differs from the current one; the check at that point
    /// still reads the old region id.
    /// </summary>
    private void WarpAndRot(Region region, SegmentPosition segPos, Vector2 pos, Segment segment)
    {
        if (region.Id != _characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId)
        {
            _worldGenerator.LoadRegion(region);           
        }

        // The destination segment is marked discovered before the player is moved there.
        segment.Discovered = true;

        _characterService.CurrentCharacter.GeneratedWorld.CurrentSegmentPosition = segPos;
        _characterService.CurrentCharacter.GeneratedWorld.CurrentRegionId = region.Id;
        _locomotiveService.PlayerTransform.position = pos;
        // The visitor quality is checked only after the region, segment and position have all been
        // updated.
        _characterService.EnsureCorrectVisitorQualityIsSet();

    }
}
