/*
 * Port index controller: display for a PortBehaviour, presenter disposal, and the area list toggle
 * with its expanded state.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IIndexController : IController
    {
        void DisplayIndex(PortBehaviour port);
        void DisposePresenter();
        void AreaListToggle();
        bool AreaListExpanded();
    }
}
