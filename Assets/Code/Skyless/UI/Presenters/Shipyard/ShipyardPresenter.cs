/*
 * Runs the shipyard panel: header text and currency, the tips animation, and gamepad
 * auto-scrolling of the ship entry list. StorePanel with the entry list must run before any
 * scrolling; it keeps the live entries and switches scrolling on if a gamepad was active at that
 * moment. After that, each Update finds the active entry whose trade button is selected and eases
 * the scroll view toward it, with the first active entry at the top and the last at the bottom.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public class ShipyardPresenter : PanelPresenter, IShipyardPresenter
    {
        CanvasGroup IShipyardPresenter.ShipyardCanvasGroup { get { return ShipyardCanvasGroup; } set { ShipyardCanvasGroup = value; } }
        Button IShipyardPresenter.CloseButton => CloseButton;
        RectTransform IShipyardPresenter.ContentRoot => ContentRoot;

        [Inject] private IGameState _gameState;

        public Animator ShopTipsAnimator;
        public CanvasGroup ShipyardCanvasGroup;
        public Button CloseButton;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public TextMeshProUGUI CurrencyText;
        public RectTransform ContentRoot;
        private RectTransform _panelRect;
        public ScrollRect ScrollRect;

        private float _shipAvailabilityHeight;
        private List<IShipAvailabilityPresenter> _itemButtons;
        private bool _shouldAutoScroll;
        private const float LERP_TIME = 0.06f;
        private int _currBtnIndex;
        private float _verticalPosition;

        public override string PrefabPath => "Prefabs/UI/Views/Shipyard/Shipyard";

        public void Initialize(Shop shop, int currency)
        {
            Title.text = shop.Name;
            Description.text = shop.Description + "\n\n";
            CurrencyText.text = currency.ToString();
        }

        public void ShowTips(bool showTips)
        {
            ShopTipsAnimator.SetBool("DisplayTips", showTips);
        }

        public void UpdateCurrency(int currency)
        {
            CurrencyText.text = currency.ToString();
        }

        public override void Dispose()
        {
            Destroy(gameObject);
        }

        public override bool HasSecondary => true;

        public void StorePanel(RectTransform panelRect, ChromelessScrollRect scrollRect, float availabilityHeight)
        {
           _panelRect = panelRect;
           _shipAvailabilityHeight = availabilityHeight;
        }

        public void StorePanel(List<IShipAvailabilityPresenter> items)
        {
            _itemButtons = new List<IShipAvailabilityPresenter>();
            // Drops entries whose Equals(null) is true, which for Unity objects includes ones
            // already destroyed.
            _itemButtons = new List<IShipAvailabilityPresenter>(items.Where(x => !x.Equals(null)));

            float lastIndex = (float)_itemButtons.Count(x => x.Trans.gameObject.activeSelf) - 1;
            // Normalized position 1 is the top: with five active entries and index 2 the target is
            // 1 - 2/4 = 0.5; one or no active entry gives 1.
            _verticalPosition = lastIndex > 0f ? 1f - ((float)_currBtnIndex / lastIndex) : 1f;
            // The gamepad flag is read only here, so changing input later neither starts nor stops
            // auto-scroll until StorePanel runs again.
            _shouldAutoScroll = _gameState.GamepadActive.Value;
        }

        private void Update()
        {
            if (!_shouldAutoScroll) return;
            
            List<IShipAvailabilityPresenter> _activeButtons = _itemButtons.Where(x => x.Trans.gameObject.activeSelf).ToList();
            IShipAvailabilityPresenter button = _activeButtons.FirstOrDefault(x => x.CurrentlySelected);
            if (button != null)
            {
                var pos = _activeButtons.IndexOf(button);
                _currBtnIndex = Mathf.Clamp(pos, 0, _activeButtons.Count - 1);
                
                float lastIndex = (float)(_activeButtons.Count) - 1;
                _verticalPosition = lastIndex > 0f ? 1f - ((float)_currBtnIndex / lastIndex) : 1f;
                // The lerp factor is unscaled frame time over 0.06 s, so about 0.28 of the gap
                // closes per frame at 60 fps, and a frame of 0.06 s or longer snaps because
                // Mathf.Lerp clamps the factor to 1; unscaled time keeps it moving when the time
                // scale is zero.
                ScrollRect.verticalNormalizedPosition = Mathf.Lerp(ScrollRect.verticalNormalizedPosition, _verticalPosition, Time.unscaledDeltaTime / LERP_TIME);
            }
        }
    }
}
