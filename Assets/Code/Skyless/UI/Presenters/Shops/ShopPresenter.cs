/*
 * Runs a shop panel's buy/sell screen. It shows the shop's text, the currency and hold figures,
 * switches between buying and selling and between hold and bank as the destination, and drives
 * animator states from the transaction figures it is given. Initialize must run first: it stores
 * the caller's callbacks (buy/sell toggles, validity check, item reset), which later switches and
 * the per-frame Update call back into, and it subscribes to gamepad state and player input.
 * StorePanel supplies the item presenters that ScrollTo scans each frame to keep the selected one
 * in view. Dispose releases subscriptions and destroys the panel object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Sirenix.Utilities;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Unity.Extensions.UI;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    public class ShopPresenter : PanelPresenter, IShopPresenter
    {
        #region Prefabs

        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI CurrencyText;
        public TextMeshProUGUI TransactionCurrencyText;
        public Image ArrowImage;
        public TextMeshProUGUI MaxHoldText;
        public TextMeshProUGUI OccupiedHoldText;
        public Button TransactionButton;
        public TextMeshProUGUI TransactionButtonTxt;
        public Button BuyButton;
        public Button SellButton;
        public Button HoldButton;
        public Button BankButton;
        public Button CloseButton;
        public GameObject BuyingArrow;
        public GameObject SellingArrow;
        public RectTransform AvailabilityContainer;
        public ChromelessScrollRect ScrollRect;
        public RectTransform FooterContainer;
        public RectTransform AvailabilityTable;
        public Animator ShopInterface;
        public Animator ShopTipsAnimator;
        public CanvasGroup ShopCanvasGroup;
        public Button BuyingResetBtn;
        public Button SellingResetBtn;
        #endregion

        #region Properties

        /// <summary>
        /// These explicit implementations expose the serialized fields and private state to callers
        /// only through IShopPresenter.
        /// </summary>
        CanvasGroup IShopPresenter.ShopCanvasGroup { get => ShopCanvasGroup; set => ShopCanvasGroup = value; }
        RectTransform IShopPresenter.FooterContainer { get => FooterContainer; set => FooterContainer = value; }
        RectTransform IShopPresenter.AvailabilitiesContainer => AvailabilityContainer;
        ChromelessScrollRect IShopPresenter.ScrollRect => ScrollRect;
        bool IShopPresenter.Buying => _buy;
        bool IShopPresenter.ToHold => _toHold;
        IAvailabilityPresenter IShopPresenter.CurrentlySelected { get => _currentlySelected; set => _currentlySelected = value; }
        System.IObservable<Unit> IShopPresenter.OnCloseClick => CloseButton.OnClickAsObservable();
        #endregion

        #region Fields
        [Inject]
        private IGameState _gameState;
        [Inject]
        private IPlayerInput _playerInput;
        [Inject]
        private ICharacterService _characterService;
        [Inject]
        private IControllerService _controllerService;
        /// <summary>
        /// Set after the first Initialize so that a repeat Initialize does not add the two gamepad
        /// subscriptions again.
        /// </summary>
        private bool _hasBeenSetup;
        /// <summary>
        /// Divisor of the scroll lerp factor. At roughly 60 fps (delta about 0.0167 s) each frame
        /// moves about 28% of the remaining distance.
        /// </summary>
        private float _lerpTime = 0.06f;
        private bool _buy;
        private bool _toHold;
        private Action _buyButtonToggle;
        private Action _sellButtonToggle;
        private IList<IDisposable> _disposables;
        private RectTransform _panelRect;
        private ScrollRect _scrollRect;
        private float _itemHeight;
        private bool _heightStored;
        private bool _beginScrollCheck;
        private bool _isOpen;
        private List<IAvailabilityPresenter> _itemButtons;
        private bool _shouldAutoScroll;
        private bool _bankAvailable;
        private int _currBtnIndex;
        private float _verticalPosition;
        /// <summary>
        /// Value that keyboard navigation writes into _cooldown. Any positive value keeps the
        /// auto-scroll coroutine looping.
        /// </summary>
        private const float COOLDOWN = 2.0f;
        /// <summary>
        /// The vertical navigation velocity must exceed this magnitude, in either direction, to
        /// count as input.
        /// </summary>
        private float Deadzone = 0.25f;
        private float _cooldown;
        /// <summary>
        /// Called every frame by Update with the current buy/sell mode. It decides whether the
        /// transaction button is enabled.
        /// </summary>
        private Func<bool, bool> _validTransactionCheck;
        private int _maxHold;
        private int _occupiedHold;
        private Action _resetItems;
        private IAvailabilityPresenter _currentlySelected;
        #endregion

        public override string PrefabPath => "Prefabs/UI/Views/Shops/Shop";

        private void Start()
        {
            // Start adds only the click sound. The real button actions are bound in Initialize.
            BuyButton.onClick.AddListener(() => SfxService.Play(SfxService.SFXList.ButtonClick));
            SellButton.onClick.AddListener(() => SfxService.Play(SfxService.SFXList.ButtonClick));
            HoldButton.onClick.AddListener(() => SfxService.Play(SfxService.SFXList.ButtonClick));
            BankButton.onClick.AddListener(() => SfxService.Play(SfxService.SFXList.ButtonClick));
            CloseButton.onClick.AddListener(() => SfxService.Play(SfxService.SFXList.ButtonClick));
        }

        /// <summary>
        /// Binds the shop data and caller callbacks, resets the mode to buying into the hold, and
        /// refreshes stats and animator headers. The resetItems argument is invoked during this
        /// call through SwitchHeaders, so it must already be usable.
        /// </summary>
        public void Initialize(Shop shop, int currency, int occupiedHold, int maxHold, Action onBuyClick, Action onSellClick, Func<bool, bool> validTransactionCheck, Action transactionCallback, bool bankAvailable, Action resetItems)
        {
            _bankAvailable = bankAvailable;
            BankButton.interactable = _bankAvailable;
            _disposables = new List<IDisposable>();
            _resetItems = resetItems;
            _validTransactionCheck = validTransactionCheck;
            // The destination starts as the hold on every Initialize.
            _toHold = true;
            Title.text = shop.Name;
            Description.text = shop.Description;
            TransactionButton.SetOnClick(transactionCallback);
            BuyingResetBtn.SetOnClick(_resetItems);
            SellingResetBtn.SetOnClick(_resetItems);
            BuyButton.SetOnClick(() => SwitchBuyingSelling(true));
            SellButton.SetOnClick(() => SwitchBuyingSelling(false));
            HoldButton.SetOnClick(() => SwitchDestination(true));
            BankButton.SetOnClick(() => SwitchDestination(false));

            // The footer is shown only while a gamepad is active.
            if (FooterContainer != null) FooterContainer.gameObject.SetActive(_gameState.GamepadActive.Value);

            if (!_hasBeenSetup)
            {
                // Together these two filters call ToggleFooter for every value GamepadActive
                // emits, whether true or false. ToggleFooter then reads the current value itself.
                _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => ToggleFooter()));
                _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => ToggleFooter()));
            }
            _hasBeenSetup = true;
            _buy = true;
            _buyButtonToggle = onBuyClick;
            _sellButtonToggle = onSellClick;
            // Each input update is routed to EnableKeyboardControls, which may turn on
            // auto-scrolling.
            _disposables.Add(_playerInput.WhenUpdate.Subscribe(EnableKeyboardControls));
            _heightStored = false;
            _beginScrollCheck = false;
            _isOpen = true;
            UpdateStats(currency, occupiedHold, maxHold, bankAvailable);
            SwitchHeaders();
            // Tips appear only when a gamepad is active and the shop is the controller's active
            // panel.
            if(_gameState.GamepadActive.Value && _controllerService.IsActivePanel(Game.Enums.PanelType.Shop))
            {
                UpdateTipContext();
            }
        }

        public void ShowTips(bool showTips)
        {
            if (!showTips)
            {
                ShopTipsAnimator.SetBool("DisplayTips", false);
                ShopTipsAnimator.SetBool("DisplaySellTips", false);
            }
            else
            {
                UpdateTipContext();
            }
        }

        private void UpdateTipContext()
        {
            // Exactly one tips flag ends up true. Buying sets DisplayTips and clears
            // DisplaySellTips; selling does the reverse.
            ShopTipsAnimator.SetBool((_buy) ? "DisplayTips" : "DisplaySellTips", true);
            ShopTipsAnimator.SetBool((!_buy) ? "DisplayTips" : "DisplaySellTips", false);
        }

        #region Toggle Panel Functions

        public void ResetTransaction()
        {

        }

        public void ToggleBuySellDestination()
        {
            SwitchDestination(!_toHold);
        }

        private void SwitchDestination(bool toHold)
        {
            // A switch to the bank is ignored if the bank was unavailable at Initialize.
            // UpdateStats changes only the button, not this flag.
            if (!toHold && !_bankAvailable) return;
            _toHold = toHold;
            SwitchHeaders();
        }

        /// <summary>
        /// Pushes the current mode and destination to the animator, then has the caller reset the
        /// selected items.
        /// </summary>
        private void SwitchHeaders()
        {
            ShopInterface.SetBool("Buying", _buy);
            ShopInterface.SetBool("ToHold", _toHold);
            _resetItems();
        }

        /// <summary>
        /// Flips the buy/sell mode unless the player is in the chart.
        /// </summary>
        private void TogglePanels()
        {
            if (_gameState.InChart) return;

            _buy = !_buy;

            if (_buy)
            {
                BuyToggleCalled();
            }
            else
            {
                SellToggleCalled();
            }
        }

        /// <summary>
        /// Sets the mode, refreshes the headers and runs the caller's buy or sell callback. It
        /// updates the tips for a gamepad and then resets the items once more.
        /// </summary>
        public void SwitchBuyingSelling(bool buying)
        {
            UnityEngine.Debug.Log("Switching");
            _buy = buying;
            if (_buy)
            {
                BuyToggleCalled();
            }
            else
            {
                SellToggleCalled();
            }
            if (_gameState.GamepadActive.Value)
            {
                UpdateTipContext();
            }
            _resetItems();
        }

        /// <summary>
        /// The headers and item reset run before the caller's onBuyClick callback.
        /// </summary>
        private void BuyToggleCalled()
        {
            SwitchHeaders();
            _buyButtonToggle();
        }

        private void SellToggleCalled()
        {
            SwitchHeaders();
            _sellButtonToggle();
        }

        /// <summary>
        /// The _isOpen check keeps a late gamepad change from touching the footer once Dispose has
        /// run.
        /// </summary>
        private void ToggleFooter()
        {
            if (_isOpen && FooterContainer != null)
            {
                FooterContainer.gameObject.SetActive(_gameState.GamepadActive.Value);
            }
        }

        #endregion

        /// <summary>
        /// Only the currency is written to text here. The hold figures are stored for
        /// TransactionValidity to use later.
        /// </summary>
        public void UpdateStats(int currency, int occupiedHold, int maxHold, bool bankAvailable)
        {
            CurrencyText.text = $"{currency}";
            _maxHold = maxHold;
            _occupiedHold = occupiedHold;
            BankButton.interactable = bankAvailable;
        }

        #region IDisposable Functions 
        /// <summary>
        /// Clears _isOpen first so that ToggleFooter stops acting, then disposes every subscription
        /// and destroys the panel's GameObject.
        /// </summary>
        public override void Dispose()
        {
            _isOpen = false;
            _disposables.ForEach(x => { x.Dispose(); });
            _disposables = new List<IDisposable>();
            UnityEngine.Object.Destroy(gameObject);
        }

        public override bool HasSecondary => true;
        #endregion

        #region IPanel Functions

        /// <summary>
        /// Keeps the non-null item presenters. It recomputes the scroll target from the last
        /// selected index over the active items, e.g. index 2 of 5 active items gives 1 - 2/4 =
        /// 0.5.
        /// </summary>
        public void StorePanel(List<IAvailabilityPresenter> items)
        {
            _itemButtons = new List<IAvailabilityPresenter>();
            _itemButtons = items.Where(x => !x.Equals(null)).ToList();
            _verticalPosition = 1 - ((float)_currBtnIndex /(float)(((from x in _itemButtons where x.Trans.gameObject.activeSelf select x).Count())-1));
        }
        #endregion

        /// <summary>
        /// Builds the price label and projected hold count, then sets the animator. Example:
        /// buying, price 30 shows "-30"; selling shows "+30"; a price of 0 shows "-". A negative
        /// price gets no added sign.
        /// </summary>
        public void TransactionValidity(bool isRoom, bool canAfford, int quantity, int priceorcost)
        {
            string toOrForString = string.Empty;
            string costString = string.Empty; 
            
            if(priceorcost > 0)
            {
                costString = _buy ? "-" : "+";
            }

            if (priceorcost == 0)
            {
                toOrForString = "-";
            }
            else
            {
                toOrForString = costString + priceorcost ;
            }

            // The reset buttons are enabled only while a positive quantity is chosen.
            BuyingResetBtn.interactable = quantity > 0;
            SellingResetBtn.interactable = quantity > 0;

            TransactionCurrencyText.text = toOrForString;
            string maxHold = $"/{_maxHold}";
            MaxHoldText.text = maxHold;
            int holdFishesCount = 0;
            // Buying into the hold adds the quantity and selling subtracts it, e.g. occupied 10,
            // quantity 3 gives 13 or 7. With the bank as the destination the count stays 0.
            if (_toHold)
            {
                holdFishesCount = _buy ? _occupiedHold + quantity : _occupiedHold - quantity;
            }
            string inHold = $"{holdFishesCount}";
            OccupiedHoldText.text = inHold;

            // A zero price plays the default currency state. Otherwise a trigger is set, yellow if
            // affordable and red if not.
            if (priceorcost == 0)
            {
                ShopInterface.Play("SovereignDefault");
            }
            else
            {
                ShopInterface.SetTrigger(canAfford ? "SovereignYellow" : "SovereignRed");
            }
            // The arrow stays default when the hold is unchanged and goes red when over capacity,
            // e.g. max 20, occupied 18, buying 3 gives 21. A rise within capacity goes yellow. A
            // drop below the occupied count sets no arrow trigger.
            if (holdFishesCount == _occupiedHold)
            {
                ShopInterface.Play(_buy ? "ArrowDefaultUp" : "ArrowDefaultDown");
            }
            else if (holdFishesCount > _maxHold)
            {
                ShopInterface.SetTrigger("ArrowUpRed");
            }
            else if (holdFishesCount > _occupiedHold)
            {
                ShopInterface.SetTrigger(holdFishesCount > _occupiedHold ? "ArrowUpYellow" : "ArrowDownYellow");
            }

        }

        /// <summary>
        /// Each frame this refreshes the button label and its enabled state and colour from the
        /// validity check. It auto-scrolls while a gamepad is active or after recent keyboard
        /// navigation.
        /// </summary>
        private void Update()
        {
            var autoScroll = _shouldAutoScroll || _gameState.GamepadActive.Value;
            TransactionButtonTxt.text = _buy ? "Buy" : "Sell";
            if (_validTransactionCheck != null)
            {
                var state = _validTransactionCheck(_buy);
                TransactionButton.interactable = state;
                TransactionButtonTxt.color = state ? Color.white : Color.grey;
            }
            if (!autoScroll) return;
            ScrollTo();
        }

        /// <summary>
        /// Finds the selected item among the active items and eases the list toward it, where 1 is
        /// the top. Example: 5 active items with index 1 selected gives 1 - 1/4 = 0.75. Max(1, …)
        /// keeps a single item from dividing by zero. StorePanel must have supplied the items
        /// before this runs.
        /// </summary>
        private void ScrollTo()
        {
            var itemButtons = (from x in _itemButtons where x.Trans.gameObject.activeSelf select x).ToList();
            var item = itemButtons.FirstOrDefault(x => x.CurrentlySelected);

            if (item != null)
            {
                _currentlySelected = item;
                var currentBtnIndex = itemButtons.IndexOf(item);
                _currBtnIndex = Mathf.Clamp(currentBtnIndex, 0, itemButtons.Count - 1);
                _verticalPosition = 1 - (float)_currBtnIndex / Mathf.Max(1, itemButtons.Count - 1);
                // Unscaled delta keeps scrolling going even when the time scale is changed. Any
                // frame longer than 0.06 s gives a factor above 1, which Mathf.Lerp clamps, so the
                // list snaps straight to the target.
                ScrollRect.verticalNormalizedPosition = Mathf.Lerp(ScrollRect.verticalNormalizedPosition, _verticalPosition, Time.unscaledDeltaTime / _lerpTime);
            }
            else
            {
                _currentlySelected = null;
            }
        }

        /// <summary>
        /// Acts only without a gamepad, and only on vertical UI navigation beyond the deadzone. An
        /// expired cooldown starts the coroutine; otherwise the cooldown is just refreshed.
        /// </summary>
        private void EnableKeyboardControls(ControlVelocity controlVelocity)
        {
            if (_gameState.GamepadActive.Value) return;

            if((controlVelocity.Option == ControlOption.UINavigationVertical))
            {
                if(controlVelocity.Velocity < -Deadzone || controlVelocity.Velocity > Deadzone)
                {
                    if(_cooldown <= 0.0f)
                    {
                        _cooldown = COOLDOWN;
                        StartCoroutine(EnabledUIControls());
                    }
                    else
                    {
                        _cooldown = COOLDOWN;
                    }
                }
            }
        }

        /// <summary>
        /// Turns auto-scroll on, zeroes the cooldown and waits one second of scaled time. If
        /// navigation set the cooldown again in the meantime it loops. Otherwise auto-scroll is
        /// switched off.
        /// </summary>
        IEnumerator EnabledUIControls()
        {
            while (_cooldown > 0.0f)
            {
                _shouldAutoScroll = true;
                _cooldown = 0.0f;
                yield return new WaitForSeconds(1.0f);
            }
            _shouldAutoScroll = false;
            yield break;
        }
    }
}
