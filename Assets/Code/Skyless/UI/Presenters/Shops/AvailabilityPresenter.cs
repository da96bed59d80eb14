/*
 * A Unity UI row for one shop offer that lets the player pick how many of an item to buy or sell,
 * shows the unit price and how many they already own, and passes the finished deal to one of four
 * callbacks. Initialize stores the offer, the shop presenter and the callbacks, then runs one of
 * three setups: equipped, buy or sell. The More/Less buttons, controller increments and input
 * fields change the chosen quantity. ProcessExchange reads the quantity back from the displayed
 * text and routes it by buy/sell and hold/bank. Update polls the shop presenter each frame so the
 * owned counts follow its hold/bank mode.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    public class AvailabilityPresenter : Presenter, IAvailabilityPresenter
    {
        public Animator AvailabilityAnimator;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI SovereignBuyCost;
        public TextMeshProUGUI SovereignSellPrice;
        public Text QuantityOfItemsWhenBuying;
        public Text QuantityOfItemsWhenSelling;
        public TextMeshProUGUI QuantityPlayerOwnsText;
        public Text QuantityPlayerOwnsWhenSellingText;
        public Button MoreButton;
        public Button LessButton;
        public Button MoreSellButton;
        public Button LessSellButton;
        public Image Background;
        public Image Icon;
        public Image ContrabandIcon;
        public InputField BuyInputField;
        public InputField SellInputField;
        public Button ShopItemButton;
        private const string QUAD = "<quad class=\"currency\"> ";
        [Inject] IPlayerInput _playerInput;
        [Inject] IGameState _gameState;
        private IDisposable _disposable;
        /// <summary>
        /// Set each frame by Update when the event system's selection is this row's ShopItemButton;
        /// exposed through IAvailabilityPresenter.
        /// </summary>
        private bool _currentlySelected = false;
        public SelectedObjGlowBehaviour GlowScript;
        public SelectedObjGlowBehaviour BuyGlowScript;
        /// <summary>
        /// Update overwrites this each frame with the number parsed from the quantity text, so the
        /// displayed text is the value that counts.
        /// </summary>
        public int CurrentQuantity;
        private int _holdQuantity;
        private int _bankQuantity;
        public int CurrentTotal;
        private int _itemPrice;
        private bool _buyItem;
        private Availability _availability;
        private IShopPresenter _presenter;
        /// <summary>
        /// Cached copy of the presenter's ToHold; Update compares it with the live value to notice
        /// a mode switch and refresh the owned counts once.
        /// </summary>
        private bool _toHold;
        private Action<Quality, ShopTransactionData> _buyToBank;
        private Action<Quality, ShopTransactionData> _sellFromBank;
        private Action<Quality, ShopTransactionData> _buyToHold;
        private Action<Quality, ShopTransactionData> _sellFromHold;
        private bool _equippedItem;
        /// <summary>
        /// True while QuantityCooldown runs; ControllerIncrement ignores input until it clears
        /// after _quantityDelay seconds.
        /// </summary>
        private bool _quantityCoolingdown;
        private float _quantityDelay = 0.15f;
        private Action _transactionCallback;

        Button IAvailabilityPresenter.ShopItemButton { get => ShopItemButton; set => ShopItemButton = value; }

        bool IAvailabilityPresenter.CurrentlySelected => _currentlySelected;
        bool IAvailabilityPresenter.BuyItem => _buyItem;
        Availability IAvailabilityPresenter.Availability => _availability;

        public override string PrefabPath => "Prefabs/UI/Views/Shops/Availability";

        void Start()
        {
            MoreButton.onClick.AddListener(() =>
            {
                SfxService.Play(SfxService.SFXList.ButtonClick);
            });
            LessButton.onClick.AddListener(() =>
            {
                SfxService.Play(SfxService.SFXList.ButtonClick);
            });
            MoreSellButton.onClick.AddListener(() =>
            {
                SfxService.Play(SfxService.SFXList.ButtonClick);
            });
            LessSellButton.onClick.AddListener(() =>
            {
                SfxService.Play(SfxService.SFXList.ButtonClick);
            });
        }

        /// <summary>
        /// The callbacks and the presenter are stored before the setup branch runs, because the
        /// setups read _presenter.ToHold and _availability. The price comes from Cost when buying
        /// and from SellPrice when selling, so one row only ever prices one side.
        /// </summary>
        public void Initialize(Availability availability, bool buy, int playerOwnsQuantity, bool buttonInteractable, int bankQuantity, IShopPresenter presenter, Action<Quality, ShopTransactionData> buyToBank, Action<Quality, ShopTransactionData> sellFromBank, Action<Quality, ShopTransactionData> buyToHold, Action<Quality, ShopTransactionData> sellFromHold, bool equippedItem, Action transactionCallback)
        {
            _transactionCallback = transactionCallback;
            ContrabandIcon.gameObject.SetActive(availability.Quality.Category == Category.Contraband);
            _availability = availability;
            _presenter = presenter;
            _equippedItem = equippedItem;
            _buyToBank = buyToBank;
            _sellFromBank = sellFromBank;
            _buyToHold = buyToHold;
            _sellFromHold = sellFromHold;
            _toHold = _presenter.ToHold;
            _holdQuantity = playerOwnsQuantity;
            _bankQuantity = bankQuantity;
            _buyItem = buy;
            _itemPrice = _buyItem ? availability.Cost : availability.SellPrice;
            AvailabilityAnimator.SetBool("Buying", _buyItem);

            Title.text = availability.Quality.Name;
            Icon.sprite = ImageHelper.GetIcon(availability.Quality.Image, IconSize.Small);
            // An equipped item takes precedence over the buy flag and gets the locked, sell-style
            // layout.
            if (equippedItem)
            {
                EquippedItemSetup(_holdQuantity);
            }
            else if (_buyItem)
            {
                BuyItemSetup(availability);
            }
            else
            {
                SellItemSetup(availability);
            }
            // Listeners are cleared first so a second Initialize on the same row does not stack
            // another selection handler.
            ShopItemButton.onClick.RemoveAllListeners();
            ShopItemButton.onClick.AddListener(() => { EventSystem.current.SetSelectedGameObject(ShopItemButton.gameObject); });
            GlowScript.Init(false, false);
        }

        public void TransactionSubmit()
        {
            _transactionCallback?.Invoke();
        }

        /// <summary>
        /// Nothing happens for a quantity of zero. Otherwise the buy flag picks buying or selling
        /// and the cached _toHold picks the hold or the bank. The entry is then cleared so the same
        /// amount cannot be submitted twice.
        /// </summary>
        public void ProcessExchange()
        {
            if (ReturnQuantity() > 0)
            {
                if (_buyItem)
                {
                    if (_toHold)
                    {
                        _buyToHold(_availability.Quality, ReturnTransactionData());
                    }
                    else
                    {
                        _buyToBank(_availability.Quality, ReturnTransactionData());
                    }
                }
                else
                {
                    if (_toHold)
                    {
                        _sellFromHold(_availability.Quality, ReturnTransactionData());
                    }
                    else
                    {
                        _sellFromBank(_availability.Quality, ReturnTransactionData());
                    }
                }
                ResetItem();
            }
        }
        private void BuyItemSetup(Availability availability)
        {
            SovereignBuyCost.text = _itemPrice.ToString();
            MoreButton.SetOnClick(IncreaseBuyAmount);
            LessButton.SetOnClick(DecreaseBuyAmount);
            BuyItemUpdateChecks(_holdQuantity, _bankQuantity);
            BuyInputField.onEndEdit.AddListener((a) => { OnBuyInputValueDeselected(); });
            // With a gamepad the tooltip is bound to the selectable row button, which can be
            // navigated to; otherwise it goes on the icon for pointer hover.
            if (_gameState.GamepadActive.Value)
            {
                Tooltip.Bind(ShopItemButton.gameObject, availability.Quality.Name,
                   TooltipHelper.GetTooltipDescription(availability.Quality), availability.Quality.Category);
            }
            else
            {
                Tooltip.Bind(Icon.gameObject, availability.Quality.Name,
                    TooltipHelper.GetTooltipDescription(availability.Quality), availability.Quality.Category);
            }
        }

        /// <summary>
        /// Shows how many the player has in whichever store the presenter currently targets; zero
        /// or fewer shows a greyed "00".
        /// </summary>
        private void BuyItemUpdateChecks(int holdQuantity, int bankQuantity)
        {
            _holdQuantity = holdQuantity;
            _bankQuantity = bankQuantity;
            var quantity = _presenter.ToHold ? _holdQuantity : _bankQuantity;
            if (quantity > 0)
            {
                QuantityPlayerOwnsText.text = quantity.ToString();
                QuantityPlayerOwnsText.color = Color.white;
            }
            else
            {
                QuantityPlayerOwnsText.text = "00";
                QuantityPlayerOwnsText.color = Color.grey;
            }
        }
        /// <summary>
        /// Sell rows always bind the tooltip to the icon; the gamepad branch only adds the extra 2f
        /// argument.
        /// </summary>
        private void SellItemSetup(Availability availability)
        {
            SovereignSellPrice.text = _itemPrice.ToString();
            MoreSellButton.SetOnClick(IncreaseSellAmount);
            LessSellButton.SetOnClick(DecreaseSellAmount);
            SellItemUpdateChecks(_holdQuantity, _bankQuantity);
            SellInputField.onEndEdit.AddListener((a) => { OnSellInputValueDeselected(); });

            if (_gameState.GamepadActive.Value)
            {
                Tooltip.Bind(Icon.gameObject, availability.Quality.Name,
                   TooltipHelper.GetTooltipDescription(availability.Quality), 2f);
            }
            else
            {
                Tooltip.Bind(Icon.gameObject, availability.Quality.Name,
                    TooltipHelper.GetTooltipDescription(availability.Quality));
            }
        }
        /// <summary>
        /// Writes the owned count in a " / NN" form that StringToInt later strips back to a number,
        /// e.g. 5 gives " / 05" and 12 gives " /12". When nothing is owned, the sell controls are
        /// greyed and disabled so no amount can be entered.
        /// </summary>
        private void SellItemUpdateChecks(int holdQuantity, int bankQuantity)
        {
            _holdQuantity = holdQuantity;
            _bankQuantity = bankQuantity;
            var quantity = _presenter.ToHold ? _holdQuantity : _bankQuantity;
            string numberToFormat = quantity < 10 ? " / " + "0" + quantity : " /" + quantity;
            QuantityPlayerOwnsWhenSellingText.text = numberToFormat;

            bool zero = quantity <= 0;

            if (zero)
            {
                QuantityPlayerOwnsWhenSellingText.color = Color.grey;
                QuantityOfItemsWhenSelling.color = Color.grey;
            }
            else
            {
                QuantityPlayerOwnsWhenSellingText.color = Color.white;
                QuantityOfItemsWhenSelling.color = Color.white;
            }
            MoreSellButton.interactable = !zero;
            LessSellButton.interactable = !zero;
            SellInputField.interactable = !zero;
        }

        /// <summary>
        /// Equipped items show the sell price and the hold count in the same " / NN" form, but
        /// every sell control is greyed and disabled. Update also hides the row unless the
        /// presenter is selling from the hold.
        /// </summary>
        private void EquippedItemSetup(int holdQuantity)
        {
            AvailabilityAnimator.SetBool("EquippedItem", true);
            SovereignSellPrice.text = _itemPrice.ToString();
            if (_gameState.GamepadActive.Value)
            {
                Tooltip.Bind(Icon.gameObject, _availability.Quality.Name,
               TooltipHelper.GetTooltipDescription(_availability.Quality), 2f);
            }
            else
            {
                Tooltip.Bind(Icon.gameObject, _availability.Quality.Name,
                  TooltipHelper.GetTooltipDescription(_availability.Quality));
            }

            _holdQuantity = holdQuantity;
            var quantity = _holdQuantity;
            string numberToFormat = quantity < 10 ? " / " + "0" + quantity : " /" + quantity;
            QuantityPlayerOwnsWhenSellingText.text = numberToFormat;

            QuantityPlayerOwnsWhenSellingText.color = Color.grey;
            QuantityOfItemsWhenSelling.color = Color.grey;

            MoreSellButton.interactable = false;
            LessSellButton.interactable = false;
            SellInputField.interactable = false;
        }

        /// <summary>
        /// Used after a transaction elsewhere changes stock: it clears the entered amount, then
        /// redraws the owned counts with the new hold and bank figures.
        /// </summary>
        public void ResetAndUpdate(int holdQuantity, int bankQuantity)
        {
            if (_buyItem)
            {
                ResetBuyItem();
                BuyItemUpdateChecks(holdQuantity, bankQuantity);
            }
            else
            {
                ResetSellItem();
                SellItemUpdateChecks(holdQuantity, bankQuantity);
            }
        }
        public void ResetItem()
        {
            if (_buyItem)
            {
                ResetBuyItem();
            }
            else
            {
                ResetSellItem();
            }
        }

        private void ResetBuyItem()
        {
            CurrentQuantity = 0;
            CurrentTotal = 0;
            BuyInputField.text = "00";
            QuantityOfItemsWhenBuying.text = "00";
        }

        private void ResetSellItem()
        {
            CurrentQuantity = 0;
            CurrentTotal = 0;
            SellInputField.text = "00";
            QuantityOfItemsWhenSelling.text = "00";
        }

        /// <summary>
        /// Ignores calls while the cooldown runs, so a held stick or button steps the amount at
        /// most once per 0.15 seconds instead of every frame.
        /// </summary>
        public void ControllerIncrement(bool increase, bool buying)
        {
            if (_quantityCoolingdown)
            {
                return;
            }
            if (increase)
            {
                if (buying)
                {
                    IncreaseBuyAmount();
                }
                else
                {
                    IncreaseSellAmount();
                }
            }
            else
            {
                if (buying)
                {
                    DecreaseBuyAmount();
                }
                else
                {
                    DecreaseSellAmount();
                }
            }
            StartCoroutine(QuantityCooldown());
        }

        /// <summary>
        /// Time.unscaledDeltaTime keeps the cooldown running even when Time.timeScale is zero, for
        /// example while the game is paused.
        /// </summary>
        IEnumerator QuantityCooldown()
        {
            _quantityCoolingdown = true;
            var curr = 0f;
            while (curr < _quantityDelay)
            {
                curr += Time.unscaledDeltaTime;
                yield return null;
            }
            _quantityCoolingdown = false;
        }

        /// <summary>
        /// Buying has no upper limit here. The total is the unit price times the quantity, e.g.
        /// price 12 and quantity 3 give 36, and "D2" pads the text to "03".
        /// </summary>
        private void IncreaseBuyAmount()
        {
            CurrentQuantity += 1;
            CurrentTotal = _itemPrice * CurrentQuantity;
            BuyInputField.text = CurrentQuantity.ToString("D2");
        }

        /// <summary>
        /// Never goes below zero; at zero the call does nothing.
        /// </summary>
        private void DecreaseBuyAmount()
        {
            if (CurrentQuantity - 1 >= 0)
            {
                CurrentQuantity -= 1;
                CurrentTotal = _itemPrice * CurrentQuantity;
                BuyInputField.text = CurrentQuantity.ToString("D2");
            }
        }

        /// <summary>
        /// Only the lower bound is enforced for buying; the value is re-padded with "D2", so 7
        /// shows as "07".
        /// </summary>
        private void OnBuyInputValueDeselected()
        {
            CurrentQuantity = Mathf.Max(0, CurrentQuantity);
            BuyInputField.text = CurrentQuantity.ToString("D2");
        }

        /// <summary>
        /// Clamps a typed sell amount between zero and the owned count parsed from the " / NN"
        /// label, e.g. typing 9 while owning 4 leaves 4.
        /// </summary>
        private void OnSellInputValueDeselected()
        {
            var ownedQuantity = ReturnSellItemPlayerOwnQuantity();

            CurrentQuantity = Mathf.Clamp(CurrentQuantity, 0, ownedQuantity);
            SellInputField.text = CurrentQuantity.ToString("D2");
        }

        /// <summary>
        /// The upper limit is the owned count read back from its label, so the label must be
        /// current before stepping.
        /// </summary>
        private void IncreaseSellAmount()
        {
            if (CurrentQuantity + 1 <= ReturnSellItemPlayerOwnQuantity())
            {
                CurrentQuantity += 1;
                CurrentTotal = _itemPrice * CurrentQuantity;
                SellInputField.text = CurrentQuantity.ToString("D2");
            }
        }


        private void DecreaseSellAmount()
        {
            if (CurrentQuantity - 1 >= 0)
            {

                CurrentQuantity -= 1;
                CurrentTotal = _itemPrice * CurrentQuantity;
                SellInputField.text = CurrentQuantity.ToString("D2");
            }
        }

        /// <summary>
        /// For normal rows, a change in the presenter's ToHold redraws the owned counts from the
        /// stored hold and bank figures and updates the cache. Equipped rows only toggle their
        /// visibility and return early, so their quantity and selection state are not refreshed.
        /// </summary>
        private void Update()
        {
            if (_presenter != null)
            {
                if (_equippedItem)
                {
                    gameObject.SetActive(_presenter.ToHold && !_presenter.Buying);
                    return;
                }
                else
                {
                    if (_toHold != _presenter.ToHold)
                    {
                        if (_buyItem)
                        {
                            BuyItemUpdateChecks(_holdQuantity, _bankQuantity);
                        }
                        else
                        {
                            SellItemUpdateChecks(_holdQuantity, _bankQuantity);
                        }
                        _toHold = _presenter.ToHold;
                    }
                }
            }
            // The quantity is re-derived from the on-screen text rather than trusted from the
            // field, so typed edits are picked up each frame.
            CurrentQuantity = _buyItem ? ReturnBuyItemQuantity() : ReturnSellItemQuantity();

            GameObject selected = EventSystem.current.currentSelectedGameObject;
            if (selected == ShopItemButton.gameObject)
            {
                _currentlySelected = true;
            }
            else
            {
                _currentlySelected = false;
            }
        }

        /// <summary>
        /// Shows the row only when its side matches the player's current mode. The animator flag is
        /// set from the row's own buy flag, not from the arguments.
        /// </summary>
        public void SetToBuy(bool playerIsBuying, bool isBuyItem)
        {
            SetActive(isBuyItem == playerIsBuying);
            AvailabilityAnimator.SetBool("Buying", _buyItem);
        }
        /// <summary>
        /// Sends the purchase quality, the total price and the quantity, e.g. 4 items at 25 give a
        /// total of 100. The quantity is parsed twice from the same text.
        /// </summary>
        public ShopTransactionData ReturnTransactionData()
        {
            return new ShopTransactionData(_availability.PurchaseQuality, ReturnQuantity() * _itemPrice, ReturnQuantity());
        }

        public int ReturnQuantity()
        {
            var quantity = _buyItem ? ReturnBuyItemQuantity() : ReturnSellItemQuantity();
            return quantity;
        }

        private int ReturnBuyItemQuantity()
        {
            var val = StringToInt(QuantityOfItemsWhenBuying.text);
            return val;
        }
        private int ReturnSellItemQuantity()
        {
            var val = StringToInt(QuantityOfItemsWhenSelling.text);
            return val;
        }
        private int ReturnSellItemPlayerOwnQuantity()
        {
            var val = StringToInt(QuantityPlayerOwnsWhenSellingText.text);
            return val;
        }

        /// <summary>
        /// Empty text or a lone "-" counts as zero. Spaces and slashes are stripped so labels like
        /// " / 05" parse as 5. Any other non-digit text makes int.Parse throw.
        /// </summary>
        private int StringToInt(string str)
        {
            if (string.IsNullOrEmpty(str) || str.Equals("-"))
            {
                return 0;
            }
            var val = str.Replace(" ", string.Empty);
            val = val.Replace("/", string.Empty);
            var v = int.Parse(val);
            return v;
        }

        /// <summary>
        /// Disposing destroys the row's whole GameObject, taking its listeners and any running
        /// cooldown coroutine with it.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }
    }
}
