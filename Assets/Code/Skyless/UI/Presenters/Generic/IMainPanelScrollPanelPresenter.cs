/*
 * Marks the main panel's scroll panel as a distinct scroll panel type, adding no members.
 */
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IMainPanelScrollPanelPresenter : IScrollPanelPresenter
    {
    }
}
