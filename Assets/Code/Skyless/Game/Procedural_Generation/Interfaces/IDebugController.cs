/*
 * Marker interface; it adds no members to IController.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
    public interface IDebugController : IController
    {
    }
}
