/*
 * Footer display and hide variants, a tutorial button update, a legacy return check, and a chart
 * notification count that can be added to or set outright.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IFooterController : IController
    {
        void DisplayFooter();
        void ChartNotificationAdd(int number);
        void ChartNotificationSet(int number);
        void HideFooterObject();
        void SoftHideFooter();
        void ShowFooterObject();
        void ReturningFromLegacyCheck();
        void UpdateTutorialButton();
    }
}
