/*
 * Legacy screen: toggle, show, hide, and creation scene, where victory defaults to false.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ILegacyScreenController : IController
    {
        void Toggle();
        void CreationScene(bool victory=false);
        void Show(bool victory);
        void Hide();
    }
}
