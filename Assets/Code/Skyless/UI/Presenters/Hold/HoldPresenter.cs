/*
 * Drives the ship hold panel: it shows the ship's name, model, currency, stats and fuel
 * efficiency, draws fill bars for the hold and for contraband, and scrolls its scroll rect from
 * controller input. Initialise subscribes UpdateAxis to the player input stream. UpdateAxis sets a
 * vertical speed, and while the controller service reports the side panel active, Update adds that
 * speed to the scroll position each frame and then decays it. Setting any of the four count
 * properties redraws its bar at once. A GameObject passed to StoreProspectToSelectGameObj is
 * handed to the input handler in the next LateUpdate and then forgotten.
 */
using System;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Rewired;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class HoldPresenter : PanelPresenter, IHoldPresenter
    {
        #region Injectables

        [Inject] private IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private IGameState _gameState;
        [Inject] private IPlayerInput _playerInput;
        [Inject] private IControllerService _controllerService;
        #endregion
        
        #region Unity Hooks
        public CanvasGroup CanvasGroup;
        private int _numberOfContrabandItems;

        private int _currentMaxContraband;

        private int _numberOfHoldItems;

        private int _currentMaxHold;

        /// <summary>
        /// Explicit interface members pass straight through to the public inspector fields, so
        /// interface callers and the inspector share the same objects.
        /// </summary>
        CanvasGroup IHoldPresenter.CanvasGroup
        {
            get => CanvasGroup;
            set => CanvasGroup = value;
        }


        Selectable[] IHoldPresenter.ShipStats => ShipStats;

        Button IHoldPresenter.JettisonButton => JettisonButton;

        Button IHoldPresenter.SwitchButton => SwitchButton;
        /// <summary>
        /// Each setter redraws its bar immediately, so the bar is drawn from whatever the partner
        /// value (count or max) holds at that moment.
        /// </summary>
        public int NumberOfContrabandItems
        {
            get => _numberOfContrabandItems;
            set
            {
                _numberOfContrabandItems = value;
                UpdateContrabandPercentageBar();
            }
        }
        public int CurrentMaxContraband
        {
            get => _currentMaxContraband;
            set
            {
                _currentMaxContraband = value;
                UpdateContrabandPercentageBar();
            }
        }
        public int NumberOfHoldItems
        {
            get => _numberOfHoldItems;
            set
            {
                _numberOfHoldItems = value;
                UpdateHoldPercentageBar();
            }
        }
        public int CurrentMaxHold
        {
            get => _currentMaxHold;
            set
            {
                _currentMaxHold = value;
                UpdateHoldPercentageBar();
            }
        }
        public override bool HasSecondary => false;
        

        public Button SwitchButton;

        public TextMeshProUGUI Name;

        public TextMeshProUGUI ModelName;

        public TextMeshProUGUI CurrencyText;

        public TextMeshProUGUI Hold;

        public TextMeshProUGUI Quarters;

        public TextMeshProUGUI Hull;

        public TextMeshProUGUI FuelEfficiency;

        public TextMeshProUGUI SmuggleText;

        public RectTransform DiagramContainer;

        public RectTransform ProspectsGrid;

        public RectTransform HoldGrid;

        public GameObject SmuggleBarRoot;

        public Slider HoldBar;

        public Slider SmuggleBar;

        public Button JettisonButton;

        public Selectable[] ShipStats;

        public ChromelessScrollRect ScrollRect;


        /// <summary>
        /// Pending selection target, set by StoreProspectToSelectGameObj and consumed and cleared
        /// in LateUpdate.
        /// </summary>
        private GameObject _prospectToSelect;
        public GameObject RowPrototype;
        public HoldThingPresenter ThingPresenterPrototype;

        public GameObject GetRowPrototype()
        {
            return RowPrototype;
        }
        public HoldThingPresenter GetThingPresenterPrototype()
        {
            return ThingPresenterPrototype;
        }

        public RectTransform GetDiagramContainer()
        {
            return DiagramContainer;
        }

        public RectTransform GetProspectContainer()
        {
            return ProspectsGrid;
        }

        public RectTransform GetHoldContainer()
        {
            return HoldGrid;
        }

        public override string PrefabPath
        {
            get => "Prefabs/UI/Views/Hold/Hold";
        }

        private void Start()
        {
            // Adds a click sound to the switch button's listeners.
            SwitchButton.onClick.AddListener(() =>
            {
                SfxService.Play(SfxService.SFXList.ButtonClick);

            });

        }
        #endregion

        /// <summary>
        /// The row and thing prototypes are templates, so they are hidden here to keep them off
        /// screen. The input subscription made here is disposed in OnDestroy.
        /// </summary>
        public void Initialise(PossessionPresentation shipPresentation, int currency)
        {
            RowPrototype.SetActive(false);
            ThingPresenterPrototype.gameObject.SetActive(false);

            Name.text = shipPresentation.NameWithoutSuffix;

            ModelName.text = shipPresentation.BaseName;

            CurrencyText.text = currency.ToString();

            _disposable = _playerInput.WhenUpdate.Subscribe(UpdateAxis);

            Tooltip.Bind(JettisonButton.gameObject, "Jettison cargo");

        }

        public void UpdateSovereigns(int currency)
        {
            CurrencyText.text = currency.ToString();
        }
        /// <summary>
        /// Scroll speeds in normalized units, scaled by _speedMultiplier when applied and decayed
        /// every active frame in Update.
        /// </summary>
        public float _xSpeed;
        public float _ySpeed;

        private const float _speedMultiplier = 0.05f;
        /// <summary>
        /// Ignores every option except UIScroll. Any nonzero velocity sets _ySpeed to the full Up
        /// or Down value whatever its size. A zero velocity leaves the speeds alone, so the decay
        /// in Update continues.
        /// </summary>
        public void UpdateAxis(ControlVelocity controlVelocity)
        {
            if(controlVelocity.Option != ControlOption.UIScroll) return;
            
            if (controlVelocity.Velocity > 0 || controlVelocity.Velocity < 0)
            {
                _xSpeed = _xSpeed;
                _ySpeed = controlVelocity.Velocity > 0 ? Up : Down;

            }
            else
            {
                _xSpeed = _xSpeed;
                _ySpeed = _ySpeed;
            }
        }
        
        /// <summary>
        /// Example: at vertical position 0.5 with _ySpeed 0.6, the new position is 0.5 + 0.6 × 0.05
        /// = 0.53, and the speed drops to 0.54, because Lerp toward 0 by 0.1 multiplies it by 0.9.
        /// </summary>
        private void Update()
        {
            // While the side panel is inactive the speeds are not decayed either, so they keep
            // their value until the panel becomes active again.
            if(!_controllerService.SidePanelActive()) return;
            _hPos = ScrollRect.horizontalNormalizedPosition + _xSpeed * _speedMultiplier;
            _vPos = ScrollRect.verticalNormalizedPosition + _ySpeed * _speedMultiplier;
            

            
            _xSpeed = Mathf.Lerp(_xSpeed, 0, 0.1f);
            _ySpeed = Mathf.Lerp(_ySpeed, 0, 0.1f);

            
            // Positions are clamped to 0..1 only for Clamped scroll rects. With other movement
            // types the value is passed on unclamped.
            if (ScrollRect.movementType == UnityEngine.UI.ScrollRect.MovementType.Clamped)
            {
                _hPos = Mathf.Clamp01(_hPos);
                _vPos = Mathf.Clamp01(_vPos);

            }           
            
            ScrollRect.normalizedPosition = new Vector2(_hPos, _vPos);

        }
        /// <summary>
        /// Speeds that UpdateAxis assigns for positive and negative scroll input.
        /// </summary>
        public float Up = 0.6f;
        public float Down = -0.6f;
        private float _hPos;
        private float _vPos;

        private IDisposable _disposable;   
        /// <summary>
        /// Disposes the input subscription so UpdateAxis is no longer called after this object is
        /// destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            _disposable?.Dispose();
            base.OnDestroy();
        }

        
        public void StoreProspectToSelectGameObj(GameObject prospectToSelect)
        {
            _prospectToSelect = prospectToSelect;
        }

        /// <summary>
        /// LateUpdate runs after every Update of the frame. Setting the first selection here and
        /// then nulling the field applies each stored target exactly once.
        /// </summary>
        private void LateUpdate()
        {
            if (_prospectToSelect != null)
            {
                _runtimeInputHandler.SetFirstSelected(_prospectToSelect);
                _prospectToSelect = null;
            }
        }
        #region External update methods

        public void UpdateName(PossessionPresentation shipPresentation)
        {
            Name.text = shipPresentation.NameWithoutSuffix;
            ModelName.text = shipPresentation.BaseName;
        }

        /// <summary>
        /// The max is set first so the second redraw uses the new max along with the new count.
        /// </summary>
        public void SetOccupiedHold(int current, int max)
        {
            CurrentMaxHold = max;
            NumberOfHoldItems = current;
        }

        /// <summary>
        /// The count is set before the max, so the first redraw uses the old max and the second one
        /// corrects it.
        /// </summary>
        public void SetOccupiedContraband(int current, int max)
        {
            NumberOfContrabandItems = current;
            CurrentMaxContraband = max;
        }

        /// <summary>
        /// Shown as crew/quarters and hull/maxHull. The tooltips are bound to the text objects'
        /// parents.
        /// </summary>
        public void SetEnhancements(int quarters, int crew, int maxHull, int hull)
        {
            Quarters.text = crew + "/" + quarters;
            Hull.text = hull + "/" + maxHull;
            Tooltip.Bind(Hull.transform.parent.gameObject, "Armour", $"This Locomotive has a base armour rating of {maxHull}.");
            Tooltip.Bind(Quarters.transform.parent.gameObject, "Quarters", $"Your Locomotive can carry a maximum of {quarters} crew.");
        }

        public void SetFuelEfficiency(float fuelEfficiency)
        {
            // Rounds up to two decimals: 1.234 becomes Ceil(123.4) / 100 = 1.24.
            var efficiency = Mathf.Ceil(fuelEfficiency * 100f) / 100f;
            string adjective = "Standard";
            // Above 1.3 reads Economical, below 0.7 reads Improvident, and anything else,
            // including exactly 1.3 or 0.7, stays Standard.
            if (efficiency > 1.3)
            {
                adjective = "Economical";
            }
            if (efficiency < 0.7)
            {
                adjective = "Improvident";
            }
            FuelEfficiency.text = "x" + efficiency;
            Tooltip.Bind(FuelEfficiency.transform.parent.gameObject, "Fuel Efficiency", $"x{efficiency} ({adjective})\n\nThe more you carry, the faster your engine consumes fuel.");
        }



        public void UpdateHoldPercentageBar()
        {
            // An empty hold gives 0 without dividing. Otherwise the bar value is count/max, e.g. 5
            // of 20 gives 0.25.
            if (NumberOfHoldItems != 0)
            {
                HoldBar.value = (float)NumberOfHoldItems / (float)CurrentMaxHold;
            }
            else
            {
                HoldBar.value = 0;
            }
            // "D2" pads to at least two digits: 5 and 20 give "05/20", while three-digit values
            // print in full.
            this.Hold.text = NumberOfHoldItems.ToString("D2") + "/" + CurrentMaxHold.ToString("D2");
        }
        
        public void UpdateContrabandPercentageBar()
        {
            // A zero contraband capacity hides the whole bar, text included, and skips the rest.
            if (CurrentMaxContraband == 0)
            {
                SmuggleBarRoot.SetActive(false);
                return;
            }

            SmuggleBarRoot.SetActive(true);
            string triggerText = NumberOfContrabandItems.ToString("D2");
            // Over capacity, the count turns red and the bar is pinned full. For example, 7 of 5
            // shows a red "07", then "/05", with value 1, while 3 of 5 gives 0.6.
            if (CurrentMaxContraband < NumberOfContrabandItems)
            {
                triggerText = "<color=#FF4444FF>" + triggerText + "</color>";
                SmuggleBar.value = 1;

            }
            else
            { 
                if (NumberOfContrabandItems != 0)
                {
                    SmuggleBar.value =(float) NumberOfContrabandItems / (float) CurrentMaxContraband;
                }
                else
                {
                    SmuggleBar.value = 0;
                }
            }
            this.SmuggleText.text = triggerText + "/" + CurrentMaxContraband.ToString("D2");
        }

        #endregion

    }
}
