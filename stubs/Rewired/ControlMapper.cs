// Stand-in for Rewired's Control Mapper (Rewired.UI.ControlMapper.ControlMapper, Rewired's controls screen), with the calls
// that the game's controls screen makes, StoreControlsPresenter among them, which takes the game's IControlsPresenter:
// so this file is built with the game's code (Assembly-CSharp.csproj), not with the other stand-ins. Only keyboard input
// is fed here: there is no joystick to assign or remove, and no user data store to save to. When it opens it lists, in
// its keyboard column, each action that the player's keyboard map binds and its keys.
using System.Linq;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UnityEngine;
using UnityEngine.UI;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public GameObject KeyboardColumn;

        private IControlsPresenter _controlsPresenter;

        private void Start()
        {
            Player player = ReInput.players.GetPlayer(0);
            foreach (InputAction action in ReInput.mapping.Actions)
            {
                string[] keys = player.controllers.maps.ButtonMapsWithAction(ControllerType.Keyboard, action.id, true).Select(x => x.elementIdentifierName).ToArray();
                if (keys.Length == 0)
                {
                    continue;
                }
                var row = new GameObject(action.name, typeof(RectTransform));
                row.transform.SetParent(KeyboardColumn.transform, false);
                row.AddComponent<Text>().text = action.name + ": " + string.Join(" / ", keys);
            }
        }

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
