/*
 * Keeps a list of menu buttons inside a ScrollRect and each frame eases the scroll position toward
 * the selected button. Clicking a button removes two entries around the tracked index and selects
 * a nearby one, unless the button is labelled "Load" or a modal is open. StorePanel must run
 * before Update or ForceUpdateOfList, since both read the stored list.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Skyless.Assets.Code.Skyless.Game.Handlers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class VerticalScrollViewPresenter : Presenter, IVerticalScrollViewPresenter
    {
        public GameObject ContainerObject;
        public GameObject FooterObject;
        public ScrollRect ScrollRect;
        [Inject]
        private IRuntimeInputHandler _runtimeInputHandler;
        [Inject]
        private IGameState _gameState;
        /// <summary>
        /// Gates Update's scrolling. It is switched off while UpdateList rebuilds the list.
        /// </summary>
        private bool _shouldAutoScroll;
        private List<IMenuButtonPresenter> _itemButtons;
        private const float LERP_TIME = 0.06f;
        /// <summary>
        /// Index of the selected button in _itemButtons. Update refreshes it and UpdateList uses it
        /// to decide which entries to remove.
        /// </summary>
        private int _currBtnIndex;
        /// <summary>
        /// Normalized scroll target, where 1 is the top and 0 is the bottom.
        /// </summary>
        private float _verticalPosition;
        
        GameObject IVerticalScrollViewPresenter.ContainerObject
        {
            get { return ContainerObject; }
        }

        GameObject IVerticalScrollViewPresenter.FooterObject
        {
            get { return FooterObject; }
        }

        public void Initialise()
        {
        }

        public void StorePanel(List<IMenuButtonPresenter> items)
        {
            _itemButtons = new List<IMenuButtonPresenter>();
            // Equals(null) also drops Unity objects that have been destroyed but are still
            // referenced.
            _itemButtons = new List<IMenuButtonPresenter>(from x in items where !x.Equals(null) select x);
            // Example: 5 items with index 1 gives 1 - 1/4 = 0.75.
            _verticalPosition = 1 - _currBtnIndex / (float)(_itemButtons.Count -1);
            _shouldAutoScroll = true;

            // The handler reads the _itemButtons field when the click happens, so it passes
            // whatever list is current then.
            _itemButtons.ForEach(x => x.Button.onClick.AddListener(() => UpdatePanelList(_itemButtons,x)));
        }

        public void ForceUpdateOfList()
        {
            UpdateList(_itemButtons);
        }

        private void UpdatePanelList(List<IMenuButtonPresenter> items, IMenuButtonPresenter buttonClicked)
        {
            if (buttonClicked.ButtonText == "Load" || _gameState.InModal)
                return;

            UpdateList(items);
        }
        private void UpdateList(List<IMenuButtonPresenter> items)
        {
            // Clears the selection before the list changes, so no removed button stays selected.
            EventSystem.current.SetSelectedGameObject(null);
            _runtimeInputHandler.SetPriorToNull();
            bool hasMvedDown = false;
            _shouldAutoScroll = false;
            // Removes the higher index first so the lower index still points at the same item.
            // This requires _currBtnIndex to be at least 1 and within range. Example: index 3 in 6
            // items removes items 3 and 2, leaving 4 items.
            items.RemoveAt(_currBtnIndex); 
            items.RemoveAt(_currBtnIndex -1);

            _itemButtons = items;
            // Steps back two places when possible. Otherwise, with at least two items left, it
            // selects index 1.
            if (_currBtnIndex - 2 >= 0)
            {
                _currBtnIndex -=2;
                _runtimeInputHandler.SetFirstSelected(_itemButtons[_currBtnIndex].Button.gameObject);
                hasMvedDown = true;
            }
            else if(_itemButtons.Count >= 2)
            {
                _currBtnIndex = 1;
                _runtimeInputHandler.SetFirstSelected(_itemButtons[_currBtnIndex].Button.gameObject);
                hasMvedDown = true;
            }
            _verticalPosition = 1 - _currBtnIndex / (float)(_itemButtons.Count - 1);
            _shouldAutoScroll = true;
            // Falls back to the first item when nothing ended up selected and neither branch above
            // chose a button.
            if (EventSystem.current.currentSelectedGameObject == null ||
                EventSystem.current.currentSelectedGameObject.Equals(null))
            {
                if (_itemButtons.Count > 0 && !hasMvedDown)
                    _runtimeInputHandler.SetFirstSelected(_itemButtons[0].Button.gameObject);
            }
        }

        /// <summary>
        /// Smooth lerping of the scroll text.
        /// </summary>
        private void Update()
        {
            if (_shouldAutoScroll)
            {
                var focusChild = _itemButtons.FirstOrDefault(x => x.CurrentlySelected);
                if (focusChild != null)
                {
                    var index = _itemButtons.IndexOf(focusChild);
                    _currBtnIndex = Mathf.Clamp(index, 0, _itemButtons.Count - 1);
                    // Max(1, ...) keeps the division by zero away when only one item exists.
                    _verticalPosition = 1 - _currBtnIndex / (float) Mathf.Max(1, _itemButtons.Count - 1);
                    // Unscaled time keeps scrolling while paused. At 60 fps the factor is about
                    // 0.0167 / 0.06 ≈ 0.28 of the remaining distance per frame, and Mathf.Lerp
                    // clamps factors above 1.
                    ScrollRect.verticalNormalizedPosition =
                        Mathf.Lerp(ScrollRect.verticalNormalizedPosition, _verticalPosition,
                            Time.unscaledDeltaTime / LERP_TIME);
                }
            }
	    }

		public override void Dispose ()
		{
            // Disposal destroys the whole view object.
            Destroy(this.gameObject);
		}

        public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/VerticalScrollView"; } }
    }
}
