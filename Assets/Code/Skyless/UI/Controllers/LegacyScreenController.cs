/*
 * Runs the screen shown when a run ends in death or victory. It builds a legacy character for the
 * successor and then reveals, step by step, what that successor inherits. Show creates the
 * presenters and queues text lines, equipment, affiliation qualities and heirlooms through
 * SetupTween, where an item with order n starts after n × TweenDelay seconds. The first button
 * press jumps every queued sequence to its end; a press when none are playing crossfades into
 * character creation with the legacy character. CreationScene swaps the loaded scenes for the
 * creation scene before calling Show, and Hide tears the panel down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using DG.Tweening;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Presentation;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Presenters.Legacy;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Show fills the presenter, message-template and sequence fields anew each time it runs, so
    /// the methods that read them depend on Show having been called first.
    /// </summary>
    public class LegacyScreenController : BaseClasses.Controller, ILegacyScreenController
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;

        private readonly IPresenterFactory<IDifficultyMenuPresenter> _difficultyMenuPresenterFactory;

        private readonly IPresenterFactory<IFullscreenPanelPresenter> _fullscreenFactory;
        private readonly IPresenterFactory<ILegacyPresenter> _legacyPresenterFactory;
        private readonly IPresenterFactory<ILocoPresenter> _locoPresenterFactory;

        private readonly IPresenterFactory<IEquipmentSlotPresenter> _equipmentSlotPresenterFactory;
        private readonly IPresenterFactory<IEquipmentPresenter> _equipmentPresenterFactory;
        private readonly IPresenterFactory<IThingPossessionPresenter> _statusPresenterFactory;
        private readonly IAffiliationQualitiesLibrary _affiliationQualitiesLibrary;

        private readonly ILegacyService _legacyService;
        private readonly ISFXService _sfxService;
        private readonly IMusicService _musicService;
        private readonly ITitleScreenController _titleScreenController;
        private readonly IPlayerShipService _playerShipService;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IStoryFormatter _storyFormatter;

        /// <summary>
        /// Created in Show; AddText, AddTextRight, ButtonPressed and SetFocus all read it.
        /// </summary>
        private ILegacyPresenter _legacyPresenter;

        /// <summary>
        /// Set true by Show and false by Hide; Toggle uses it to choose between them.
        /// </summary>
        private bool _currentlyDisplayed;
        private IFullscreenPanelPresenter _fullscreenPanelPresenter;
        private ILocoPresenter _locoPresenter;

        /// <summary>
        /// TweenPeriod is the fade length of each revealed item, TweenDelay the gap in seconds
        /// between order steps, and ScrollPeriod the length of the scroll to a new line.
        /// </summary>
        private readonly float TweenPeriod = 2f;
        private readonly float TweenDelay = 2f;
        private readonly float ScrollPeriod = 1f;
        /// <summary>
        /// Holds every sequence made by SetupTween so ButtonPressed can tell whether the reveal is
        /// still running and finish it.
        /// </summary>
        private List<Sequence> _sequences = new List<Sequence>();

        /// <summary>
        /// Hidden template message objects taken from the presenter in Show; AddText and
        /// AddTextRight clone them for each line.
        /// </summary>
        private GameObject _originalMessageGameObject;
        private GameObject _originalMessageGameObjectRight;

        private List<IDisposable> _disposables;

        private const string CREATION_SCREEN = "CharacterCreation";
        private const string DEFAULT_SHIP_DIAGRAM = "defaultship";
        public Sprite CrossSprite;
        private int _textCount;

        public LegacyScreenController(IGameState gameState, ICharacterService charService,
                                      IWellKnownQualityProvider wellKnownQualityProvider,

                                      IPresenterFactory<IDifficultyMenuPresenter> difficultyMenuPresenterFactory,

                                      IPresenterFactory<IFullscreenPanelPresenter> fullscreenFactory,
                                      IPresenterFactory<ILegacyPresenter> legacyPresenterFactory,
                                      IPresenterFactory<ILocoPresenter> locoPresenterFactory,

                                      IPresenterFactory<IEquipmentSlotPresenter> equipmentSlotPresenterFactory,
                                      IPresenterFactory<IEquipmentPresenter> equipmentPresenterFactory,
                                      IPresenterFactory<IThingPossessionPresenter> statusPresenterFactory,

                                      IAffiliationQualitiesLibrary affiliationQualitiesLibrary,

                                      ILegacyService legacyService,
                                      ISFXService sfxService,
                                      IMusicService musicService,
                                      ICharacterCreationController characterCreationController,
                                      ITitleScreenController titleScreenController,
                                      IPlayerShipService playerShipService,
                                      IRuntimeInputHandler runtimeInputHandler,
                                      IStoryFormatter storyFormatter
            )
        {
            _difficultyMenuPresenterFactory = difficultyMenuPresenterFactory;
            _gameState = gameState;
            _characterService = charService;
            _wellKnownQualityProvider = wellKnownQualityProvider;

            _fullscreenFactory = fullscreenFactory;
            _legacyPresenterFactory = legacyPresenterFactory;
            _locoPresenterFactory = locoPresenterFactory;

            _equipmentSlotPresenterFactory = equipmentSlotPresenterFactory;
            _equipmentPresenterFactory = equipmentPresenterFactory;
            _statusPresenterFactory = statusPresenterFactory;

            _affiliationQualitiesLibrary = affiliationQualitiesLibrary;

            _legacyService = legacyService;
            _sfxService = sfxService;
            _musicService = musicService;
            _titleScreenController = titleScreenController;
            _playerShipService = playerShipService;
            _runtimeInputHandler = runtimeInputHandler;
            _storyFormatter = storyFormatter;
        }

        public void Toggle()
        {
            if (_currentlyDisplayed)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Wraps the tween in a sequence that first waits order × TweenDelay, so order 3 starts
        /// after 6 seconds. Both the tween and the sequence are set to ignore time scale, so they
        /// still play while the game is paused. A null tween is skipped and adds nothing to
        /// _sequences.
        /// </summary>
        public void SetupTween(Tweener tween, int order)
        {
            if (tween == null) return;

            tween.SetUpdate(UpdateType.Normal, true);
            var seq = DOTween.Sequence();
            seq.SetUpdate(UpdateType.Normal, true);
            _sequences.Add(seq);
            seq.AppendInterval(order * TweenDelay);
            seq.Append(tween);
        }

        public void AddText(string text, int order)
        {
            // Clones the left-column template, starts it fully transparent and schedules a fade-in
            // and a scroll to it at the same order, so the view moves to each line as it appears.
            var message = UnityEngine.Object.Instantiate(_originalMessageGameObject, _legacyPresenter.LeftTextContent);
            var canvasGroup = message.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            SetupTween(canvasGroup.DOFade(1, TweenPeriod), order);

            message.GetComponent<HyperText>().text = text;
            message.SetActive(true);

            SetupTween(_legacyPresenter.LeftChromelessScrollRect.TweenTo(message.GetComponent<RectTransform>(), ScrollPeriod), order);
        }

        public void AddTextRight(string text, int order)
        {
            // Same as AddText but for the right column, which carries the figures paired with the
            // left-hand lines.
            var message = UnityEngine.Object.Instantiate(_originalMessageGameObjectRight, _legacyPresenter.RightTextContent);
            var canvasGroup = message.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            SetupTween(canvasGroup.DOFade(1, TweenPeriod), order);

            SetupTween(_legacyPresenter.RightChromelessScrollRect.TweenTo(message.GetComponent<RectTransform>(), ScrollPeriod), order);

            message.GetComponent<HyperText>().text = text;
            message.SetActive(true);
        }

        private void ButtonPressed()
        {
            // Two-stage button: while any sequence still plays, Complete jumps each one to its end
            // state so everything shows at once. The list is then cleared, so the next press takes
            // the else branch. If the reveal has already finished, no sequence is playing and the
            // first press continues straight away.
            if (_sequences.Any(x => x.IsPlaying()))
            {
                foreach (var seq in _sequences)
                {
                    seq.Complete();
                }

                _sequences.Clear();
                // The label is set here as well, because the skip is meant to leave the screen in
                // its end state with the button reading Continue.
                _legacyPresenter.ButtonText.text = "Continue";
                _runtimeInputHandler.SetFirstSelected(_legacyPresenter.LegacyButton.gameObject);
            }
            else
            {
                // The crossfade runs ContinueToCharacterCreation as its callback, while the
                // back-action and death-screen flags are cleared right away.
                Director.Crossfade(FadeTimes.Medium, ContinueToCharacterCreation);
                _gameState.PreventBackAction = false;
                _gameState.InDeathScreen = false;
            }
        }

        /// <summary>
        /// Both presenters are destroyed before handing over the legacy character built in Show.
        /// </summary>
        private void ContinueToCharacterCreation()
        {
            _legacyPresenter.Destroy();
            _fullscreenPanelPresenter.Destroy();
            _titleScreenController.CreateNewGameFromLegacyScreen(_legacyService.LegacyCharacter);
        }

        /// <summary>
        /// victory picks the text variants and the background image; on defeat the defeat track is
        /// played as an interrupt.
        /// </summary>
        public void Show(bool victory = false)
        {
            _currentlyDisplayed = true;
            _gameState.PreventBackAction = true;

            if (!victory)
            {
                _musicService.PlayInterrupt(_musicService.TrackListing.Defeat, true);
            }

            // Builds the legacy character from the latest save and the current character;
            // ButtonPressed and ShowDifficulty later read LegacyCharacter.
            _legacyService.CreateNewLegacyCharacter(_characterService.GetMostRecentSave(), _characterService.CurrentCharacter);

            _fullscreenPanelPresenter = _fullscreenFactory.Create(Director.Creation);
            _legacyPresenter = _legacyPresenterFactory.Create(Director.Creation);
            _legacyPresenter.Init();

            _legacyPresenter.BackgroundImage.gameObject.SetActive(victory);

            _legacyPresenter.LeftTitle.text = victory ? "Your legacy" : "Not all is lost";

            _legacyPresenter.MainCanvasGroup.alpha = 0;
            // This fade is not put in _sequences, so a skip press does not cut it short.
            _legacyPresenter.MainCanvasGroup.DOFade(1, 2f).SetUpdate(UpdateType.Normal, true);

            _legacyPresenter.LegacyButton.onClick.AddListener(ButtonPressed);
            _legacyPresenter.DifficultyButton.onClick.AddListener(ShowDifficulty);
            _runtimeInputHandler.SetFirstSelected(_legacyPresenter.LegacyButton.gameObject);

            // The templates are hidden so they do not show as lines themselves; their clones are
            // activated in AddText.
            _originalMessageGameObject = _legacyPresenter.LeftMessage;
            _originalMessageGameObject.SetActive(false);
            _originalMessageGameObjectRight = _legacyPresenter.RightMessage;
            _originalMessageGameObjectRight.SetActive(false);

            // The current locomotive quality picks the ship blueprint drawn in the default
            // diagram, which holds the slot rects used below.
            var locomotive = _characterService.GetEquippedQuality(_wellKnownQualityProvider.CurrentLocomotive());
            _locoPresenter = _locoPresenterFactory.Create(_legacyPresenter.ShipContent, DEFAULT_SHIP_DIAGRAM);
            _locoPresenter.Blueprint = _playerShipService.ReturnShipBlueprint(locomotive.QualityId);

            // LOCO
            var shipContentCanvasGroup = _legacyPresenter.ShipContent.GetComponent<CanvasGroup>();
            shipContentCanvasGroup.alpha = 0;
            // Order 0: the ship and the first line appear at once.
            SetupTween(shipContentCanvasGroup.DOFade(1, TweenPeriod), 0);
            AddText((victory
                        ? "You donate your " + locomotive.Name + " to your chosen successor. You hope they can handle it"
                        : "They managed to reclaim " + locomotive.Name) + ".", 0);

            // Sections after the locomotive start at order 1. Equipment always fades in at order 1
            // and the cross at order 2, whatever the counter holds.
            var order = 1;
            Slot slotWithoutDiagram = null;

            // Returns the slot whose item is lost, or null if none is lost; !victory is passed so
            // the outcome decides the call.
            slotWithoutDiagram = _legacyService.CalculateNewEquipment(_characterService.CurrentCharacter, !victory);

            // Each available slot gets a slot presenter placed on the diagram rect that matches
            // its category and type.
            for (var i = 0; i < _characterService.CurrentCharacter.AvailableSlots.Count; i++)
            {
                // EQUIPMENT
                var slot = _characterService.CurrentCharacter.AvailableSlots[i];

                var locoSlot = _equipmentSlotPresenterFactory.Create(_locoPresenter.GetSlotRect(slot.Category, slot.Type));
                locoSlot.Init(slot, false, _gameState);

                if (slot.EquippedItem != null)
                {
                    var equipment = _equipmentPresenterFactory.Create(locoSlot.QualityContainer);
                    equipment.Init(slot.EquippedItem, _characterService.GetQuality(slot.EquippedItem.AssociatedQuality), false);
                    var canvasgroup = equipment.Trans.gameObject.AddComponent<CanvasGroup>();
                    canvasgroup.alpha = 0;
                    SetupTween(canvasgroup.DOFade(1, TweenPeriod), 1);
                }

                //Crossing out diagram here
                var cross = _legacyPresenter.CrossOutTransform.GetComponent<Image>();
                var color = cross.color;
                color.a = 0;
                cross.color = color;

                if (slotWithoutDiagram != null && slot == slotWithoutDiagram)
                {
                    _legacyPresenter.CrossOutTransform.parent = locoSlot.Trans;
                    _legacyPresenter.CrossOutTransform.localPosition = Vector3.zero;
                    SetupTween(cross.DOFade(1, TweenPeriod), 2);

                    AddText(
                        "Though most fixtures were reclaimed, the " + slot.EquippedItem.AssociatedQuality.Name + " was unfortunately lost.",
                        1);
                    order++;
                }
            }

            // EXP SPLIT
            foreach (var aff in _affiliationQualitiesLibrary.GetAffiliationQualities())
            {
                var affs = _legacyService.CalculateInheritanceForAff(_characterService.CurrentCharacter, aff);

                if (affs.Count > 0)
                {
                    AddText(victory ? aff.AffiliationVictoryGiftQuote : aff.AffiliationInheritenceQuote, order);

                    foreach (var a in affs)
                    {
                        var statusPresenter = _statusPresenterFactory.Create(_legacyPresenter.QualityContent);
                        statusPresenter.Init(a, false);
                        var canvasgroup = statusPresenter.Trans.gameObject.AddComponent<CanvasGroup>();
                        canvasgroup.alpha = 0;
                        SetupTween(canvasgroup.DOFade(1, TweenPeriod), order);
                    }

                    order++;
                }
            }

            // The bank line and the money figure share one order; the postfix ++ passes the
            // current value and then advances it. For example, with order 3 both appear after 6
            // seconds and the chart lines appear at 4.
            AddText(
                !victory ? "The bank, after funeral expenses, passed on what was left from their estate." : "After subtracting their fee, Hallidges Bank arranges your successor's inheritance.",
                order);
            AddTextRight(_legacyService.CalculateMoneyInherited(_characterService.CurrentCharacter), order++);

            // The chart line and its right-hand note share the next step; the experience lines
            // below follow the same pattern.
            AddText(
                victory
                    ? "You donate your - now slightly faded - chart."
                    : "Though Possibly Inaccurate, a copy of your predecessor's chart was discovered.", order);
            AddTextRight("You have gained a partial chart", order++);

            AddText(
                victory
                    ? "With your assistance, your successor will start out stronger and wiser than you did. Perhaps one day they will even surpass you."
                    : "When all this is done, you will be a wiser person then the previous captain started out as.", order);
            AddTextRight(_legacyService.CalculateExpEarned(_characterService.CurrentCharacter), order++);

            // Heirlooms are the possessed qualities whose tag equals the literal "Hierloom". The
            // Where is lazy, so it is enumerated once by IsEmpty and again by the foreach.
            var hierlooms =
                _characterService.CurrentCharacter.QualitiesPossessedDictionary().Where(x => x.Key.Tag == "Hierloom");

            // The heading line appears only when there is at least one heirloom, and it shares the
            // heirlooms' order.
            if (!hierlooms.IsEmpty())
            {
                AddText(victory ? "You donate your heirloom as a reminder of all you have achieved." : "You receive the hierlooms of you predecessor", order);
            }

            foreach (var hierloom in hierlooms)
            {
                var statusPresenter = _statusPresenterFactory.Create(_legacyPresenter.QualityContent);
                var presentation = new PossessionPresentation(hierloom.Value, null, _storyFormatter);
                statusPresenter.Init(presentation, false);
                var canvasgroup = statusPresenter.Trans.gameObject.AddComponent<CanvasGroup>();
                canvasgroup.alpha = 0;
                SetupTween(canvasgroup.DOFade(1, TweenPeriod), order);
            }

            // A zero-length text tween at the last order turns the button label into Continue once
            // the final step is reached. Because it sits in _sequences, a skip completes it too.
            SetupTween(_legacyPresenter.ButtonText.DOText("Continue", 0f), order);
        }

        /// <summary>
        /// Stops the atmosphere sound over 1 second and raises ReturningToTitleScreen while the
        /// scenes are swapped. It then resets the reactive game state and shows the legacy screen.
        /// </summary>
        public void CreationScene(bool victory = false)
        {
            // fade out audio
            _sfxService.StopAtmosphere(1f);

            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);
            int numScenes = SceneManager.sceneCount;
            List<Scene> scenesToUnload = new List<Scene>();
            // The scenes to unload are collected before the creation scene is loaded, so the new
            // scene is not in the list.
            for (int i = 0; i < numScenes; i++)
            {
                Scene loadedScene = SceneManager.GetSceneAt(i);
                // The scene named "UI" is kept loaded; every other loaded scene is unloaded.
                if (loadedScene.name != "UI") scenesToUnload.Add(loadedScene);
            }
            SceneManager.LoadSceneAsync(CREATION_SCREEN, LoadSceneMode.Additive);
            scenesToUnload.ForEach(x => {
                                                 SceneManager.UnloadSceneAsync(x);
                                           });
            _gameState.InitGameStateReactiveProperties();
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(false);
            Show(victory);
        }

        /// <summary>
        /// Destroys only the fullscreen panel, clears the displayed flag so Toggle will call Show
        /// next, and unpauses the game.
        /// </summary>
        public void Hide()
        {
            _fullscreenPanelPresenter.Destroy();
            _currentlyDisplayed = false;
            _gameState.GamePaused.SetValueAndForceNotify(false);
        }

        public void ShowDifficulty()
        {
            // The difficulty menu is opened for the legacy character, with SetFocus given as both
            // callbacks.
            var difficultyMenu = _difficultyMenuPresenterFactory.Create(Director.Creation);
            difficultyMenu.Init(true, SetFocus, SetFocus, _legacyService.LegacyCharacter);
        }

        public void SetFocus()
        {
            // Returns controller focus to the legacy button, as Show, ButtonPressed and both
            // difficulty-menu callbacks require.
            _runtimeInputHandler.SetFirstSelected(_legacyPresenter.LegacyButton.gameObject);
        }
    }
}
