/*
 * Drives a stepped character-creation screen: each stage has a content panel and a matching header
 * tab, and exactly one panel is shown at a time. Callers first call SetupButtonList, then AddPanel
 * once per stage in enum order, then AssignBackAndContinueButton, and finally Initialise, which
 * opens the first panel. Header clicks, keyboard or controller tabbing, and Continue, Back and
 * Goto all end in UpdateButtonPosition plus ShowPanel. Those two keep the highlighted tab, the
 * back and continue buttons, and the visible panel in step. The current stage lives in
 * _characterCreationStage and is read back by Continue and Back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterCreationPresenter : Presenter, ICharacterCreationPresenter
    {
        [Inject] private IPresenterFactory<ICarrosselButtonPresenter> _buttonPresenterFactory;
        [Inject] private IPreferencesService _preferences;
        [Inject] private IPlayerInput _playerInput;

        public Camera AvatarCamera;
        public GameObject FinalPageHeaders;
        public GameObject DescriptionObject;
        public ICharacterChoicePresenter OriginChoice;
        public ICharacterChoicePresenter AffiliationChoice;
        public ICharacterChoicePresenter AmbitionChoice;
        public HyperText Description;

        /// <summary>
        /// Maps each stage to its panel. It is created in the constructor so AddPanel can fill it
        /// before Initialise runs, and a stage can be registered only once because Dictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        private readonly Dictionary<CharacterCreationStage, IPresenter> _panels;

        public RectTransform HeaderBar, FooterBar, ViewportContent;
        public Transform AvatarSelector;
        private CharacterCreationStage _characterCreationStage;
        /// <summary>
        /// Header tab presenters kept in the order AddPanel was called. Position N-1 is treated as
        /// the tab for the stage whose integer value is N.
        /// </summary>
        private List<ICarrosselButtonPresenter> _buttons;
        private IMenuButtonPresenter _backButton, _continueButton;
        private Button _randomButton;

        /// <summary>
        /// Callbacks supplied by Initialise. The first runs when Continue is pressed on the highest
        /// stage; the second decides whether the continue button may be used on the last tab.
        /// </summary>
        private Action _finishCharacterCreation;
        private Action<IMenuButtonPresenter> _checkStartEligiblity;

        public AvatarPieceData Chin;
        public AvatarPieceData Nose;
        public AvatarPieceData Hair;
        public AvatarPieceData Brow;
        public AvatarPieceData Hat;
        public AvatarPieceData Outfit;

        public CharacterCreationPresenter()
        {
            _panels = new Dictionary<CharacterCreationStage, IPresenter>();
        }

        /// <summary>
        /// These explicit interface members simply forward to the public fields above, so interface
        /// users and direct users see the same objects.
        /// </summary>
        ICharacterChoicePresenter ICharacterCreationPresenter.OriginChoice
        {
            get => OriginChoice;
            set => OriginChoice = value;
        }

        ICharacterChoicePresenter ICharacterCreationPresenter.AffiliationChoice
        {
            get => AffiliationChoice;
            set => AffiliationChoice = value;
        }

        ICharacterChoicePresenter ICharacterCreationPresenter.AmbitionChoice
        {
            get => AmbitionChoice;
            set => AmbitionChoice = value;
        }

        HyperText ICharacterCreationPresenter.PanelDescription
        {
            get => Description;
            set => Description = value;
        }

        AvatarPieceData ICharacterCreationPresenter.Chin { get { return Chin; } }
        AvatarPieceData ICharacterCreationPresenter.Nose { get { return Nose; } }
        AvatarPieceData ICharacterCreationPresenter.Hair { get { return Hair; } }
        AvatarPieceData ICharacterCreationPresenter.Brow { get { return Brow; } }
        AvatarPieceData ICharacterCreationPresenter.Hat { get { return Hat; } }
        AvatarPieceData ICharacterCreationPresenter.Outfit { get { return Outfit; } }
        Camera ICharacterCreationPresenter.AvatarCamera { get { return AvatarCamera; } }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterCreationPanel";

        /// <summary>
        /// The final-page headers and the description object are always shown in opposite states.
        /// </summary>
        public void ToggleHeaders(bool active)
        {
            FinalPageHeaders.SetActive(active);
            DescriptionObject.SetActive(!active);
        }

        public Button ReturnBackButton()
        {
            // Returns null until AssignBackAndContinueButton has supplied a back button.
            return _backButton != null ? _backButton.Button : null;
        }

        public void DestroyButtons()
        {
            // Destroys each tab presenter but leaves them in the list.
            _buttons.ForEach(x => x.Destroy());
        }

        public void Initialise(Action finishCharacterCreation, Action<IMenuButtonPresenter> checkStartEligibility)
        {
            ToggleHeaders(false);
            _finishCharacterCreation = finishCharacterCreation;
            _checkStartEligiblity = checkStartEligibility;

            // With no panels registered, no stage is selected; only the input adjuster is
            // attached.
            if (_panels.Any())
            {
                _characterCreationStage = CharacterCreationStage.Making;
                // horrible I know but I can't find a way to guarantee dictionary ordering
                _panels.First().Value.SetActive(true);
                // Position 1 highlights _buttons[0]. Because this runs UpdateButtonPosition,
                // SetupButtonList and AddPanel must already have run, and _checkStartEligiblity
                // must be set first (done above).
                UpdateButtonPosition(1);
            }

            // TabRight and TabLeft are handed to the adjuster as its callbacks, which lets
            // keyboard or controller input move between stages.
            gameObject.AddComponent<ControllerQuantityAdjuster>().Init(null, TabRight, TabLeft, _playerInput, false);
        }

        // keyboard/controller
        private void TabLeft()
        {
            // The stage is worked out from whichever panel is active, not from
            // _characterCreationStage. The move is skipped when it would fall below value 1; for
            // example, from stage 1, 1-1=0 fails the check.
            var stage = ReturnCurrentStage();
            if (stage - 1 >= 1)
            {
                stage = stage - 1;
                var characterCreationStage = (CharacterCreationStage) Enum.ToObject(typeof(CharacterCreationStage), (int) stage);
                HandleButtonPress(characterCreationStage);
            }
        }

        // keyboard/controller
        private void TabRight()
        {
            var stage = ReturnCurrentStage();
            // The upper bound is the number of enum names. If the enum has 5 names, stage 5 stays
            // put, while stage 4 moves on to 5.
            if (stage + 1 <= Enum.GetNames(typeof(CharacterCreationStage)).Length)
            {
                stage = stage + 1;
                var characterCreationStage = (CharacterCreationStage) Enum.ToObject(typeof(CharacterCreationStage), (int) stage);
                HandleButtonPress(characterCreationStage);
            }

        }

        public void SetupButtonList ()
        {
            // Must be called before AddPanel, because AddPanel appends to this list.
            _buttons = new List<ICarrosselButtonPresenter>();
        }

        public void AssignBackAndContinueButton (IMenuButtonPresenter back, IMenuButtonPresenter continueButton, Button randomBtn)
        {
            // If back or continue is null, UpdateButtonPosition leaves both buttons untouched.
            _backButton = back;
            _continueButton = continueButton;
            _randomButton = randomBtn;
        }
        
        public ICarrosselButtonPresenter AddPanel(IPresenter panel, CharacterCreationStage stage)
        {
            // Panels start hidden; only Initialise or ShowPanel makes one visible.
            panel.SetActive(false);
            _panels.Add(stage, panel);

            // Each tab is created under HeaderBar with empty text, and a click on it opens the
            // stage captured by this closure.
            var button = _buttonPresenterFactory.Create(HeaderBar, string.Empty);

            button.WhenClickButton.Subscribe(x =>
            {
                HandleButtonPress(stage);
            }, x =>
            {
                // An error in the click stream is logged, not rethrown.
                UnityEngine.Debug.LogError(x.Message);
            });

            var navigation = button.Button.navigation;
            // Navigation is set to None, so UI navigation does not select header tabs. Moving
            // between stages goes through TabLeft and TabRight instead.
            navigation.mode = Navigation.Mode.None;
            button.Button.navigation = navigation;

            _buttons.Add(button);
            return button;
        }

        private void HandleButtonPress(CharacterCreationStage stage)
        {
            // A stage value is used directly as a 1-based tab position.
            UpdateButtonPosition((int)stage);
            ShowPanel(stage);
        }

        private void UpdateButtonPosition(int position)
        {
            // Converts the 1-based position into a list index. Stage 3 becomes index 2, so
            // _buttons[2] is highlighted after every tab is cleared.
            position = position - 1;

            _buttons.ForEach(x => x.MarkSelected(false));
            _buttons[position].MarkSelected(true);

            if (_backButton != null && _continueButton != null)
            {
                if (position > 0)
                {
                    _backButton.SetButtonInteractable(true);
                }
                else
                {
                    _backButton.DeactivateButton();
                }

                // The last tab reads "Start Game" and its enabled state is left to the eligibility
                // callback. Every other tab enables continue. With 5 tabs, index 4 gives 4+1 >= 5,
                // which makes it the last.
                _continueButton.ButtonText = position + 1 >= _buttons.Count ? "Start Game" : "Continue";

                if (position + 1 >= _buttons.Count)
                {
                    _checkStartEligiblity(_continueButton);
                }
                else
                {
                    _continueButton.SetButtonInteractable(true);
                }
            }
        }

        private void ShowPanel (CharacterCreationStage stage)
        {
            // The final stage keeps whatever header state its panel sets; every other stage
            // restores the description view.
            if (stage != CharacterCreationStage.Final)
            {
                ToggleHeaders(false);
            }

            _characterCreationStage = stage;
            _panels.Values.ForEach(x => x.SetActive(false));
            // Hiding every panel first ensures only the requested one stays visible. The indexer
            // throws if that stage was never added through AddPanel.
            _panels[stage].SetActive(true);
            // The panel receives the random button and this presenter, so it can drive both
            // itself.
            _panels[stage].HandleActivation(_randomButton, this);
        }

        private int ReturnCurrentStage ()
        {
            // If no panel is active, FirstOrDefault returns a default pair whose Key is the enum's
            // zero value. TabLeft then does nothing, and TabRight moves to stage 1.
            return (int) _panels.FirstOrDefault(x => x.Value.Trans.gameObject.activeSelf).Key;
        }

        Transform ICharacterCreationPresenter.ViewportContent
        {
            get { return ViewportContent; }
        }

        Transform ICharacterCreationPresenter.HeaderBar
        {
            get { return HeaderBar; }
        }

        Transform ICharacterCreationPresenter.FooterBar
        {
            get { return FooterBar; }
        }

        Transform ICharacterCreationPresenter.AvatarSelector
        {
            get { return AvatarSelector; }
        }

        public void Continue(IMenuButtonPresenter back, IMenuButtonPresenter rand, IMenuButtonPresenter cont)
        {
            // Unlike the tab handlers, this uses the stored stage. At the highest enum value it
            // calls the finish callback instead of advancing.
            var stage = (int)_characterCreationStage;

            var max = Enum.GetValues(typeof(CharacterCreationStage)).Cast<int>().Max();
            if (stage < max)
            {
                UpdateButtonPosition(stage + 1);
                ShowPanel((CharacterCreationStage)stage + 1);

                // When the next stage has value 5, back, random and continue are chained
                // explicitly left to right (back ↔ random ↔ continue). Every other stage falls
                // back to automatic navigation.
                if (stage + 1 == 5)
                {
                    var pageNavigation = back.Button.navigation;
                    pageNavigation.mode = Navigation.Mode.Explicit;
                    pageNavigation.selectOnRight = rand.Button;
                    back.Button.navigation = pageNavigation;

                    var pageNavigation2 = rand.Button.navigation;
                    pageNavigation2.mode = Navigation.Mode.Explicit;
                    pageNavigation2.selectOnLeft = back.Button;
                    pageNavigation2.selectOnRight = cont.Button;
                    rand.Button.navigation = pageNavigation2;

                    var pageNavigation3 = cont.Button.navigation;
                    pageNavigation3.mode = Navigation.Mode.Explicit;
                    pageNavigation3.selectOnLeft = rand.Button;
                    cont.Button.navigation = pageNavigation3;
                }
                else
                {
                    var pageNavigation = back.Button.navigation;
                    pageNavigation.mode = Navigation.Mode.Automatic;
                    back.Button.navigation = pageNavigation;

                    var pageNavigation2 = rand.Button.navigation;
                    pageNavigation2.mode = Navigation.Mode.Automatic;
                    rand.Button.navigation = pageNavigation2;

                    var pageNavigation3 = cont.Button.navigation;
                    pageNavigation3.mode = Navigation.Mode.Automatic;
                    cont.Button.navigation = pageNavigation3;
                }
            }
            else
            {
                _finishCharacterCreation();
            }
        }

        public void Back()
        {
            var stage = (int)_characterCreationStage;
            // The tab is moved before the range check, so the position passed is one below the
            // stored stage. For example, stage 3 highlights _buttons[1].
            UpdateButtonPosition(stage - 1);

            var min = Enum.GetValues(typeof(CharacterCreationStage)).Cast<int>().Min();
            // The panel only changes while the stage is above the enum's minimum value.
            if (stage > min)
            {
                ShowPanel((CharacterCreationStage)stage - 1);
            }
        }

        public void Goto(CharacterCreationStage stage)
        {
            // Same path as a header click; it jumps straight to any registered stage.
            UpdateButtonPosition((int)stage);
            ShowPanel(stage);
        }

        /// <summary>
        /// Picks an icon by case-sensitive substring tests on iconName. The first test that matches
        /// wins, so the order matters. For example, "zee-captain" yields originzailor_cc, while a
        /// name containing both "poet" and "iron" yields originpoet_cc.
        /// </summary>
        public Sprite ReturnIcon (string iconName)
        {
            if (iconName.Contains("soldier"))
            {
                return ImageHelper.GetCharacterCreationIcon("originsoldier_cc");
            }

            if (iconName.Contains("academic"))
            {
                return ImageHelper.GetCharacterCreationIcon("originacademic_cc");
            }

            if (iconName.Contains("poet"))
            {
                return ImageHelper.GetCharacterCreationIcon("originpoet_cc");
            }

            if (iconName.Contains("urchin"))
            {
                return ImageHelper.GetCharacterCreationIcon("originurchin_cc");
            }

            if (iconName.Contains("priest"))
            {
                return ImageHelper.GetCharacterCreationIcon("originpriest_cc");
            }

            if (iconName.Contains("zee-captain") || iconName.Contains("zailor"))
            {
                return ImageHelper.GetCharacterCreationIcon("originzailor_cc");
            }

            // This test checks only the capitalised form, so a lower-case "auditor" falls through
            // to the later tests.
            if (iconName.Contains("Auditor"))
            {
                return ImageHelper.GetCharacterCreationIcon("originauditor_cc");
            }

            if (iconName.Contains("revolutionary"))
            {
                return ImageHelper.GetCharacterCreationIcon("originrevolutionary_cc");
            }

            if (iconName.Contains("hearts") || iconName.Contains("Hearts"))
            {
                return ImageHelper.GetCharacterCreationIcon("hearts_cc");
            }

            if (iconName.Contains("mirrors") || iconName.Contains("Mirrors"))
            {
                return ImageHelper.GetCharacterCreationIcon("mirrors_cc");
            }

            if (iconName.Contains("iron") || iconName.Contains("Iron"))
            {
                return ImageHelper.GetCharacterCreationIcon("iron_cc");
            }

            if (iconName.Contains("veils") || iconName.Contains("Veils"))
            {
                return ImageHelper.GetCharacterCreationIcon("veils_cc");
            }

            if (iconName.Contains("wealth") || iconName.Contains("Wealth"))
            {
                return ImageHelper.GetCharacterCreationIcon("heirloomwealth_cc");
            }

            if (iconName.Contains("fame") || iconName.Contains("Fame"))
            {
                return ImageHelper.GetCharacterCreationIcon("heirloomsongofthesky_cc");
            }

            if (iconName.Contains("The Truth") || iconName.Contains("The Truth"))
            {
                return ImageHelper.GetCharacterCreationIcon("dyingstar_cc");
            }

            if (iconName.Contains("The Martyr-King's Cup") || iconName.Contains("Martyr-King's"))
            {
                return ImageHelper.GetCharacterCreationIcon("martyrkingscup_cc");
            }

            // Any name that matches nothing gets the hearts icon, the same one used for a "hearts"
            // match.
            return ImageHelper.GetCharacterCreationIcon("hearts_cc");
        }
    }
}
