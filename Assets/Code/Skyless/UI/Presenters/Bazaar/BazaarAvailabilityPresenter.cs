/*
 * Drives one bazaar row that works either as a bargain to buy or as a prospect to sell, depending
 * on which Init method ran. InitBargain or InitProspect fills in the texts and icons, sets the
 * animator flags, builds requirement presenters and stores the increase, decrease and transaction
 * callbacks for later input. Quantities, hold figures and caps live only as text in the UI fields;
 * the Return methods parse them back to integers, so the displayed string is the single source of
 * truth. Controller input is rate-limited by a short cooldown coroutine. The requirement modal
 * saves the current selection and back action, then puts both back when it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Rewired;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    /// <summary>
    /// The explicit interface members expose the selection flag, the row kind and the three row
    /// buttons, so callers do not need the public Unity fields.
    /// </summary>
    public class BazaarAvailabilityPresenter : Presenter, IBazaarAvailabilityPresenter
    {
        [Inject]
        private readonly IPresenterFactory<IRequirementPresenter> _requirementFactory;
        [Inject]
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        [Inject]
        private readonly IPresenterFactory<IQualityInfoModalPresenter> _qualityInfoFactory;
        [Inject]
        private readonly IUIDirector _director;
        [Inject]
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        [Inject]
        private ITooltipHelper TooltipHelper;
        [Inject]
        private readonly IGameState _gameState;

        /// <summary>
        /// Recomputed every frame in Update from the EventSystem selection, rather than only set by
        /// select events.
        /// </summary>
        private bool _currentlySelected;

        /// <summary>
        /// True after InitProspect and false after InitBargain; it marks which kind of row this is.
        /// </summary>
        private bool _prospect;
        /// <summary>
        /// Reset to an empty list on each Init, so DisplayRequirementModal sees zero requirements
        /// unless the presentation supplied some.
        /// </summary>
        private List<QRequirementPresentation> _requirements;
        /// <summary>
        /// The back action and selection that were active before the modal opened, saved so
        /// CloseModal can put them back.
        /// </summary>
        private Action _previousBackAction;
        private Button _modalCloseBtn;
        private GameObject _modalNavInfo;
        private IQualityInfoModalPresenter _modalPresenter;
        private GameObject _previouslySelected;
        public Animator AvailabilityAnimator;
        public HorizontalLayoutGroup LayoutGroup;
        public TextMeshProUGUI MaxHold;
        public TextMeshProUGUI OccupiedHold;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public RectTransform RequirementsContainer;
        public RectTransform ResultContainer;
        public TextMeshProUGUI BargainBuyCost;
        public TextMeshProUGUI ProspectSellPrice;
        public TextMeshProUGUI Total;
        public TextMeshProUGUI ProspectsRemainingText;
        public TextMeshProUGUI BargainName;
        public Image BargainQualityIcon;
        public TextMeshProUGUI ProspectName;
        public Image ProspectQualityIcon;
        public Button BuyBargRowBtn;
        public Button SellProspRowBtn;
        public Button TransactionBtn;
        public TextMeshProUGUI TransactionBtnText;
        public Button BargMoreBtn;
        public Button BargLessBtn;
        public Button ProsMoreBtn;
        public Button ProsLessBtn;
        public InputField BargainQuantity;
        public Text BargainsAvailable;
        public InputField ProspectQuantity;
        public Text ProspectCappedOwnedQuantity;
        public Image BuyContrabandIcon;
        public Image SellContrabandIcon;
        private IStoryletEndPresenter _endPresenter;
        /// <summary>
        /// Hold already occupied before this row's chosen quantity; the displayed occupied hold is
        /// this value plus the bargain quantity.
        /// </summary>
        private int _baseOccupiedHold;
        public SelectedObjGlowBehaviour GlowScript;
        public SelectedObjGlowBehaviour BuyGlowScript;

        private Action _increase;
        private Action _decrease;
        private bool _quantityCoolingdown;
        /// <summary>
        /// Seconds the quantity cooldown lasts; it is measured in unscaled time.
        /// </summary>
        private float _quantityDelay = .15f;
        private Action _onClick;
        /// <summary>
        /// Copied from the presentation's IsLocked; while it is true, controller quantity changes
        /// are ignored.
        /// </summary>
        private bool _isLocked;

        bool IBazaarAvailabilityPresenter.CurrentlySelected => _currentlySelected;

        bool IBazaarAvailabilityPresenter.Prospect => _prospect;

        RectTransform IBazaarAvailabilityPresenter.ResultContainer => ResultContainer;
        Button IBazaarAvailabilityPresenter.TransactionBtn
        {
            get => TransactionBtn;
            set => TransactionBtn = value;
        }

        Button IBazaarAvailabilityPresenter.BuyBargRowBtn
        {
            get => BuyBargRowBtn;
            set => BuyBargRowBtn = value;
        }

        Button IBazaarAvailabilityPresenter.SellProspRowBtn
        {
            get => SellProspRowBtn;
            set => SellProspRowBtn = value;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Bazaar/BazaarAvailability";

        /// <summary>
        /// Sets the row up as a sell row; the stored callbacks are what the transaction, the more
        /// and less buttons and controller input later call.
        /// </summary>
        public void InitProspect(ProspectPresentation prospectPres, Sprite icon, int demandLeft, int playerOwns, Action onClick, Action increaseItem, Action decreaseItem, Quality quality)
        {
            _prospect = true;
            _requirements = new List<QRequirementPresentation>();
            _onClick = onClick;
            _increase = increaseItem;
            _decrease = decreaseItem;
            _isLocked = prospectPres.IsLocked;

            // A locked prospect sets only the LockedProspect flag and leaves the Prospect and
            // Bargain flags as they were.
            if (!prospectPres.IsLocked)
            {
                AvailabilityAnimator.SetBool("Bargain", false);
                AvailabilityAnimator.SetBool("Prospect", true);
            }
            else
            {
                AvailabilityAnimator.SetBool("LockedProspect", true);
            }
            SellContrabandIcon.gameObject.SetActive(prospectPres.Category == Category.Contraband);

            // Binds a tooltip to the quality icon, using the quality's name as the title.
            Tooltip.Bind(ProspectQualityIcon.gameObject, quality.Name, TooltipHelper.GetTooltipDescription(quality));

            Title.text = prospectPres.Name;
            Description.text = prospectPres.Description;
            ProspectName.text = prospectPres.QualityName;
            ProspectQualityIcon.sprite = icon;

            // The quantity field starts at "00", which TextToInt reads as 0, so the total starts
            // at 0.
            ProspectQuantity.text = "00";
            // Shows the smaller of the amount owned and the demand left, as the most that can be
            // sold here; for example owning 8 against a demand of 5 shows " / 05".
            ProspectCappedOwnedQuantity.text = playerOwns > demandLeft ? ReturnFriendlyIntString(demandLeft, true) : ReturnFriendlyIntString(playerOwns, true);
            ProspectSellPrice.text = prospectPres.Payment.ToString();
            UpdateProspectDemand(demandLeft);
            Total.text = "0";
            // With no requirements the requirements container is hidden and _requirements stays
            // empty, which also stops the requirement modal from opening.
            if (prospectPres.QualityRequirements.Count > 0)
            {
                _requirements = prospectPres.QualityRequirements;
                foreach (var req in prospectPres.QualityRequirements)
                {
                    var newReq = _requirementFactory.Create(RequirementsContainer, string.Empty);
                    newReq.Initialize(req);
                }
            }
            else
            {
                RequirementsContainer.gameObject.SetActive(false);
            }

            TransactionBtnText.text = "Sell";
            // The transaction stays disabled until the caller enables it through
            // SetBuySellButtonInteractability.
            SetBuySellButtonInteractability(false);
            TransactionBtn.SetOnClick(onClick);
            ProsMoreBtn.SetOnClick(increaseItem);
            ProsLessBtn.SetOnClick(decreaseItem);
            GlowScript.Init(false, false);
        }

        /// <summary>
        /// Sets the row up as a buy row; it mirrors InitProspect but also shows the hold figures
        /// and the stock available.
        /// </summary>
        public void InitBargain(BargainPresentation bargainPres, Sprite icon, Action onClick, Action increaseItem, Action decreaseItem, int occupiedHold,
            int maxHold, Quality quality)
        {
            _prospect = false;
            _requirements = new List<QRequirementPresentation>();
            _onClick = onClick;
            _increase = increaseItem;
            _decrease = decreaseItem;
            _isLocked = bargainPres.IsLocked;

            if (!bargainPres.IsLocked)
            {
                AvailabilityAnimator.SetBool("Prospect", false);
                AvailabilityAnimator.SetBool("Bargain", true);
            }
            else
            {
                // A locked bargain also disables its more and less buttons. The locked prospect
                // path does not do this.
                AvailabilityAnimator.SetBool("LockedBargain", true);
                BargMoreBtn.interactable = false;
                BargLessBtn.interactable = false;
            }

            BuyContrabandIcon.gameObject.SetActive(bargainPres.Category == Category.Contraband);

            Tooltip.Bind(BargainQualityIcon.gameObject, quality.Name, TooltipHelper.GetTooltipDescription(quality));

            // Only bargain rows get this fixed left padding.
            LayoutGroup.padding.left = 105;
            UpdateOccupiedHoldStats(occupiedHold, maxHold);
            Title.text = bargainPres.Name;
            Description.text = bargainPres.Description;
            BargainName.text = bargainPres.QualityName;
            BargainQualityIcon.sprite = icon;

            BargainQuantity.text = "00";
            // The stock is shown with the slash prefix; for example a stock of 3 becomes " / 03".
            var stockInHold = ReturnFriendlyIntString(bargainPres.Stock, true);
            BargainsAvailable.text = stockInHold;

            BargainBuyCost.text = bargainPres.Price.ToString();
            Total.text = "0";
            TransactionBtnText.text = "Buy";

            if (bargainPres.QualityRequirements.Count > 0)
            {
                _requirements = bargainPres.QualityRequirements;
                foreach (var req in bargainPres.QualityRequirements)
                {
                    var newReq = _requirementFactory.Create(RequirementsContainer, string.Empty);
                    newReq.Initialize(req);
                }
            }
            else
            {
                RequirementsContainer.gameObject.SetActive(false);
            }
            SetBuySellButtonInteractability(false);
            TransactionBtn.SetOnClick(onClick);
            BargMoreBtn.SetOnClick(increaseItem);
            BargLessBtn.SetOnClick(decreaseItem);
            BuyGlowScript.Init(false, false);
        }



        /// <summary>
        /// Stores the base hold and redraws the occupied figure with the current bargain quantity
        /// added; for example base 12 and quantity 3 shows "15".
        /// </summary>
        public void UpdateOccupiedHoldStats(int occupiedHold, int maxHold)
        {
            _baseOccupiedHold = occupiedHold;
            OccupiedHold.text = ReturnFriendlyIntString(_baseOccupiedHold + ReturnBargainQuantity(), false);
            MaxHold.text = ReturnFriendlyIntString(maxHold, true);
        }

        /// <summary>
        /// Runs the transaction callback given at Init and does nothing if none was set.
        /// </summary>
        public void TransactionSubmit()
        {
            _onClick?.Invoke();
        }

        public void CompleteProspect()
        {
            AvailabilityAnimator.SetBool("CompletedProspect", true);
        }

        /// <summary>
        /// Controller path for changing the quantity. While the cooldown runs or the row is locked
        /// the input is dropped, so holding a direction steps at most once per _quantityDelay.
        /// </summary>
        public void ControllerIncreaseDecreaseItem(bool increase)
        {
            if (_quantityCoolingdown || _isLocked) return;
            if (increase)
            {
                // Calls the callback stored at Init; the caller is expected to respond by calling
                // AlterBargainQuantity or AlterProspectQuantity.
                _increase.Invoke();
            }
            else
            {
                _decrease.Invoke();
            }

            StartCoroutine(QuantityCooldown());
        }

        /// <summary>
        /// Uses unscaledDeltaTime, so the cooldown still ends while Time.timeScale is 0.
        /// </summary>
        private IEnumerator QuantityCooldown()
        {
            _quantityCoolingdown = true;
            float currentWaitTime = 0;

            while (currentWaitTime < _quantityDelay)
            {
                currentWaitTime += Time.unscaledDeltaTime;
                yield return null;
            }
            _quantityCoolingdown = false;
        }

        /// <summary>
        /// Only a positive demand rewrites the text and shows its parent; at zero the previous text
        /// and visibility are left unchanged.
        /// </summary>
        private void UpdateProspectDemand(int demand)
        {
            if (demand > 0)
            {
                ProspectsRemainingText.text = $"<style=\"descriptive\">To complete this prospect, supply {demand} more:</style>";
                ProspectsRemainingText.transform.parent.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the row only when its kind matches the current mode; for example a buy row in sell
        /// mode is hidden.
        /// </summary>
        public void SetToBuy(bool playerIsBuying, bool isBuyItem)
        {
            SetActive(isBuyItem == playerIsBuying);
        }

        /// <summary>
        /// The total is the base price times the parsed bargain quantity, with "-" added for
        /// spending; for example 25 × 3 shows "-75", and a quantity of 0 shows "0" with no sign.
        /// </summary>
        public void UpdateBargainCost(int basePrice, int playersCurrentWealth)
        {
            var modifier = "-";
            var price = basePrice * ReturnBargainQuantity();
            this.Total.text = (price > 0 ? modifier : string.Empty) + price;
        }

        /// <summary>
        /// The same as UpdateBargainCost but with "+", because selling brings money in; for example
        /// 40 × 2 shows "+80".
        /// </summary>
        public void UpdateProspectPrice(int basePrice, int playersCurrentWealth)
        {
            var modifier = "+";
            var price = basePrice * ReturnProspectQuantity();
            this.Total.text = (price > 0 ? modifier : string.Empty) + price;
        }

        /// <summary>
        /// When the stock reaches zero the animator swaps the row from Bargain to LockedBargain.
        /// </summary>
        public void UpdateBargainQuantity(int newAmount)
        {
            BargainsAvailable.text = ReturnFriendlyIntString(newAmount, true);
            if (newAmount == 0)
            {
                AvailabilityAnimator.SetBool("Bargain", false);
                AvailabilityAnimator.SetBool("LockedBargain", true);
            }
        }

        /// <summary>
        /// Refreshes the demand line and redraws the sellable cap as the smaller of the amount
        /// owned and the demand.
        /// </summary>
        public void UpdateProspectQuantity(int demand, int playersAmount)
        {
            UpdateProspectDemand(demand);
            ProspectCappedOwnedQuantity.text = playersAmount > demand ? ReturnFriendlyIntString(demand, true) : ReturnFriendlyIntString(playersAmount, true);
        }

        public void SetBuySellButtonInteractability(bool active)
        {
            AvailabilityAnimator.SetBool("Enabled", active);
        }

        /// <summary>
        /// Steps the bargain quantity, then redraws the occupied hold, the quantity and the total.
        /// A decrease is refused only when the current value is exactly 1.
        /// </summary>
        public void AlterBargainQuantity(int increaseValue, bool increase, int basePrice, int playersCurrentWealth)
        {
            var numVal = ReturnBargainQuantity();

            // You can't go below 1 for the quantity for bargains. It's either 1 or more.
            if (numVal == 1 && !increase) return;

            if (increase)
            {
                numVal += increaseValue;
                OccupiedHold.text = ReturnFriendlyIntString(_baseOccupiedHold + numVal, false);
            }
            else
            {
                numVal -= increaseValue;
                OccupiedHold.text = ReturnFriendlyIntString(_baseOccupiedHold + numVal, false);
            }

            // Written without a slash, so ReturnBargainQuantity can parse the text back directly.
            string newString = ReturnFriendlyIntString(numVal, false);

            BargainQuantity.text = newString;
            UpdateBargainCost(basePrice, playersCurrentWealth);

            // The occupied text has no slash, so it parses as is; for example a base of 12 plus a
            // quantity of 3 gives 15, which is over a max hold of 14, so the transaction is
            // disabled and HoldExceeded is set.
            if (TextToInt(OccupiedHold.text) > ReturnMaxHold())
            {
                SetBuySellButtonInteractability(false);
                AvailabilityAnimator.SetBool("HoldExceeded", true);
            }
            else
            {
                AvailabilityAnimator.SetBool("HoldExceeded", false);
            }
        }


        /// <summary>
        /// Steps the prospect quantity and total. A quantity of 0 or less disables the transaction
        /// button and greys its text.
        /// </summary>
        public void AlterProspectQuantity(int increaseValue, bool increase, int basePrice, int playersCurrentWealth)
        {
            var numVal = ReturnProspectQuantity();

            // You can't go below 1 for the quantity for prospects. It's either 1 or more.
            if (numVal == 1 && !increase) return;

            if (increase)
            {
                numVal += increaseValue;
            }
            else
            {
                numVal -= increaseValue;
            }

            ProspectQuantity.text = ReturnFriendlyIntString(numVal, false);
            UpdateProspectPrice(basePrice, playersCurrentWealth);
            if (ReturnProspectQuantity() <= 0)
            {
                this.TransactionBtn.interactable = false;
                this.TransactionBtnText.color = Color.grey;
            }
            // When the button is still interactable the text colour is set back to white; this
            // method itself never sets interactable back to true.
            if (this.TransactionBtn.interactable)
            {
                if (this.TransactionBtnText.color != Color.white)
                {
                    this.TransactionBtnText.color = Color.white;
                }
            }
        }

        public int ReturnProspectQuantity()
        {
            return TextToInt(this.ProspectQuantity.text);
        }

        /// <summary>
        /// Strips the " / " prefix that ReturnFriendlyIntString added, so " / 05" parses to 5.
        /// </summary>
        public int ReturnProspectCappedQuantity()
        {
            var quantity = ProspectCappedOwnedQuantity.text.Replace("/", string.Empty);
            quantity = quantity.Replace(" ", string.Empty);
            return TextToInt(quantity);
        }

        /// <summary>
        /// Strips the slash and spaces from the max hold text in the same way; for example " / 40"
        /// gives 40.
        /// </summary>
        public int ReturnMaxHold()
        {
            var maxHoldText = MaxHold.text.Replace("/", string.Empty);
            maxHoldText = maxHoldText.Replace(" ", string.Empty);
            return TextToInt(maxHoldText);
        }

        public int ReturnBargainQuantity()
        {
            return TextToInt(this.BargainQuantity.text);
        }

        /// <summary>
        /// Null or empty text gives 0; any other text goes to int.Parse, which throws if it is not
        /// a plain integer.
        /// </summary>
        private int TextToInt(string text)
        {
            var num = string.IsNullOrEmpty(text) ? 0 : int.Parse(text);
            return num;
        }

        /// <summary>
        /// Pads to at least two digits: 0 or below gives "00", 7 gives "07" and 12 gives "12";
        /// withSlash adds " / " in front, giving for example " / 07".
        /// </summary>
        private string ReturnFriendlyIntString(int number, bool withSlash)
        {
            var numString = string.Empty;
            if (number <= 0)
            {
                numString = "00";
            }

            if (number > 0 && number < 10)
            {
                numString = "0" + number;
            }
            else if (number >= 10)
            {
                numString = number.ToString();
            }

            if (withSlash)
            {
                numString = " / " + numString;
            }

            return numString;
        }

        /// <summary>
        /// Opens a modal that lists this row's requirements. It does nothing when there are none.
        /// </summary>
        public void DisplayRequirementModal()
        {
            if (_requirements.Count <= 0) return;
            _previouslySelected = EventSystem.current.currentSelectedGameObject;
            _previousBackAction = _runtimeInputHandler.ReturnBackAction();

            var modalPres = _qualityInfoFactory.Create(_director.Modal, string.Empty);
            // The modal's text is the first requirement's tooltip.
            modalPres.Init("Requirements", _requirements[0].Tooltip);

            var closeButton = _buttonFactory.Create(modalPres.ButtonContainer(), string.Empty);
            closeButton.ButtonText = "Close";
            closeButton.WhenClickButton.Subscribe(x =>
            {
                CloseModal();
            });

            // The close button is built but hidden and taken out of navigation, so the modal is
            // closed through the back action set below.
            var nav = closeButton.Button.navigation;
            nav.mode = Navigation.Mode.None;
            closeButton.Button.navigation = nav;
            closeButton.Button.gameObject.SetActive(false);

            var first = true;
            IRequirementPresenter prevPresenter = null;
            var prevTip = string.Empty;

            // Requirements are laid out in reverse order. The first one placed gets the initial
            // selection, and each later one is linked horizontally to the one before it.
            var reqsReversed = _requirements.AsEnumerable().Reverse().ToList();
            foreach (var req in reqsReversed)
            {
                var presenter = _requirementFactory.Create(modalPres.RequirementContainer, string.Empty);
                presenter.InitializeForModal(req);

                if (first)
                {
                    _runtimeInputHandler.SetFirstSelected(presenter.Trans.gameObject);
                    first = false;
                    var nav2 = presenter.Button.navigation;
                    nav2.mode = Navigation.Mode.Explicit;
                    presenter.Button.navigation = nav2;
                }
                else
                {
                    _runtimeInputHandler.MapHorizontalNavigation(prevPresenter.Button, presenter.Button);
                }

                // Each button is stored along with its tooltip one step late, once the next
                // presenter exists; the last one is stored after the loop.
                if (prevPresenter != null)
                {
                    modalPres.StoreButton(prevPresenter.Button, prevTip);
                }

                prevTip = req.Tooltip;
                prevPresenter = presenter;
            }

            if (prevPresenter != null)
            {
                modalPres.StoreButton(prevPresenter.Button, prevTip);
            }

            _modalCloseBtn = closeButton.Button;
            _modalNavInfo = modalPres.NavInfo;

            // Back now closes the modal. SetupComplete is set only after every button has been
            // stored.
            _runtimeInputHandler.SetBackAction(CloseModal);
            modalPres.SetupComplete = true;

            _modalPresenter = modalPres;
        }

        public void OnSelect()
        {
            _currentlySelected = true;
        }

        public void OnDeselect()
        {
            _currentlySelected = false;
        }

        /// <summary>
        /// Polls the EventSystem every frame. The row counts as selected when focus is on either
        /// quality icon or either row button.
        /// </summary>
        private void Update()
        {
            var curSelected = EventSystem.current.currentSelectedGameObject;
            if (curSelected == BargainQualityIcon.gameObject ||
                curSelected == ProspectQualityIcon.gameObject ||
                curSelected == BuyBargRowBtn.gameObject ||
                curSelected == SellProspRowBtn.gameObject)
            {
                OnSelect();
            }
            else if (_currentlySelected)
            {
                OnDeselect();
            }
        }

        /// <summary>
        /// Needs a modal opened by DisplayRequirementModal, because _modalPresenter is
        /// dereferenced. It restores the saved back action and selection.
        /// </summary>
        private void CloseModal()
        {
            _modalCloseBtn = null;
            _modalPresenter.Close();

            _runtimeInputHandler.SetBackAction(_previousBackAction);
            _runtimeInputHandler.SetFirstSelected(_previouslySelected);
            _modalPresenter = null;
        }

        /// <summary>
        /// Disposing destroys the whole row GameObject.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }
    }
}
