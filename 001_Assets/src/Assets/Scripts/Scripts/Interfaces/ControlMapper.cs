using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    /// The game's copy of Rewired's Control Mapper, with the calls the controls screen makes.
    /// Only keyboard input is fed here: there is no joystick to assign or remove, and no user data store to save to.
    public class ControlMapper : MonoBehaviour
    {
        private IControlsPresenter _controlsPresenter;

        public void StoreControlsPresenter(IControlsPresenter controlsPresenter)
        {
            _controlsPresenter = controlsPresenter;
        }

        public void Close(bool save)
        {
            if (save && ReInput.userDataStore != null)
            {
                ReInput.userDataStore.Save();
            }
        }

        public void RemoveController()
        {
        }

        public void CallToAssignController(Player player, int controllerId)
        {
        }
    }
}
