/*
 * Presenter for a panel that records its PanelOrder slot. It is shown and hidden either by plain
 * activation or by actions supplied through SetToggleFunctions.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
    public abstract class PanelPresenter : Presenter, IPanelPresenter
    {

        private Action _show;
        private Action _hide;
        private PanelOrder _currentLocation;

        public abstract bool HasSecondary { get; }

        public PanelOrder CurrentLocation
        {
            get
            {
                return _currentLocation;
            }
            set
            {
                _currentLocation = value;
            }
        }

        /// <summary>
        /// A supplied show action replaces activation entirely; without one, the object is simply
        /// activated. Hide mirrors this, and each side falls back on its own, so supplying only a
        /// show action still hides by deactivating.
        /// </summary>
        public void Show()
        {
            if (_show != null)
            {
                _show();
            }
            else
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Gives callers the custom hide action, or null when hiding falls back to deactivation.
        /// </summary>
        public Action ReturnHideAction()
        {
            if (_hide != null)
            {
                return _hide;
            }
            return null;
        }

        public void Hide()
        {
            if (_hide != null)
            {
                _hide();
            }
            else
            {
               gameObject.SetActive(false);

            }
        }

        public void SetToggleFunctions(Action show, Action hide)
        {
            _show = show;
            _hide = hide;
        }
    }
}
