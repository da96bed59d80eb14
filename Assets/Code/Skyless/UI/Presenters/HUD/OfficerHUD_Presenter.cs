/*
 * Runs the officer panel of the HUD: the player's avatar button with its level and experience
 * tooltip, and five fixed officer slots, each made of an Image and a Button. Init must run first,
 * because it creates the collections, binds the click sounds, registers the avatar with the input
 * handler and hooks the character progression state. AssignOfficer and ClearOfficer choose a slot
 * by its display name and fill or empty it, and slot clicks go through OpenStorylet to the
 * storylet controller. LevelUpArrowShouldGlow and CurrentExpChanged store the level, points and
 * experience, and every change ends in Redraw, which rebuilds the progress fill and the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Unity.Extensions.RX;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using IPresenter = Skyless.Assets.Code.Skyless.UI.Interfaces.IPresenter;
using Skyless.Assets.Code.Skyless.UI.Utility_Scripts;
using DG.Tweening;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class OfficerHudPresenter : Presenter, IOfficerHudPresenter
    {
        [Inject] private Game.Services.IGameState _gameState;
        [Inject] private Interfaces.IStoryletController _storyletController;
        [Inject] private Game.Handlers.IRuntimeInputHandler _runtimeInputHandler;

        public override string PrefabPath => "Prefabs/UI/Views/HUD/OfficerHUD";

        public Animator Animator;
        /// <summary>
        /// Parent of the officer buttons. Its child count gives the last sibling index, which is
        /// used to move a button to the end.
        /// </summary>
        public RectTransform OfficerContainer;
        public RawImage AvatarImage;
        public Image LevelUpArrow;

        UnityEngine.UI.Button IOfficerHudPresenter.CharProgArrowButton => CharProgArrowButton;
        UnityEngine.UI.Button IOfficerHudPresenter.CharProgAvatarButton => CharProgAvatarButton;

        public Button CharProgArrowButton;
        public Button CharProgAvatarButton;
        public List<GameObject> OfficerObjects;
        public Image FirstOfficer;
        public Button FirstOfficerBtn;
        public Image Quartermaster;
        public Button QuartermasterBtn;
        public Image Signaller;
        public Button SignallerBtn;
        public Image ChiefEngineer;
        public Button ChiefEngineerBtn;
        public Image Mascot;
        public Button MascotBtn;
        public Sprite DefaultBG;

        /// <summary>
        /// Receives CurrentXP divided by MaxXP on each Redraw that gets past its guard.
        /// </summary>
        public RotationOverPercent LevelXpPercent;

        public AudioClip ClickSFX;

        public Dictionary<GameObject, int> _scaleQueue;

        private string _characterName;

        private int _currentXp;
        private int _maxXp;
        private int _level;
        private int _pointsAvailable;

        private List<bool> _officerHoveStates = new List<bool>();

        private List<IDisposable> _disposables;

        private bool _officersHidden;

        /// <summary>
        /// Trigger returned by the tooltip bound in Redraw. It stays null until Redraw has passed
        /// its MaxXP check at least once.
        /// </summary>
        private ObservableLongHoverTrigger _longHover;

        /// <summary>
        /// Listeners are added and not replaced, so each further call to Init adds another click
        /// sound to both buttons. A null avatar keeps whatever texture AvatarImage already has.
        /// </summary>
        public void Init(Texture2D avatarImage, string characterName)
        {
            _officersHidden = false;
            _officerHoveStates = new List<bool>() { false, false, false, false, false };
            _characterName = characterName;
            _disposables = new List<IDisposable>();
            _scaleQueue = new Dictionary<GameObject, int>();

            if (avatarImage != null)
                AvatarImage.texture = avatarImage;
            
            CharProgAvatarButton.onClick.AddListener(() => SoundManager.PlaySelectSfx(ClickSFX));
            
            CharProgArrowButton.onClick.AddListener(() => SoundManager.PlaySelectSfx(ClickSFX));

            _runtimeInputHandler.SetRightObj(CharProgAvatarButton.gameObject);

            _gameState.InCharacterProgression.BindSingleTrigger(EnsureTooltipDoesntReappear);
        }
        
        private void EnsureTooltipDoesntReappear()
        {
            // Before the first tooltip is bound there is nothing to complete.
            if (_longHover != null)
            {
                _longHover.CompleteTooltip(); // ensure any current active tooltip doesnt reappear after you return from character progression window seemlessly
            }
        }

        /// <summary>
        /// The slot name must match one of five strings exactly. Any other name, including a
        /// different case or spacing, changes nothing, and a null name throws at ToString. With
        /// inTutorial true the officer is shown but cannot be clicked.
        /// </summary>
        public void AssignOfficer(Sprite image, string slotCategoryCategory, int storyletId, bool inTutorial)
        {
            // This function and the ClearOfficer function ensures we don;t clear the current officer HUD fields if another scene tries to clear them for non present officers
            switch (slotCategoryCategory.ToString())
            {
                case "First Officer":
                {
                    if (!FirstOfficerBtn.gameObject.activeSelf)
                    {
                        // A hidden slot is moved to the end of the container before it is shown,
                        // so a newly assigned officer appears after those already visible. A slot
                        // that is already visible keeps its place.
                        FirstOfficerBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    }
                    
                    FirstOfficer.sprite = image;
                    // Old listeners are cleared first, so reassigning a slot leaves exactly one
                    // storylet to open per click.
                    FirstOfficerBtn.onClick.RemoveAllListeners();
                    FirstOfficerBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    FirstOfficer.enabled = true;
                    FirstOfficerBtn.gameObject.SetActive(true);
                    FirstOfficerBtn.interactable = !inTutorial;
                    break;
                }
                case "Quartermaster":
                {
                    if (!QuartermasterBtn.gameObject.activeSelf)
                    {
                        QuartermasterBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    }
                    
                    Quartermaster.sprite = image;
                    QuartermasterBtn.onClick.RemoveAllListeners();
                    QuartermasterBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    Quartermaster.enabled = true;
                    QuartermasterBtn.gameObject.SetActive(true);
                    QuartermasterBtn.interactable = !inTutorial;
                    break;
                }
                case "Signaller":
                {
                    if (!SignallerBtn.gameObject.activeSelf)
                    {
                        SignallerBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    }
                    
                    Signaller.sprite = image;
                    SignallerBtn.onClick.RemoveAllListeners();
                    SignallerBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    Signaller.enabled = true;
                    SignallerBtn.gameObject.SetActive(true);
                    SignallerBtn.interactable = !inTutorial;
                    break;
                }
                case "Chief Engineer":
                {
                    if (!ChiefEngineerBtn.gameObject.activeSelf)
                    {
                        ChiefEngineerBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    }
                    
                    ChiefEngineer.sprite = image;
                    ChiefEngineerBtn.onClick.RemoveAllListeners();
                    ChiefEngineerBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    ChiefEngineer.enabled = true;
                    ChiefEngineerBtn.gameObject.SetActive(true);
                    ChiefEngineerBtn.interactable = !inTutorial;
                    break;
                }
                case "Mascot":
                {
                    if (!MascotBtn.gameObject.activeSelf)
                    {
                        MascotBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    }
                    
                    Mascot.sprite = image;
                    MascotBtn.onClick.RemoveAllListeners();
                    MascotBtn.onClick.AddListener(() => OpenStorylet(storyletId));
                    Mascot.enabled = true;
                    MascotBtn.gameObject.SetActive(true);
                    MascotBtn.interactable = !inTutorial;
                    break;
                }
            }
        }

        /// <summary>
        /// The button is hidden and moved to the last sibling index, so the empty slot sits behind
        /// the visible officers. Names outside the five cases are ignored.
        /// </summary>
        public void ClearOfficer(string slotCategoryCategory)
        {
            // This function and the AssignOfficer function ensures we don;t clear the current officer HUD fields if another scene tries to clear them for non present officers
            switch (slotCategoryCategory.ToString())
            {
                case "First Officer":
                {
                    FirstOfficerBtn.gameObject.SetActive(false);
                    FirstOfficerBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    FirstOfficer.sprite = null;
                    FirstOfficerBtn.onClick.RemoveAllListeners();
                    FirstOfficer.enabled = false;
                    break;
                }
                case "Quartermaster":
                {
                    QuartermasterBtn.gameObject.SetActive(false);
                    QuartermasterBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    Quartermaster.sprite = null;
                    QuartermasterBtn.onClick.RemoveAllListeners();
                    Quartermaster.enabled = false;
                    break;
                }
                case "Signaller":
                {
                    SignallerBtn.gameObject.SetActive(false);
                    SignallerBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    Signaller.sprite = null;
                    SignallerBtn.onClick.RemoveAllListeners();
                    Signaller.enabled = false;
                    break;
                }
                case "Chief Engineer":
                {
                    ChiefEngineerBtn.gameObject.SetActive(false);
                    ChiefEngineerBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    ChiefEngineer.sprite = null;
                    ChiefEngineerBtn.onClick.RemoveAllListeners();
                    ChiefEngineer.enabled = false;
                    break;
                }
                case "Mascot":
                {
                    MascotBtn.gameObject.SetActive(false);
                    MascotBtn.gameObject.transform.SetSiblingIndex(OfficerContainer.childCount - 1);
                    Mascot.sprite = null;
                    MascotBtn.onClick.RemoveAllListeners();
                    Mascot.enabled = false;
                    break;
                }
            }
        }

        void DummyAction() { }

        void OpenStorylet(int storyletId)
        {
            // An id of zero or below counts as no storylet, so a button bound to it does nothing
            // when clicked.
            if (storyletId > 0)
                _storyletController.OpenOfficerStorylet(storyletId);
        }

        /// <summary>
        /// With hide true only the flag is set and pres is not touched. With hide false, the given
        /// presenter's object is activated when pres is not null, and the flag is cleared.
        /// </summary>
        public void OfficerToggle(IOfficerHudPresenter pres, bool hide)
        {
            if (hide)
            {
                _officersHidden = true;
                return;
            }
            
            if (pres != null)
            {
                pres.Trans.gameObject.SetActive(true);
            }

            _officersHidden = false;
        }

        // Will trigger all the visual elements that display new officer points are available
        public void LevelUpArrowShouldGlow(bool shouldGlow, int pointsAvailable, int level)
        {
            // Level and points are stored before Redraw so the tooltip it builds shows the new
            // values.
            _level = level;
            _pointsAvailable = pointsAvailable;
            // Drives the Animator's PointAvailable integer with 1 when the arrow should glow and 0
            // otherwise.
            Animator.SetInteger("PointAvailable", shouldGlow ? 1 : 0);
            
            Redraw();
        }

        // Triggers all effects when the current experience level changes
        public void CurrentExpChanged(int currentXp, int nextLevelXpRequired)
        {
            // Each setter calls Redraw, so this redraws twice, and the first pass pairs the new
            // current value with the old maximum.
            CurrentXP = currentXp;
            MaxXP = nextLevelXpRequired;
        }

        void Redraw()
        {
            // Guards the division below. MaxXP stays 0 until a maximum is supplied, so
            // LevelUpArrowShouldGlow alone draws nothing before CurrentExpChanged has run.
            if (MaxXP == 0) // if we dont have the max xp, cant update the tooltip so returning
                return;

            // Updates the mask to show current level progress
            LevelXpPercent.Percent = (float)CurrentXP / (float)MaxXP;
            
            // The tooltip is bound again on every Redraw, and the returned trigger replaces
            // _longHover. With level 3, 150/400 experience and 2 points it reads "Level: 3",
            // "Experience: 150/400", "Character Points: 2", then the prompt to spend points. With
            // zero points the prompt offers to view Facets instead.
            _longHover = Tooltip.BindReturnObservable(CharProgAvatarButton.gameObject,
                _characterName,
                $"Level: {_level}" + "\n" +
                "Experience: " + $"{CurrentXP}/{MaxXP}" + "\n" +
                $"Character Points: {_pointsAvailable}" +
                (_pointsAvailable > 0 ? "\n\n<b><i>Click to spend Character Points</i></b>" : "\n\n<b><i>Click to view Facets</i></b>"));
        }

	/// <summary>
	/// Writing either property calls Redraw at once, and Redraw reads the other property's current
	/// value.
	/// </summary>
	public int CurrentXP { get { return this._currentXp; } set { this._currentXp = value; Redraw(); } }
	public int MaxXP { get { return this._maxXp; } set { this._maxXp = value; Redraw(); } }

        /// <summary>
        /// Needs Init to have run first, because Init creates _disposables. Every stored
        /// subscription is disposed, the list is replaced with an empty one, and the HUD object is
        /// destroyed.
        /// </summary>
        public override void Dispose()
        {
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
            Destroy(gameObject);
        }
    }
}
