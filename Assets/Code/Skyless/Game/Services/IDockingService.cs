/*
 * Docking at PortBehaviour ports: dock, dock at start and undock each take a major flag. It also
 * covers warp availability, locomotive-change state with its finish call, DockingState and
 * discovery.
 */
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IDockingService
    {
        void DockPlayer(PortBehaviour dock, bool major);
        void DockAtStart(PortBehaviour dock, bool major);
        void UndockPlayer(PortBehaviour dock, bool major);
        void SetPortAvailableForWarp();
        bool ChangingLocomotives();
        void FinishedChangingLocomotives();
        DockingState ReturnDockingState();
        void TriggerDiscoveryInteraction();
    }
}
