/*
 * Pause menu: the pause call and its logic, screen initialisation, and a return to the title
 * screen.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPauseMenuController : IController
    {
        void PauseCalled();
        void PauseLogic();
        void InitPauseMenuScreen();
        void TitleScreen();
    }
}
