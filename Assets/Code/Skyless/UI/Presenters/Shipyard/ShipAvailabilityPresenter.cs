/*
 * Fills one shipyard entry for a ship on offer: name, description, cost, new stats next to their
 * difference from the current ship, and a trade button that calls the caller's callback with the
 * ship's quality, this entry, the current train value and the availability. One Initialize
 * overload works out the differences from two stat records through the locomotive service; the
 * other takes them already formatted. Both hide the slot prototype, and SetupSlot then adds a
 * visible clone of it for each slot category. Each frame, Update records whether the trade button
 * holds the event system's selection, and the shipyard panel reads this to scroll to it.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static Skyless.Assets.Code.Skyless.Game.Services.ShopService;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public class ShipAvailabilityPresenter : Presenter, IShipAvailabilityPresenter
    {
        [Inject] private ITooltip _tooltip = null;
        [Inject] private ILocomotiveService _locoService;
        [Inject] private ICharacterService _characterService;

        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI Cost;
        public Button TradeButton;
        public Image ShipImage;
        public Image SlotPrototypeRoot;
        [Header("Sprites")]
        public Sprite WeaponSmall;
        public Sprite WeaponLarge;
        public Sprite Bridge;
        public Sprite Plating;
        public Sprite Aux;
        [Header("Stats")]
        public TextMeshProUGUI Armour;
        public TextMeshProUGUI Quarters;
        public TextMeshProUGUI Hold;
        public TextMeshProUGUI FuelEfficiency;
        [Header("Stats Diff")]
        public TextMeshProUGUI ArmourDiff;
        public TextMeshProUGUI QuartersDiff;
        public TextMeshProUGUI HoldDiff;
        public TextMeshProUGUI FuelEfficiencyDiff;

        private bool _currentlySelected;

        /// <summary>
        /// The shipyard panel reads this while gamepad auto-scrolling to find the selected entry.
        /// </summary>
        bool IShipAvailabilityPresenter.CurrentlySelected => _currentlySelected;
        /// <summary>
        /// The interface setter replaces the public field, so a button assigned here is the one
        /// Initialize wires and Update compares against.
        /// </summary>
        Button IShipAvailabilityPresenter.TradeButton { get { return TradeButton; } set { TradeButton = value; } }
        Image IShipAvailabilityPresenter.ShipImage => ShipImage;

        private const string PREFAB_PATH = "Prefabs/UI/Views/Ship Hold Images/";
        private const string DEFAULT_SHIP_PREFAB = "defaultship";

        /// <summary>
        /// Adds one slot row by cloning the prototype under the same parent; the prototype needs a
        /// TextMeshProUGUI on its first child for the slot count and on its second for the
        /// difference.
        /// </summary>
        public void SetupSlot(Category cat, string slots, string slotsDiff, IPreferencesService preferencesService, IGameState gameState)
        {
            Image slotImage = Instantiate(SlotPrototypeRoot, SlotPrototypeRoot.transform.parent);
            // Initialize deactivates the prototype, so the clone starts inactive and must be
            // switched on.
            slotImage.gameObject.SetActive(true);
            // Text setters in the clone get preferences and game state handed to them directly, as
            // the clone comes from plain Instantiate.
            var textSetters = slotImage.GetComponentsInChildren<LargerTextSetter>();
            foreach (var textSetter in textSetters)
            {
                textSetter.ManualInject(preferencesService, gameState);
            }
            // A category outside these five keeps the sprite copied from the prototype.
            switch (cat)
            {
                case Category.Bridge:
                    slotImage.sprite = Bridge;
                    break;
                case Category.Plating:
                    slotImage.sprite = Plating;
                    break;
                case Category.Auxiliary:
                    slotImage.sprite = Aux;
                    break;
                case Category.SmallWeapon:
                    slotImage.sprite = WeaponSmall;
                    break;
                case Category.LargeWeapon:
                    slotImage.sprite = WeaponLarge;
                    break;
            }
            slotImage.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = slots;
            slotImage.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = slotsDiff;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Shipyard/ShipAvailability";

        private void Update()
        {
            // Only the trade button's own GameObject counts; a selected child of it reads as not
            // selected.
            var current = EventSystem.current.currentSelectedGameObject;
            if (current == TradeButton.gameObject)
            {
                _currentlySelected = true;
            }
            else
            {
                _currentlySelected = false;
            }
        }

        /// <summary>
        /// Works out each stat difference from the two records, e.g. armour 10 to 14 shows 14 in
        /// the main label and ReturnTradeDifference(10, 14) in the diff label.
        /// </summary>
        public void Initialize(Availability availability, bool canTrade, System.Action<Quality, ShipAvailabilityPresenter, int, Availability> onTrade, ShipTradeStats currentShip, ShipTradeStats newShip, string cost, int currentTrainValue)
        {
            SlotPrototypeRoot.gameObject.SetActive(false);
            Title.text = availability.Quality.Name;
            Description.text = availability.Quality.Description;

            Armour.text = newShip.Armour.ToString();
            ArmourDiff.text = _locoService.ReturnTradeDifference(currentShip.Armour, newShip.Armour);

            Quarters.text = newShip.Quarters.ToString();
            QuartersDiff.text = _locoService.ReturnTradeDifference(currentShip.Quarters, newShip.Quarters);

            Hold.text = newShip.Hold.ToString();
            HoldDiff.text = _locoService.ReturnTradeDifference(currentShip.Hold, newShip.Hold);

            Cost.text = cost;
            TradeButton.interactable = canTrade;

            // The lambda captures the quality, availability and train value given here, and the
            // click passes them on.
            TradeButton.onClick.AddListener(() => { onTrade(availability.Quality, this, currentTrainValue, availability); });

            // The fuel difference compares the current character's fuel efficiency, not
            // currentShip's, with the new ship's, using the unrounded variant.
            var newShipEff = _characterService.CurrentCharacter.FuelEfficiency;
            FuelEfficiencyDiff.text = _locoService.ReturnTradeDifferenceNoRound(newShipEff, newShip.FuelEff);
            FuelEfficiency.text = newShip.FuelEff.ToString();
        }

        /// <summary>
        /// Takes every difference already formatted by the caller; only armour gets a tooltip here,
        /// and the fuel efficiency label shows the weight argument.
        /// </summary>
        public void Initialize(Quality ship, int armour, string armourDiff, int quarters, string quartersDiff, int hold, string holdDiff, int handling, string cost, string costDiff, bool interactable, System.Action<Quality, ShipAvailabilityPresenter, int, Availability> onTrade, int currentTrainValue, Availability availability, float weight, string fuelEffDifference)
        {
            SlotPrototypeRoot.gameObject.SetActive(false);
            Title.text = ship.Name;
            Description.text = ship.Description;

            Armour.text = armour.ToString();
            SetupStatTooltip(Armour.transform.parent.gameObject, "Armour", armour);
            ArmourDiff.text = armourDiff;

            Quarters.text = quarters.ToString();
            QuartersDiff.text = quartersDiff.ToString();

            Hold.text = hold.ToString();
            HoldDiff.text = holdDiff;

            Cost.text = cost;
            TradeButton.interactable = interactable;

            TradeButton.onClick.AddListener(() => { onTrade(ship, this, currentTrainValue, availability); });

            FuelEfficiencyDiff.text = fuelEffDifference;
            FuelEfficiency.text = weight.ToString();
        }

        /// <summary>
        /// Binds a hover tooltip to the stat's container; with "Armour" and 12 the text reads "Your
        /// Armour Will change by 12".
        /// </summary>
        void SetupStatTooltip(GameObject root, string statName, float change)
        {

            _tooltip.Bind(root, statName, "Your " + statName + " Will change by " + change);
        }
    }
}
