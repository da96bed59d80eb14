/*
 * Officer HUD: display with a footer, clearing its presenter, and updating the character.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IOfficerHudController : IController
    {
        void DisplayHud(IFooterController footer);
        void ClearOutOfficerHudPresenter();
        void UpdateCharacter();
    }
}
