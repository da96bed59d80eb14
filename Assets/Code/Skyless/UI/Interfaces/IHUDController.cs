/*
 * HUD display, show and hide, enhancement and quarters refreshes, a supplies follow-drop start,
 * and animation triggers passed by string.
 */
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IHUDController : IController
    {
        void DisplayHUD();
        void HideHUDUiObject();
        void ShowHUDUiObject();
        void UpdateForEnhancements();
        void ForceUpdateQuarters();
        void StartStartSuppliesFollowDrop();
        void TriggerAnimation(string trigger);
    }
}
