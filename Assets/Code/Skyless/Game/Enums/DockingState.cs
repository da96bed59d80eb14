/*
 * Docking cycle states in order: undocked, docking, docked and undocking, valued 0 to 3.
 */
namespace Skyless.Assets.Code.Skyless.Game.Enums
{
    public enum DockingState
    {
        Undocked,
        Docking,
        Docked,
        Undocking
    }
}
