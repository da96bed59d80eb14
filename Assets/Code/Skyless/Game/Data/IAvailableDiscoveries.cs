/*
 * Tracks available discoveries as pairs of a DiscoveryBehaviour and an int, with interaction
 * checks driven by key state, prompt removal, and reset and clear operations.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public interface IAvailableDiscoveries
    {
        bool CheckDiscoveryEventExists(int storyletId, DiscoveryBehaviour discBehaviour);
        /// <summary>
        /// Takes the storylet id first, whereas Discoveries and RemoveDiscovery pair the behaviour
        /// as key with the int as value.
        /// </summary>
        void AddDiscovery(int storyletId, DiscoveryBehaviour discBehaviour);
        void RemoveDiscovery(KeyValuePair<DiscoveryBehaviour, int> discovery);
        void InteractWith();
        bool CanInteract(bool keyReleased);
        void ShouldWeRemovePrompt();
        void ResetDiscoveries();
        void ClearDiscoveries();
        List<KeyValuePair<DiscoveryBehaviour, int>> Discoveries { get; set; }


        DiscoveryBehaviour GetCurrentDiscoveryBehaviour();
        void SetKeyDownFalse();
    }
}
