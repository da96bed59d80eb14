/*
 * Tutorial popup: a settable popup presenter, displaying a Tutorial, showing the window, and two
 * close paths, CloseButton and ClosePopup.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ITutorialPopupController: IController
    {
        ITutorialPopupPresenter PopupPresenter { get; set; }

        void DisplayTutorial(Tutorial tut);

        void CloseButton();

        void ClosePopup();

        void DisplayWindow();
    }
}
