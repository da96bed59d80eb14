/*
 * Opens jettison with hold and occupiedHold counts, and closes it for engine problems.
 */
using Skyless.Assets.Code.Skyless.UI.Controllers;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IJettisonController : IController
    {
        void OpenJettison(int hold, int occupiedHold);
        void CloseForEngineProblems();
    }
}
