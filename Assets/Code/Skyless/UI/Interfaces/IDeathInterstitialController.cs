/*
 * Death interstitial controller whose one member moves to the creation scene.
 */
namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IDeathInterstitialController : IController
    {
        void CreationScene();
    }
}
