/*
 * Marks footer buttons as a distinct menu button type, adding no members.
 */
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IFooterButtonPresenter : IMenuButtonPresenter
    {
    }
}
